/*
 * Builds and serves a lookup of movement paths, each a list of rectangular waypoints with a speed,
 * keyed by a string id. The rows come from a tab-separated table held as a string literal inside
 * Init, which parses it once into a Hashtable from key to PathAreaItem. GetPathAreaList is the
 * read entry point: it runs Init lazily on first use and then returns the stored item for an id,
 * or a new unstored item when the id is unknown. Items are returned by reference, so anything a
 * caller changes on them, such as LastTime, stays in the table; ClearPathAreLastTime walks the
 * stored items and sets that value back to 0.
 */
using System;
using System.Collections;


/// <summary>
/// Owns the parsed path table; one instance holds one copy of the data, filled by Init and read
/// through GetPathAreaList.
/// </summary>
public class PathAreaSet
{
    /// <summary>
    /// Set to true only as the last step of Init; while false, GetPathAreaList calls Init before
    /// every lookup. Being public, a caller that sets it back to false makes the next lookup
    /// rebuild the table from scratch.
    /// </summary>
    public bool IsInitlize = false;

    /// <summary>
    /// Maps a trimmed key string from the first column of the table to its PathAreaItem; keys
    /// compare as exact, case-sensitive strings.
    /// </summary>
    private Hashtable PathAreas = new Hashtable();
    /// <summary>
    /// Init, GetPathAreaList and ClearPathAreLastTime do not take this lock themselves, so any
    /// locking around them is left to the code that calls them.
    /// </summary>
    public object LockObject = new object();

    /// <summary>
    /// Loads nothing; the empty table comes from the field initializer, and the rows are parsed
    /// only when Init or the first GetPathAreaList runs.
    /// </summary>
    public PathAreaSet()
    {
    }
    /// <summary>
    /// Parses the embedded table into PathAreas. Only the first successful call does any work;
    /// after that the flag check returns at once.
    /// </summary>
    public void Init()
    {

        // Without this early return, each call would clear the table and parse every row again,
        // and items already handed out would no longer be the ones stored in the table.
        if (IsInitlize == true)
        {
            return;
        }

        // Each data row is tab-separated: key, sequence number, coordinate type, x, y, width,
        // height, speed and a free-text note, ending in a carriage return and line feed. The
        // header row (starting with //) says coordinate type 1 means world position and 2 means
        // relative to the previous point. Rows that share a key form one path, and their order in
        // this string is the waypoint order.
        String pathStr = "\r\n" +
         "//編號	序號	座標別	座標X	座標Y	寬	高	速度	備註說明	座標別:1世界 2:上一點的相對位置\r\n" +
        "ColoredCarp	1	1	0	60	30	30	30	錦鯉01	\r\n" +
        "ColoredCarp	2	1	60	60	30	30	30	錦鯉01	\r\n" +
        "ColoredCarp	3	1	120	60	30	30	30	錦鯉01	\r\n" +
        "ColoredCarp	4	1	180	60	30	30	30	錦鯉01	\r\n" +
        "ColoredCarp	5	1	270	60	30	30	30	錦鯉01	\r\n" +
        "ColoredCarp01	1	1	0	90	30	30	30	錦鯉02	\r\n" +
        "ColoredCarp01	2	1	60	90	30	30	30	錦鯉02	\r\n" +
        "ColoredCarp01	3	1	120	90	30	30	30	錦鯉02	\r\n" +
        "ColoredCarp01	4	1	180	90	30	30	30	錦鯉02	\r\n" +
        "ColoredCarp01	5	1	240	90	30	30	30	錦鯉02	\r\n" +
        "ColoredCarp01	6	1	270	90	30	30	30	錦鯉02	\r\n" +
        "ColoredCarp02	1	1	0	120	30	30	30	錦鯉03	\r\n" +
        "ColoredCarp02	2	1	60	120	30	30	30	錦鯉03	\r\n" +
        "ColoredCarp02	3	1	120	120	30	30	30	錦鯉03	\r\n" +
        "ColoredCarp02	4	1	180	120	30	30	30	錦鯉03	\r\n" +
        "ColoredCarp02	5	1	270	120	30	30	30	錦鯉03	\r\n" +
        "ColoredCarp03	1	1	0	0	30	30	30	錦鯉04	\r\n" +
        "ColoredCarp03	2	1	30	30	30	30	30	錦鯉04	\r\n" +
        "ColoredCarp03	3	1	60	60	30	30	30	錦鯉04	\r\n" +
        "ColoredCarp03	4	1	90	90	30	30	30	錦鯉04	\r\n" +
        "ColoredCarp03	5	1	120	120	30	30	30	錦鯉04	\r\n" +
        "ColoredCarp03	6	1	150	90	30	30	30	錦鯉04	\r\n" +
        "ColoredCarp03	7	1	180	60	30	30	30	錦鯉04	\r\n" +
        "ColoredCarp03	8	1	250	20	30	30	30	錦鯉04	\r\n" +
        "ColoredCarp04	1	1	270	30	30	30	30	錦鯉05	\r\n" +
        "ColoredCarp04	2	1	210	30	30	30	30	錦鯉05	\r\n" +
        "ColoredCarp04	3	1	150	30	30	30	30	錦鯉05	\r\n" +
        "ColoredCarp04	4	1	90	30	30	30	30	錦鯉05	\r\n" +
        "ColoredCarp04	5	1	30	30	30	30	30	錦鯉05	\r\n" +
        "ColoredCarp04	6	1	0	30	30	30	30	錦鯉05	\r\n" +
        "ColoredCarp05	1	1	270	60	30	30	30	錦鯉06	\r\n" +
        "ColoredCarp05	2	1	210	60	30	30	30	錦鯉06	\r\n" +
        "ColoredCarp05	3	1	150	60	30	30	30	錦鯉06	\r\n" +
        "ColoredCarp05	4	1	90	60	30	30	30	錦鯉06	\r\n" +
        "ColoredCarp05	5	1	30	60	30	30	30	錦鯉06	\r\n" +
        "ColoredCarp05	6	1	0	60	30	30	30	錦鯉06	\r\n" +
        "ColoredCarp06	1	1	270	90	30	30	30	錦鯉07	\r\n" +
        "ColoredCarp06	2	1	210	90	30	30	30	錦鯉07	\r\n" +
        "ColoredCarp06	3	1	150	90	30	30	30	錦鯉07	\r\n" +
        "ColoredCarp06	4	1	90	90	30	30	30	錦鯉07	\r\n" +
        "ColoredCarp06	5	1	30	90	30	30	30	錦鯉07	\r\n" +
        "ColoredCarp06	6	1	0	90	30	30	30	錦鯉07	\r\n" +
        "ColoredCarp07	1	1	270	120	30	30	30	錦鯉08	\r\n" +
        "ColoredCarp07	2	1	210	120	30	30	30	錦鯉08	\r\n" +
        "ColoredCarp07	3	1	150	120	30	30	30	錦鯉08	\r\n" +
        "ColoredCarp07	4	1	90	120	30	30	30	錦鯉08	\r\n" +
        "ColoredCarp07	5	1	30	120	30	30	30	錦鯉08	\r\n" +
        "ColoredCarp07	6	1	0	120	30	30	30	錦鯉08	\r\n" +
        "ColoredCarp08	1	1	270	0	30	30	30	錦鯉09	\r\n" +
        "ColoredCarp08	2	1	240	30	30	30	30	錦鯉09	\r\n" +
        "ColoredCarp08	3	1	210	60	30	30	30	錦鯉09	\r\n" +
        "ColoredCarp08	4	1	180	90	30	30	30	錦鯉09	\r\n" +
        "ColoredCarp08	5	1	150	120	30	30	30	錦鯉09	\r\n" +
        "ColoredCarp08	6	1	120	90	30	30	30	錦鯉09	\r\n" +
        "ColoredCarp08	7	1	90	60	30	30	30	錦鯉09	\r\n" +
        "ColoredCarp09	1	1	270	170	30	30	30	錦鯉10	\r\n" +
        "ColoredCarp09	2	1	210	90	30	30	30	錦鯉10	\r\n" +
        "ColoredCarp09	3	1	180	60	30	30	30	錦鯉10	\r\n" +
        "ColoredCarp09	4	1	100	90	30	30	30	錦鯉10	\r\n" +
        "ColoredCarp09	5	1	70	170	30	30	30	錦鯉10	\r\n" +
        "ColoredCarp10	1	1	60	0	30	30	30	錦鯉11	\r\n" +
        "ColoredCarp10	2	1	60	170	30	30	30	錦鯉11	\r\n" +
        "ColoredCarp11	1	1	90	0	30	30	30	錦鯉12	\r\n" +
        "ColoredCarp11	2	1	90	170	30	30	30	錦鯉12	\r\n" +
        "ColoredCarp12	1	1	120	0	30	30	30	錦鯉13	\r\n" +
        "ColoredCarp12	2	1	120	170	30	30	30	錦鯉13	\r\n" +
        "ColoredCarp13	1	1	150	0	30	30	30	錦鯉14	\r\n" +
        "ColoredCarp13	2	1	150	170	30	30	30	錦鯉14	\r\n" +
        "ColoredCarp14	1	1	180	0	30	30	30	錦鯉15	\r\n" +
        "ColoredCarp14	2	1	180	170	30	30	30	錦鯉15	\r\n" +
        "ColoredCarp15	1	1	210	0	30	30	30	錦鯉16	\r\n" +
        "ColoredCarp15	2	1	210	170	30	30	30	錦鯉16	\r\n" +
        "ColoredCarp16	1	1	30	170	30	30	30	錦鯉17	\r\n" +
        "ColoredCarp16	2	1	120	60	30	30	30	錦鯉17	\r\n" +
        "ColoredCarp16	3	1	240	0	30	30	30	錦鯉17	\r\n" +
        "ColoredCarp17	1	1	270	120	30	30	30	錦鯉18	\r\n" +
        "ColoredCarp17	2	1	180	60	30	30	30	錦鯉18	\r\n" +
        "ColoredCarp17	3	1	120	60	30	30	30	錦鯉18	\r\n" +
        "ColoredCarp17	4	1	30	170	30	30	30	錦鯉18	\r\n" +
        "ColoredCarp18	1	1	30	0	30	30	30	錦鯉19	\r\n" +
        "ColoredCarp18	3	1	60	60	30	30	30	錦鯉19	\r\n" +
        "ColoredCarp18	4	1	90	90	30	30	30	錦鯉19	\r\n" +
        "ColoredCarp18	5	1	120	120	30	30	30	錦鯉19	\r\n" +
        "ColoredCarp18	6	1	150	170	30	30	30	錦鯉19	\r\n" +
        "ColoredCarp19	1	1	240	0	30	30	30	錦鯉20	\r\n" +
        "ColoredCarp19	2	1	180	60	30	30	30	錦鯉20	\r\n" +
        "ColoredCarp19	3	1	150	90	30	30	30	錦鯉20	\r\n" +
        "ColoredCarp19	4	1	90	170	30	30	30	錦鯉20	\r\n" +
        "ColoredCarp20	1	1	60	170	30	30	30	錦鯉21	\r\n" +
        "ColoredCarp20	2	1	90	90	30	30	30	錦鯉21	\r\n" +
        "ColoredCarp20	3	1	120	60	30	30	30	錦鯉21	\r\n" +
        "ColoredCarp20	4	1	150	0	30	30	30	錦鯉21	\r\n" +
        "ColoredCarp21	1	1	270	170	30	30	30	錦鯉22	\r\n" +
        "ColoredCarp21	2	1	180	90	30	30	30	錦鯉22	\r\n" +
        "ColoredCarp21	3	1	150	60	30	30	30	錦鯉22	\r\n" +
        "ColoredCarp21	4	1	120	0	30	30	30	錦鯉22	\r\n" +
        "ColoredCarp22	1	1	270	30	30	30	30	錦鯉23	\r\n" +
        "ColoredCarp22	2	1	210	60	30	30	30	錦鯉23	\r\n" +
        "ColoredCarp22	4	1	150	120	30	30	30	錦鯉23	\r\n" +
        "ColoredCarp22	5	1	100	170	30	30	30	錦鯉23	\r\n" +
        "ColoredCarp23	1	1	30	170	30	30	30	錦鯉24	\r\n" +
        "ColoredCarp23	2	1	150	90	30	30	30	錦鯉24	\r\n" +
        "ColoredCarp23	3	1	180	90	30	30	30	錦鯉24	\r\n" +
        "ColoredCarp23	4	1	240	170	30	30	30	錦鯉24	\r\n" +
        "ColoredCarp24	1	1	30	0	30	30	30	錦鯉25	\r\n" +
        "ColoredCarp24	2	1	90	60	30	30	30	錦鯉25	\r\n" +
        "ColoredCarp24	3	1	180	60	30	30	30	錦鯉25	\r\n" +
        "ColoredCarp24	4	1	240	0	30	30	30	錦鯉25	\r\n" +
        "FatGoldFish	1	1	0	60	30	30	30	胖金魚01	\r\n" +
        "FatGoldFish	2	1	60	60	30	30	30	胖金魚01	\r\n" +
        "FatGoldFish	3	1	180	60	30	30	30	胖金魚01	\r\n" +
        "FatGoldFish	4	1	270	60	30	30	30	胖金魚01	\r\n" +
        "FatGoldFish01	1	1	0	90	30	30	30	胖金魚02	\r\n" +
        "FatGoldFish01	2	1	60	90	30	30	30	胖金魚02	\r\n" +
        "FatGoldFish01	3	1	120	90	30	30	30	胖金魚02	\r\n" +
        "FatGoldFish01	4	1	180	90	30	30	30	胖金魚02	\r\n" +
        "FatGoldFish01	5	1	270	90	30	30	30	胖金魚02	\r\n" +
        "FatGoldFish02	1	1	0	120	30	30	30	胖金魚03	\r\n" +
        "FatGoldFish02	2	1	60	120	30	30	30	胖金魚03	\r\n" +
        "FatGoldFish02	3	1	120	120	30	30	30	胖金魚03	\r\n" +
        "FatGoldFish02	4	1	180	120	30	30	30	胖金魚03	\r\n" +
        "FatGoldFish02	5	1	270	120	30	30	30	胖金魚03	\r\n" +
        "FatGoldFish03	1	1	0	0	30	30	30	胖金魚04	\r\n" +
        "FatGoldFish03	2	1	30	30	30	30	30	胖金魚04	\r\n" +
        "FatGoldFish03	3	1	60	60	30	30	30	胖金魚04	\r\n" +
        "FatGoldFish03	4	1	90	90	30	30	30	胖金魚04	\r\n" +
        "FatGoldFish03	5	1	120	120	30	30	30	胖金魚04	\r\n" +
        "FatGoldFish03	6	1	150	90	30	30	30	胖金魚04	\r\n" +
        "FatGoldFish03	7	1	180	60	30	30	30	胖金魚04	\r\n" +
        "FatGoldFish03	8	1	210	30	30	30	30	胖金魚04	\r\n" +
        "FatGoldFish04	1	1	270	30	30	30	30	胖金魚05	\r\n" +
        "FatGoldFish04	2	1	210	30	30	30	30	胖金魚05	\r\n" +
        "FatGoldFish04	3	1	150	30	30	30	30	胖金魚05	\r\n" +
        "FatGoldFish04	4	1	90	30	30	30	30	胖金魚05	\r\n" +
        "FatGoldFish04	5	1	0	30	30	30	30	胖金魚05	\r\n" +
        "FatGoldFish05	1	1	270	60	30	30	30	胖金魚06	\r\n" +
        "FatGoldFish05	2	1	210	60	30	30	30	胖金魚06	\r\n" +
        "FatGoldFish05	3	1	150	60	30	30	30	胖金魚06	\r\n" +
        "FatGoldFish05	4	1	90	60	30	30	30	胖金魚06	\r\n" +
        "FatGoldFish05	5	1	0	60	30	30	30	胖金魚06	\r\n" +
        "FatGoldFish06	1	1	270	90	30	30	30	胖金魚07	\r\n" +
        "FatGoldFish06	2	1	210	90	30	30	30	胖金魚07	\r\n" +
        "FatGoldFish06	3	1	150	90	30	30	30	胖金魚07	\r\n" +
        "FatGoldFish06	4	1	90	90	30	30	30	胖金魚07	\r\n" +
        "FatGoldFish06	5	1	0	90	30	30	30	胖金魚07	\r\n" +
        "FatGoldFish07	1	1	270	120	30	30	30	胖金魚08	\r\n" +
        "FatGoldFish07	2	1	210	120	30	30	30	胖金魚08	\r\n" +
        "FatGoldFish07	3	1	150	120	30	30	30	胖金魚08	\r\n" +
        "FatGoldFish07	4	1	90	120	30	30	30	胖金魚08	\r\n" +
        "FatGoldFish07	5	1	0	120	30	30	30	胖金魚08	\r\n" +
        "FatGoldFish08	1	1	270	0	30	30	30	胖金魚09	\r\n" +
        "FatGoldFish08	2	1	210	60	30	30	30	胖金魚09	\r\n" +
        "FatGoldFish08	3	1	150	120	30	30	30	胖金魚09	\r\n" +
        "FatGoldFish08	4	1	10	60	30	30	30	胖金魚09	\r\n" +
        "FatGoldFish09	1	1	270	150	30	30	30	胖金魚10	\r\n" +
        "FatGoldFish09	2	1	210	90	30	30	30	胖金魚10	\r\n" +
        "FatGoldFish09	3	1	150	110	30	30	30	胖金魚10	\r\n" +
        "FatGoldFish09	4	1	100	170	30	30	30	胖金魚10	\r\n" +
        "FatGoldFish10	1	1	60	0	30	30	30	胖金魚11	\r\n" +
        "FatGoldFish10	2	1	60	60	30	30	30	胖金魚11	\r\n" +
        "FatGoldFish10	3	1	60	120	30	30	30	胖金魚11	\r\n" +
        "FatGoldFish10	4	1	60	170	30	30	30	胖金魚11	\r\n" +
        "FatGoldFish11	1	1	90	0	30	30	30	胖金魚12	\r\n" +
        "FatGoldFish11	2	1	90	60	30	30	30	胖金魚12	\r\n" +
        "FatGoldFish11	3	1	90	120	30	30	30	胖金魚12	\r\n" +
        "FatGoldFish11	4	1	90	150	30	30	30	胖金魚12	\r\n" +
        "FatGoldFish12	1	1	120	0	30	30	30	胖金魚13	\r\n" +
        "FatGoldFish12	2	1	120	30	30	30	30	胖金魚13	\r\n" +
        "FatGoldFish12	3	1	120	90	30	30	30	胖金魚13	\r\n" +
        "FatGoldFish12	4	1	120	170	30	30	30	胖金魚13	\r\n" +
        "FatGoldFish13	1	1	150	0	30	30	30	胖金魚14	\r\n" +
        "FatGoldFish13	2	1	150	30	30	30	30	胖金魚14	\r\n" +
        "FatGoldFish13	3	1	150	90	30	30	30	胖金魚14	\r\n" +
        "FatGoldFish13	4	1	150	170	30	30	30	胖金魚14	\r\n" +
        "FatGoldFish14	1	1	180	0	30	30	30	胖金魚15	\r\n" +
        "FatGoldFish14	2	1	180	30	30	30	30	胖金魚15	\r\n" +
        "FatGoldFish14	3	1	180	90	30	30	30	胖金魚15	\r\n" +
        "FatGoldFish14	4	1	180	170	30	30	30	胖金魚15	\r\n" +
        "FatGoldFish15	1	1	210	0	30	30	30	胖金魚16	\r\n" +
        "FatGoldFish15	2	1	210	30	30	30	30	胖金魚16	\r\n" +
        "FatGoldFish15	3	1	210	90	30	30	30	胖金魚16	\r\n" +
        "FatGoldFish15	4	1	210	170	30	30	30	胖金魚16	\r\n" +
        "FatGoldFish16	1	1	30	160	30	30	30	胖金魚17	\r\n" +
        "FatGoldFish16	2	1	60	120	30	30	30	胖金魚17	\r\n" +
        "FatGoldFish16	3	1	120	60	30	30	30	胖金魚17	\r\n" +
        "FatGoldFish16	4	1	180	60	30	30	30	胖金魚17	\r\n" +
        "FatGoldFish16	5	1	240	0	30	30	30	胖金魚17	\r\n" +
        "FatGoldFish17	1	1	270	120	30	30	30	胖金魚18	\r\n" +
        "FatGoldFish17	2	1	210	90	30	30	30	胖金魚18	\r\n" +
        "FatGoldFish17	3	1	180	60	30	30	30	胖金魚18	\r\n" +
        "FatGoldFish17	4	1	120	60	30	30	30	胖金魚18	\r\n" +
        "FatGoldFish17	5	1	60	120	30	30	30	胖金魚18	\r\n" +
        "FatGoldFish17	6	1	30	160	30	30	30	胖金魚18	\r\n" +
        "FatGoldFish18	1	1	30	0	30	30	30	胖金魚19	\r\n" +
        "FatGoldFish18	2	1	60	60	30	30	30	胖金魚19	\r\n" +
        "FatGoldFish18	3	1	90	90	30	30	30	胖金魚19	\r\n" +
        "FatGoldFish18	4	1	120	120	30	30	30	胖金魚19	\r\n" +
        "FatGoldFish18	5	1	150	170	30	30	30	胖金魚19	\r\n" +
        "FatGoldFish19	1	1	240	0	30	30	30	胖金魚20	\r\n" +
        "FatGoldFish19	2	1	180	60	30	30	30	胖金魚20	\r\n" +
        "FatGoldFish19	3	1	120	120	30	30	30	胖金魚20	\r\n" +
        "FatGoldFish19	4	1	90	170	30	30	30	胖金魚20	\r\n" +
        "FatGoldFish20	1	1	60	170	30	30	30	胖金魚21	\r\n" +
        "FatGoldFish20	2	1	60	120	30	30	30	胖金魚21	\r\n" +
        "FatGoldFish20	3	1	120	60	30	30	30	胖金魚21	\r\n" +
        "FatGoldFish20	4	1	150	0	30	30	30	胖金魚21	\r\n" +
        "FatGoldFish21	1	1	240	170	30	30	30	胖金魚22	\r\n" +
        "FatGoldFish21	2	1	210	120	30	30	30	胖金魚22	\r\n" +
        "FatGoldFish21	3	1	150	60	30	30	30	胖金魚22	\r\n" +
        "FatGoldFish21	4	1	120	0	30	30	30	胖金魚22	\r\n" +
        "FatGoldFish22	1	1	260	30	30	30	30	胖金魚23	\r\n" +
        "FatGoldFish22	2	1	210	60	30	30	30	胖金魚23	\r\n" +
        "FatGoldFish22	3	1	150	120	30	30	30	胖金魚23	\r\n" +
        "FatGoldFish22	4	1	120	170	30	30	30	胖金魚23	\r\n" +
        "FatGoldFish23	1	1	30	170	30	30	30	胖金魚24	\r\n" +
        "FatGoldFish23	2	1	60	120	30	30	30	胖金魚24	\r\n" +
        "FatGoldFish23	3	1	90	90	30	30	30	胖金魚24	\r\n" +
        "FatGoldFish23	4	1	180	90	30	30	30	胖金魚24	\r\n" +
        "FatGoldFish23	5	1	210	120	30	30	30	胖金魚24	\r\n" +
        "FatGoldFish23	6	1	240	170	30	30	30	胖金魚24	\r\n" +
        "FatGoldFish24	1	1	30	0	30	30	30	胖金魚25	\r\n" +
        "FatGoldFish24	2	1	90	60	30	30	30	胖金魚25	\r\n" +
        "FatGoldFish24	4	1	180	60	30	30	30	胖金魚25	\r\n" +
        "FatGoldFish24	5	1	240	0	30	30	30	胖金魚25	\r\n" +
        "FlatFish	1	1	80	170	30	30	10	鰈魚	\r\n" +
        "FlatFish	2	1	100	110	30	30	10	鰈魚	\r\n" +
        "FlatFish	3	1	140	80	30	30	10	鰈魚	\r\n" +
        "FlatFish	4	1	200	110	30	30	10	鰈魚	\r\n" +
        "FlatFish	5	1	240	150	30	30	10	鰈魚	\r\n" +
        "FlatFish01	1	1	20	70	20	20	10	鰈魚01	\r\n" +
        "FlatFish01	2	1	90	70	20	20	10	鰈魚01	\r\n" +
        "FlatFish01	3	1	120	100	20	20	10	鰈魚01	\r\n" +
        "FlatFish01	4	1	110	140	20	20	10	鰈魚01	\r\n" +
        "FlatFish01	5	1	80	170	20	20	10	鰈魚01	\r\n" +
        "FlatFish02	1	1	270	60	20	20	10	鰈魚02	\r\n" +
        "FlatFish02	2	1	230	60	20	20	10	鰈魚02	\r\n" +
        "FlatFish02	3	1	180	70	20	20	10	鰈魚02	\r\n" +
        "FlatFish02	4	1	160	100	20	20	10	鰈魚02	\r\n" +
        "FlatFish02	5	1	190	120	20	20	10	鰈魚02	\r\n" +
        "FlatFish02	6	1	230	140	20	20	10	鰈魚02	\r\n" +
        "FlatFish02	7	1	240	170	20	20	10	鰈魚02	\r\n" +
        "FlatFish03	1	1	220	170	20	20	10	鰈魚03	\r\n" +
        "FlatFish03	2	1	200	130	20	20	10	鰈魚03	\r\n" +
        "FlatFish03	3	1	170	90	20	20	10	鰈魚03	\r\n" +
        "FlatFish03	4	1	130	70	20	20	10	鰈魚03	\r\n" +
        "FlatFish03	5	1	90	70	20	20	10	鰈魚03	\r\n" +
        "FlatFish03	6	1	20	70	20	20	10	鰈魚03	\r\n" +
        "FlatFish04	1	1	110	170	20	20	10	鰈魚04	\r\n" +
        "FlatFish04	2	1	120	120	20	20	10	鰈魚04	\r\n" +
        "FlatFish04	3	1	150	80	20	20	10	鰈魚04	\r\n" +
        "FlatFish04	4	1	180	50	20	20	10	鰈魚04	\r\n" +
        "FlatFish04	5	1	210	10	20	20	10	鰈魚04	\r\n" +
        "FlatFish05	1	1	270	70	20	20	10	鰈魚05	\r\n" +
        "FlatFish05	2	1	220	80	20	20	10	鰈魚05	\r\n" +
        "FlatFish05	3	1	170	100	20	20	10	鰈魚05	\r\n" +
        "FlatFish05	4	1	120	110	20	20	10	鰈魚05	\r\n" +
        "FlatFish05	5	1	80	130	20	20	10	鰈魚05	\r\n" +
        "FlatFish05	6	1	40	170	20	20	10	鰈魚05	\r\n" +
        "Seahorse	1	1	20	70	20	20	15	海馬	\r\n" +
        "Seahorse	2	1	60	70	20	20	15	海馬	\r\n" +
        "Seahorse	3	1	110	80	20	20	15	海馬	\r\n" +
        "Seahorse	4	1	160	110	20	20	15	海馬	\r\n" +
        "Seahorse	5	1	220	130	20	20	15	海馬	\r\n" +
        "Seahorse	6	1	270	130	20	20	15	海馬	\r\n" +
        "Seahorse01	1	1	80	170	20	20	15	海馬01	\r\n" +
        "Seahorse01	2	1	100	130	20	20	15	海馬01	\r\n" +
        "Seahorse01	3	1	140	90	20	20	15	海馬01	\r\n" +
        "Seahorse01	4	1	180	60	20	20	15	海馬01	\r\n" +
        "Seahorse01	5	1	220	10	20	20	15	海馬01	\r\n" +
        "Seahorse02	1	1	230	170	20	20	15	海馬02	\r\n" +
        "Seahorse02	2	1	190	120	20	20	15	海馬02	\r\n" +
        "Seahorse02	3	1	120	80	20	20	15	海馬02	\r\n" +
        "Seahorse02	4	1	80	60	20	20	15	海馬02	\r\n" +
        "Seahorse02	5	1	20	20	20	20	15	海馬02	\r\n" +
        "Seahorse03	1	1	250	170	20	20	15	海馬03	\r\n" +
        "Seahorse03	2	1	210	120	20	20	15	海馬03	\r\n" +
        "Seahorse03	3	1	170	100	20	20	15	海馬03	\r\n" +
        "Seahorse03	4	1	120	100	20	20	15	海馬03	\r\n" +
        "Seahorse03	5	1	80	130	20	20	15	海馬03	\r\n" +
        "Seahorse03	6	1	50	170	20	20	15	海馬03	\r\n" +
        "Seahorse04	1	1	20	30	20	20	15	海馬04	\r\n" +
        "Seahorse04	2	1	60	70	20	20	15	海馬04	\r\n" +
        "Seahorse04	3	1	100	90	20	20	15	海馬04	\r\n" +
        "Seahorse04	4	1	140	90	20	20	15	海馬04	\r\n" +
        "Seahorse04	5	1	180	90	20	20	15	海馬04	\r\n" +
        "Seahorse04	6	1	220	70	20	20	15	海馬04	\r\n" +
        "Seahorse04	7	1	270	50	20	20	15	海馬04	\r\n" +
        "Seahorse05	1	1	120	170	20	20	15	海馬05	\r\n" +
        "Seahorse05	2	1	140	120	20	20	15	海馬05	\r\n" +
        "Seahorse05	3	1	180	80	20	20	15	海馬05	\r\n" +
        "Seahorse05	4	1	220	40	20	20	15	海馬05	\r\n" +
        "Seahorse05	5	1	270	20	20	20	15	海馬05	\r\n" +
        "SeahorseBoss01	1	1	0	60	30	30	20	錦鯉01	\r\n" +
        "SeahorseBoss01	2	1	60	60	30	30	20	錦鯉01	\r\n" +
        "SeahorseBoss01	3	1	120	60	30	30	20	錦鯉01	\r\n" +
        "SeahorseBoss01	4	1	180	60	30	30	20	錦鯉01	\r\n" +
        "SeahorseBoss01	5	1	270	60	30	30	20	錦鯉01	\r\n" +
        "SeahorseBoss02	1	1	0	90	30	30	20	錦鯉02	\r\n" +
        "SeahorseBoss02	2	1	60	90	30	30	20	錦鯉02	\r\n" +
        "SeahorseBoss02	3	1	120	90	30	30	20	錦鯉02	\r\n" +
        "SeahorseBoss02	4	1	180	90	30	30	20	錦鯉02	\r\n" +
        "SeahorseBoss02	5	1	270	90	30	30	20	錦鯉02	\r\n" +
        "SeahorseBoss03	1	1	0	120	30	30	20	錦鯉03	\r\n" +
        "SeahorseBoss03	2	1	60	120	30	30	20	錦鯉03	\r\n" +
        "SeahorseBoss03	3	1	120	120	30	30	20	錦鯉03	\r\n" +
        "SeahorseBoss03	4	1	180	120	30	30	20	錦鯉03	\r\n" +
        "SeahorseBoss03	5	1	270	120	30	30	20	錦鯉03	\r\n" +
        "SeahorseBoss04	1	1	0	0	30	30	20	錦鯉04	\r\n" +
        "SeahorseBoss04	2	1	60	60	30	30	20	錦鯉04	\r\n" +
        "SeahorseBoss04	3	1	100	100	30	30	20	錦鯉04	\r\n" +
        "SeahorseBoss04	4	1	150	120	30	30	20	錦鯉04	\r\n" +
        "SeahorseBoss04	5	1	200	60	30	30	20	錦鯉04	\r\n" +
        "SeahorseBoss04	6	1	260	20	30	30	20	錦鯉04	\r\n" +
        "SeahorseBoss06	1	1	270	60	30	30	20	錦鯉06	\r\n" +
        "SeahorseBoss06	2	1	210	60	30	30	20	錦鯉06	\r\n" +
        "SeahorseBoss06	3	1	150	60	30	30	20	錦鯉06	\r\n" +
        "SeahorseBoss06	4	1	90	60	30	30	20	錦鯉06	\r\n" +
        "SeahorseBoss06	6	1	0	60	30	30	20	錦鯉06	\r\n" +
        "SeahorseBoss07	1	1	270	90	30	30	20	錦鯉07	\r\n" +
        "SeahorseBoss07	2	1	210	90	30	30	20	錦鯉07	\r\n" +
        "SeahorseBoss07	3	1	150	90	30	30	20	錦鯉07	\r\n" +
        "SeahorseBoss07	4	1	90	90	30	30	20	錦鯉07	\r\n" +
        "SeahorseBoss07	6	1	0	90	30	30	20	錦鯉07	\r\n" +
        "SeahorseBoss08	1	1	270	120	30	30	20	錦鯉08	\r\n" +
        "SeahorseBoss08	2	1	210	120	30	30	20	錦鯉08	\r\n" +
        "SeahorseBoss08	3	1	150	120	30	30	20	錦鯉08	\r\n" +
        "SeahorseBoss08	4	1	90	120	30	30	20	錦鯉08	\r\n" +
        "SeahorseBoss08	6	1	0	120	30	30	20	錦鯉08	\r\n" +
        "SeahorseBoss09	1	1	260	10	30	30	20	錦鯉09	\r\n" +
        "SeahorseBoss09	2	1	210	60	30	30	20	錦鯉09	\r\n" +
        "SeahorseBoss09	3	1	150	120	30	30	20	錦鯉09	\r\n" +
        "SeahorseBoss09	4	1	90	90	30	30	20	錦鯉09	\r\n" +
        "SeahorseBoss09	5	1	10	60	30	30	20	錦鯉09	\r\n" +
        "SeahorseBoss10	1	1	270	150	30	30	20	錦鯉10	\r\n" +
        "SeahorseBoss10	2	1	230	100	30	30	20	錦鯉10	\r\n" +
        "SeahorseBoss10	3	1	180	60	30	30	20	錦鯉10	\r\n" +
        "SeahorseBoss10	4	1	130	90	30	30	20	錦鯉10	\r\n" +
        "SeahorseBoss10	5	1	100	160	30	30	20	錦鯉10	\r\n" +
        "SeahorseBoss17	1	1	30	160	30	30	20	錦鯉17	\r\n" +
        "SeahorseBoss17	2	1	60	120	30	30	20	錦鯉17	\r\n" +
        "SeahorseBoss17	3	1	120	80	30	30	20	錦鯉17	\r\n" +
        "SeahorseBoss17	4	1	180	60	30	30	20	錦鯉17	\r\n" +
        "SeahorseBoss17	5	1	240	0	30	30	20	錦鯉17	\r\n" +
        "SeahorseBoss18	1	1	270	120	30	30	20	錦鯉18	\r\n" +
        "SeahorseBoss18	2	1	220	100	30	30	20	錦鯉18	\r\n" +
        "SeahorseBoss18	3	1	180	60	30	30	20	錦鯉18	\r\n" +
        "SeahorseBoss18	4	1	120	60	30	30	20	錦鯉18	\r\n" +
        "SeahorseBoss18	5	1	60	100	30	30	20	錦鯉18	\r\n" +
        "SeahorseBoss18	6	1	30	160	30	30	20	錦鯉18	\r\n" +
        "SeahorseBoss19	1	1	30	0	30	30	20	錦鯉19	\r\n" +
        "SeahorseBoss19	2	1	60	60	30	30	20	錦鯉19	\r\n" +
        "SeahorseBoss19	3	1	110	110	30	30	20	錦鯉19	\r\n" +
        "SeahorseBoss19	4	1	150	160	30	30	20	錦鯉19	\r\n" +
        "SeahorseBoss20	1	1	240	0	30	30	20	錦鯉20	\r\n" +
        "SeahorseBoss20	2	1	180	60	30	30	20	錦鯉20	\r\n" +
        "SeahorseBoss20	3	1	120	120	30	30	20	錦鯉20	\r\n" +
        "SeahorseBoss20	4	1	90	160	30	30	20	錦鯉20	\r\n" +
        "SeahorseBoss21	1	1	60	160	30	30	20	錦鯉21	\r\n" +
        "SeahorseBoss21	2	1	90	90	30	30	20	錦鯉21	\r\n" +
        "SeahorseBoss21	3	1	150	30	30	30	20	錦鯉21	\r\n" +
        "SeahorseBoss21	4	1	200	0	30	30	20	錦鯉21	\r\n" +
        "SeahorseBoss22	1	1	240	170	30	30	20	錦鯉22	\r\n" +
        "SeahorseBoss22	2	1	210	120	30	30	20	錦鯉22	\r\n" +
        "SeahorseBoss22	3	1	150	60	30	30	20	錦鯉22	\r\n" +
        "SeahorseBoss22	4	1	100	0	30	30	20	錦鯉22	\r\n" +
        "SeahorseBoss23	1	1	270	30	30	30	20	錦鯉23	\r\n" +
        "SeahorseBoss23	2	1	210	60	30	30	20	錦鯉23	\r\n" +
        "SeahorseBoss23	3	1	150	120	30	30	20	錦鯉23	\r\n" +
        "SeahorseBoss23	4	1	120	170	30	30	20	錦鯉23	\r\n" +
        "SeahorseBoss24	1	1	30	170	30	30	20	錦鯉24	\r\n" +
        "SeahorseBoss24	2	1	90	90	30	30	20	錦鯉24	\r\n" +
        "SeahorseBoss24	3	1	150	90	30	30	20	錦鯉24	\r\n" +
        "SeahorseBoss24	4	1	210	120	30	30	20	錦鯉24	\r\n" +
        "SeahorseBoss24	5	1	250	170	30	30	20	錦鯉24	\r\n" +
        "SeahorseBoss25	1	1	30	0	30	30	20	錦鯉25	\r\n" +
        "SeahorseBoss25	2	1	90	60	30	30	20	錦鯉25	\r\n" +
        "SeahorseBoss25	3	1	180	60	30	30	20	錦鯉25	\r\n" +
        "SeahorseBoss25	4	1	240	0	30	30	20	錦鯉25	\r\n" +
        "Turtle	1	1	270	70	20	20	8	海龜	\r\n" +
        "Turtle	2	1	220	70	20	20	8	海龜	\r\n" +
        "Turtle	3	1	170	70	20	20	8	海龜	\r\n" +
        "Turtle	4	1	130	90	20	20	8	海龜	\r\n" +
        "Turtle	5	1	90	110	20	20	8	海龜	\r\n" +
        "Turtle	6	1	20	110	20	20	8	海龜	\r\n" +
        "Turtle01	1	1	90	10	20	20	8	海龜01	\r\n" +
        "Turtle01	2	1	110	60	20	20	8	海龜01	\r\n" +
        "Turtle01	3	1	150	90	20	20	8	海龜01	\r\n" +
        "Turtle01	4	1	190	110	20	20	8	海龜01	\r\n" +
        "Turtle01	5	1	230	120	20	20	8	海龜01	\r\n" +
        "Turtle01	6	1	270	120	20	20	8	海龜01	\r\n" +
        "Turtle02	1	1	60	170	20	20	8	海龜02	\r\n" +
        "Turtle02	2	1	80	130	20	20	8	海龜02	\r\n" +
        "Turtle02	3	1	110	100	20	20	8	海龜02	\r\n" +
        "Turtle02	4	1	150	90	20	20	8	海龜02	\r\n" +
        "Turtle02	5	1	190	90	20	20	8	海龜02	\r\n" +
        "Turtle02	6	1	230	70	20	20	8	海龜02	\r\n" +
        "Turtle02	7	1	270	70	20	20	8	海龜02	\r\n" +
        "Turtle03	1	1	230	170	20	20	8	海龜03	\r\n" +
        "Turtle03	2	1	200	110	20	20	8	海龜03	\r\n" +
        "Turtle03	3	1	160	70	20	20	8	海龜03	\r\n" +
        "Turtle03	4	1	110	10	20	20	8	海龜03	\r\n" +
        "Turtle04	1	1	270	30	20	20	8	海龜04	\r\n" +
        "Turtle04	2	1	230	40	20	20	8	海龜04	\r\n" +
        "Turtle04	3	1	200	70	20	20	8	海龜04	\r\n" +
        "Turtle04	4	1	170	100	20	20	8	海龜04	\r\n" +
        "Turtle04	5	1	200	140	20	20	8	海龜04	\r\n" +
        "Turtle04	6	1	270	170	20	20	8	海龜04	\r\n" +
        "Turtle05	1	1	0	90	20	20	8	海龜05	\r\n" +
        "Turtle05	2	1	90	110	20	20	8	海龜05	\r\n" +
        "Turtle05	3	1	150	130	20	20	8	海龜05	\r\n" +
        "Turtle05	4	1	190	130	20	20	8	海龜05	\r\n" +
        "Turtle05	5	1	270	130	20	20	8	海龜05	\r\n" +
        "Frot	1	1	190	10	20	20	25	青蛙	\r\n" +
        "Frot	2	1	150	60	20	20	25	青蛙	\r\n" +
        "Frot	3	1	100	120	20	20	25	青蛙	\r\n" +
        "Frot	4	1	40	170	20	20	25	青蛙	\r\n" +
        "Frot01	1	1	190	10	20	20	25	青蛙01	\r\n" +
        "Frot01	2	1	200	70	20	20	25	青蛙01	\r\n" +
        "Frot01	3	1	220	120	20	20	25	青蛙01	\r\n" +
        "Frot01	4	1	250	170	20	20	25	青蛙01	\r\n" +
        "Frot02	1	1	70	10	20	20	25	青蛙02	\r\n" +
        "Frot02	2	1	90	60	20	20	25	青蛙02	\r\n" +
        "Frot02	3	1	130	100	20	20	25	青蛙02	\r\n" +
        "Frot02	4	1	170	140	20	20	25	青蛙02	\r\n" +
        "Frot02	5	1	200	170	20	20	25	青蛙02	\r\n" +
        "Frot03	1	1	10	70	20	20	25	青蛙03	\r\n" +
        "Frot03	2	1	80	70	20	20	25	青蛙03	\r\n" +
        "Frot03	3	1	140	100	20	20	25	青蛙03	\r\n" +
        "Frot03	4	1	200	130	20	20	25	青蛙03	\r\n" +
        "Frot03	5	1	270	160	20	20	25	青蛙03	\r\n" +
        "Frot04	1	1	270	130	20	20	25	青蛙04	\r\n" +
        "Frot04	2	1	220	120	20	20	25	青蛙04	\r\n" +
        "Frot04	3	1	170	100	20	20	25	青蛙04	\r\n" +
        "Frot04	4	1	130	80	20	20	25	青蛙04	\r\n" +
        "Frot04	5	1	60	70	20	20	25	青蛙04	\r\n" +
        "Frot04	6	1	10	70	20	20	25	青蛙04	\r\n" +
        "Frot05	1	1	270	100	20	20	25	青蛙05	\r\n" +
        "Frot05	2	1	220	100	20	20	25	青蛙05	\r\n" +
        "Frot05	3	1	160	120	20	20	25	青蛙05	\r\n" +
        "Frot05	4	1	100	140	20	20	25	青蛙05	\r\n" +
        "Frot05	5	1	70	170	20	20	25	青蛙05	\r\n" +
        "Shrimp	1	1	200	0	25	25	13	蝦子	\r\n" +
        "Shrimp	2	1	150	50	100	25	13	蝦子	\r\n" +
        "Shrimp	3	1	100	80	100	25	13	蝦子	\r\n" +
        "Shrimp	4	1	175	125	100	25	13	蝦子	\r\n" +
        "Shrimp	5	1	225	175	100	25	13	蝦子	\r\n" +
        "Shrimp01	1	1	270	60	20	20	13	蝦子01	\r\n" +
        "Shrimp01	2	1	220	70	20	20	13	蝦子01	\r\n" +
        "Shrimp01	3	1	180	100	20	20	13	蝦子01	\r\n" +
        "Shrimp01	4	1	140	130	20	20	13	蝦子01	\r\n" +
        "Shrimp01	5	1	100	170	20	20	13	蝦子01	\r\n" +
        "Shrimp02	1	1	10	70	20	20	13	蝦子02	\r\n" +
        "Shrimp02	2	1	70	70	20	20	13	蝦子02	\r\n" +
        "Shrimp02	3	1	130	80	20	20	13	蝦子02	\r\n" +
        "Shrimp02	4	1	170	100	20	20	13	蝦子02	\r\n" +
        "Shrimp02	5	1	210	120	20	20	13	蝦子02	\r\n" +
        "Shrimp02	6	1	260	160	20	20	13	蝦子02	\r\n" +
        "Shrimp03	1	1	270	40	20	20	13	蝦子03	\r\n" +
        "Shrimp03	2	1	220	60	20	20	13	蝦子03	\r\n" +
        "Shrimp03	3	1	180	90	20	20	13	蝦子03	\r\n" +
        "Shrimp03	4	1	140	110	20	20	13	蝦子03	\r\n" +
        "Shrimp03	5	1	100	130	20	20	13	蝦子03	\r\n" +
        "Shrimp03	6	1	70	140	20	20	13	蝦子03	\r\n" +
        "Shrimp03	7	1	40	170	20	20	13	蝦子03	\r\n" +
        "Shrimp04	1	1	10	110	20	20	13	蝦子04	\r\n" +
        "Shrimp04	2	1	70	100	20	20	13	蝦子04	\r\n" +
        "Shrimp04	3	1	110	80	20	20	13	蝦子04	\r\n" +
        "Shrimp04	4	1	150	60	20	20	13	蝦子04	\r\n" +
        "Shrimp04	5	1	200	60	20	20	13	蝦子04	\r\n" +
        "Shrimp04	6	1	270	60	20	20	13	蝦子04	\r\n" +
        "Shrimp05	1	1	10	40	20	20	13	蝦子05	\r\n" +
        "Shrimp05	2	1	60	50	20	20	13	蝦子05	\r\n" +
        "Shrimp05	3	1	90	80	20	20	13	蝦子05	\r\n" +
        "Shrimp05	4	1	100	120	20	20	13	蝦子05	\r\n" +
        "Shrimp05	5	1	90	170	20	20	13	蝦子05	\r\n" +
        "";

        // Empties the table before parsing so that a rebuild, for example after IsInitlize was
        // reset, does not append a second copy of every waypoint to existing keys.
        PathAreas.Clear();
        // Splitting on the character array breaks at every '\r' and at every '\n' separately, so
        // each row ending produces one extra empty string, and the leading "\r\n" produces more.
        // Those empty entries are dropped by the field-count check below.
        String[] lines = pathStr.Split("\r\n".ToCharArray());
        for (int i = 0; i < lines.Length; i++)
        {
            // Trimming drops the tab after the note column as well as any spaces, so a row such as
            // "Turtle\t1\t1\t270\t70\t20\t20\t8\t海龜\t" splits into nine fields, not ten. It also
            // lets an indented comment line still match the "//" test.
            String s = lines[i].Trim();
            // Skips the header row and any other line that starts with //. Without this check the
            // header would pass the field-count test and create a bogus key.
            if (s.StartsWith("//")) continue;
            // Splits on tabs only, so a value must not contain a tab; spaces inside a field stay
            // part of that field.
            String[] values = s.Split('\t');
            // At least eight fields are needed so that values[7], the speed, exists; the ninth
            // note field is optional and never read. A shorter line, including every empty line
            // from the split, is skipped before any key is created, so it leaves no empty entry in
            // the table.
            if (values.Length > 7)
            {
                // Each of these starting values is overwritten by the matching TryParse below, and
                // TryParse writes 0 when a field does not parse. A non-numeric width therefore
                // ends up as 0, not 10.
                int o = 0; int x = 0; int y = 0; int w = 10; int h = 10; int spe = 20; int way = 1;
                // The key is trimmed here, but GetPathAreaList matches its id argument as given,
                // so a lookup id with surrounding spaces or a different letter case finds nothing.
                String key = values[0].Trim();
                PathAreaItem pai = null;

                // Reusing the existing item appends this row to that path. Calling Hashtable.Add
                // again with the same key would throw an ArgumentException, so the check is needed
                // even when the rows of one key sit together.
                if (PathAreas.Contains(key))
                {
                    pai = (PathAreaItem)PathAreas[key];
                }
                else
                {
                    // The first row seen for a key creates its item; later rows with that key
                    // append to it.
                    pai = new PathAreaItem();
                    // Only items created by Init get an Areas list here; the fallback item that
                    // GetPathAreaList returns for an unknown id does not get one from this class.
                    pai.Areas = new ArrayList();
                    // The item goes into the table before its first waypoint is added; the row's
                    // waypoint is appended to the same object a few lines below.
                    PathAreas.Add(key, pai);
                }

                // values[1], the sequence number, is never read, so waypoint order is row order.
                // For example, the ColoredCarp18 rows numbered 1, 3, 4, 5 and 6 become list
                // positions 0 to 4 with no gap.
                int.TryParse(values[2], out way);
                // Worked example: the row "FlatFish01 3 1 120 100 20 20 10" gives way 1, x 120, y
                // 100, width 20, height 20 and speed 10, and becomes the third waypoint of
                // FlatFish01.
                int.TryParse(values[3], out x);
                int.TryParse(values[4], out y);
                int.TryParse(values[5], out w);
                int.TryParse(values[6], out h);
                // values[8], the note, is not parsed; it has no effect on the stored path.
                int.TryParse(values[7], out spe);

                // One PathArea is built per accepted row. The way value is stored exactly as read;
                // this method does not turn relative coordinates into world ones.
                PathArea pa = new PathArea();
                pa.way = way;
                pa.x = x;
                pa.y = y;
                pa.width = w;
                pa.height = h;
                pa.speed = spe;
                // Appending keeps the row order of the string, which is the only order the list
                // has, since the sequence column is ignored.
                pai.Areas.Add(pa);
                

            }

        }
        // Set only after the whole loop. If an exception escapes first, the flag stays false and
        // the next GetPathAreaList retries, starting again from the Clear above.
        IsInitlize = true;
    }

    /// <summary>
    /// Returns the path for an id, loading the table first if needed. A known id yields the stored
    /// item itself, not a copy, so changes a caller makes to it are seen by every later lookup of
    /// the same id.
    /// </summary>
    public PathAreaItem GetPathAreaList(string id)
    {
        // This lazy call is what lets callers skip calling Init themselves. The flag is checked
        // with no lock, so two threads arriving before the first load finishes could both enter
        // Init.
        if (IsInitlize == false) Init();
        // Uses Contains before the indexer so that an unknown id takes the fallback path below
        // instead of casting a null entry.
        if (PathAreas.Contains(id))
        {
            return (PathAreaItem)PathAreas[id];
        }
        // An unknown id, or an id that differs only in case or spacing, gets a new item that is
        // not added to the table. Each such call returns a different object, and
        // ClearPathAreLastTime never reaches it.
        return new PathAreaItem();
    }
    // 重置所有PathAreaItem的最後使用時間
    public void ClearPathAreLastTime()
    {
        // Walks only the items stored by Init and does not call Init, so before the first load the
        // table is empty and this does nothing. Changing a field on each value does not alter the
        // Hashtable itself, so the enumeration stays valid.
        foreach (PathAreaItem pai in PathAreas.Values)
        {
            // Because GetPathAreaList returns the stored objects, this reset is also seen by any
            // caller still holding an item it looked up earlier.
            pai.LastTime = 0;
        }
    }
}
