/*
 * An editor scene for building fish swim paths as a list of rectangular areas. The path is held as
 * tab-separated text in EditPathData, one row per area in the order ID, type, x, y, width, height,
 * speed. ParsePath turns that text into PathArea objects in Areas, and twenty pooled fish replay
 * that list each time their current path ends. OnGUI lets the user pick a fish and one of its
 * stored paths, click grid cells to append areas, edit or delete rows, and switch between the edit
 * camera and the game camera.
 */
using System;
using System.Collections;
using UnityEngine;

public class PathAreaEditor : MonoBehaviour
{
    private Transform Poll = null;
    /// <summary>
    /// Fixed pool of twenty fish, all created in Awake and reinitialized rather than recreated when
    /// the path or species changes.
    /// </summary>
    private FishProcess[] Fishs = new FishProcess[20];
    private FishDataSet FishDatas = new FishDataSet();
    private string NowFishName = string.Empty;
    private string NowFishPathName = string.Empty;
    private FishBaseData NowFish = null;
    public int SystemTime;
    public float NextFishCreateTime;
    private DateTime SystemStartTime = DateTime.Now;
    /// <summary>
    /// PathArea entries parsed from EditPathData; every ParsePath call rebuilds them from scratch.
    /// </summary>
    private ArrayList Areas = new ArrayList();
    private Rect WorldBound = new Rect(-1.425f, 0.75f, 2.87f, -1.725f);

    private string EditPathData = string.Empty;
    private string EditPathType = "1";
    private string EditPathSpeed = "30";
    private string EditPathWidth = "25";
    private string EditPathHeight = "25";
    private Camera cam;
    private Camera camGame;
    private bool IsEditMode = false;
    private int EditPathID = 0;
    private bool IsGameMode = false;
    private void Awake()
    {
        Poll = transform.Find("Poll");

        // Sample path of five areas; each row follows the column order that ParsePath reads.
        EditPathData = "\r\n1\t1\t0\t0\t50\t50\t0\r\n2\t1\t250\t0\t50\t50\t50\r\n3\t1\t250\t150\t50\t50\t50\r\n4\t1\t0\t150\t50\t50\t50\r\n5\t1\t125\t75\t50\t50\t50\r\n";
        SystemTime = 0;
        NextFishCreateTime = 0;
        SystemStartTime = System.DateTime.Now;

        FishDatas.Init(RANDOM.Instance);
        ParsePath();
        cam = GameObject.Find("CameraEdit").camera;
        camGame = GameObject.Find("CameraGame").camera;
        // Starts with the first fish species. Each pooled fish gets its own FishData copy, with
        // IDs 01 to 20 that also become the object names.
        NowFish = FishDatas.GetFishData(0);
        NowFishName = NowFish.Name;
        NowFish = FishDatas.GetFishData(NowFishName);

        //Create
        for (int i = 0; i < Fishs.Length; i++)
        {
            string resName = "Prefab/Fish";
            GameObject fishObj = (GameObject)GameObject.Instantiate(Resources.Load(resName));
            Fishs[i] = fishObj.AddComponent<FishProcess>();
            fishObj.transform.parent = Poll;
            FishData data = new FishData(NowFish);
            data.ID = (i+1).ToString("00");
            Fishs[i].Init(data, SystemTime);
            Fishs[i].gameObject.name = data.ID;
        }
    }
    private void Update()
    {
        //Safe
        camGame.enabled = IsGameMode;
        // Only one of the two cameras renders at a time, and WorldBound is handed to UITool again
        // every frame.
        cam.enabled = !IsGameMode;
        UITool.WorldBound = WorldBound;

        // Elapsed milliseconds since SystemStartTime. Duration makes the difference positive, so
        // the order of subtraction does not matter.
        TimeSpan ts = new TimeSpan(SystemStartTime.Ticks);
        ts = ts.Subtract(new TimeSpan(System.DateTime.Now.Ticks)).Duration();
        SystemTime = (int)ts.TotalMilliseconds;

        // While editing, the fish are frozen in place: their paths are not renewed and they do not
        // move.
        if (IsEditMode)
        {
            return;
        }
        //Do
        for (int i = 0; i < Fishs.Length; i++)
        {
            FishProcess f = Fishs[i];
            // A fish whose path has ended takes the current Areas list as a new path starting now,
            // so edits reach each fish as it finishes its run.
            if (SystemTime > f.Fish.Path.EndTime)
            {
                f.Fish.SetPathByList(SystemTime, Areas);
                f.Swim(SystemTime);
            }
            f.Move(SystemTime);
        }
    }
    private void OnGUI()
    {
        bool IsResetPath = false;
        if (IsGameMode)
        {
            camGame.enabled = true;
            cam.enabled = false;
            if (GUI.Button(new Rect(5, 5, 100, 25), "Edit Mode"))
            {
                IsGameMode = false;
            }
            return;
        }
        if (IsEditMode)
        {
            //New
            int Width = 25;
            int Height = 25;
            // A failed parse leaves 0, which the lower limit raises to 10, so a grid cell is never
            // smaller than 10 units.
            int.TryParse(EditPathWidth, out Width);
            int.TryParse(EditPathHeight, out Height);
            if (Width < 10) Width = 10;
            if (Height < 10) Height = 10;
            // Lays out a grid of buttons starting at the AreaBound corner, treating its width and
            // height fields as the far edges and stepping by the chosen cell size. Clicking a cell
            // appends a row with the current type, size and speed. With size 25 and x starting at
            // 0, columns fall at 0, 25, 50 and so on while below the far edge.
            for (int x = PathData.AreaBound.x, y = PathData.AreaBound.y; x < PathData.AreaBound.width;)
            {
                for (; y < PathData.AreaBound.height;)
                {
                    string data = string.Empty + x + "," + y;
                    string showStr = data;
                    // A cell is labelled with the id of the first area that starts exactly at that
                    // corner.
                    for (int i = 0; i < Areas.Count; i++)
                    {
                        PathArea temp = (PathArea)Areas[i];
                        if (temp.x == x && temp.y == y)
                        {
                            showStr = data + "\n" + temp.id;
                            break;
                        }
                    }
                    Rect bounds = GetScreenRect(new Rect(x, y, Width, Height));
                    if (GUI.Button(bounds, showStr))
                    {
                        EditPathData += "\r\n" + EditPathID + "\t" + EditPathType + "\t" + x + "\t" + y + "\t" + Width + "\t" + Height + "\t" + EditPathSpeed;
                        EditPathID++;
                    }
                    y = y + Height;
                }
                x = x + Width;
                y = PathData.AreaBound.y;
            }
        }
        else
        {
            //Show
            foreach (PathArea p in Areas)
            {
                Rect bounds = GetScreenRect(new Rect(p.x, p.y, p.width, p.height));
                GUI.Box(bounds, p.id);
            }
            // Labels the four corners of the bound, the same corners inset by 50, and half of the
            // width and height fields. The offsets shift each 60x20 label left or up.
            DrawScreenPoint(new Vector2(PathData.AreaBound.x, PathData.AreaBound.y), new Vector2(0, 0));
            DrawScreenPoint(new Vector2(PathData.AreaBound.x, PathData.AreaBound.height), new Vector2(0, 20));
            DrawScreenPoint(new Vector2(PathData.AreaBound.width, PathData.AreaBound.y), new Vector2(60, 0));
            DrawScreenPoint(new Vector2(PathData.AreaBound.width, PathData.AreaBound.height), new Vector2(60, 20)); 

            DrawScreenPoint(new Vector2(PathData.AreaBound.x + 50, PathData.AreaBound.y + 50), new Vector2(0, 0));
            DrawScreenPoint(new Vector2(PathData.AreaBound.x + 50, PathData.AreaBound.height - 50), new Vector2(0, 20));
            DrawScreenPoint(new Vector2(PathData.AreaBound.width - 50, PathData.AreaBound.y + 50), new Vector2(60, 0));
            DrawScreenPoint(new Vector2(PathData.AreaBound.width - 50, PathData.AreaBound.height - 50), new Vector2(60, 20));
            DrawScreenPoint(new Vector2(PathData.AreaBound.width / 2, PathData.AreaBound.height / 2), new Vector2(30, 10));
        }
        //Edit
        float X = 5;
        float Y = 5;
        float H = 22;

        if (GUI.Button(new Rect(X, Y, 100, H), "Game Mode"))
        {
            IsGameMode = true;
        }
        GUI.Box(new Rect(X + 100, Y, 150, H), "魚種: " + NowFishName);
        for (int i = 0; i < FishDatas.FishDataCount; i++)
        {
            string fishName = FishDatas.GetFishData(i).Name;
            if (GUI.Button(new Rect(X + 250 + i * 100, Y, 100, H), fishName))
            {
                SetFish(fishName, string.Empty);
            }
        }
        Y = Y + H + 2;
        GUI.Box(new Rect(X + 100, Y, 150, H), "路徑: " + NowFishPathName);
        float X2 = X;
        // Path buttons wrap to a new row after every eight.
        for (int i = 0; i < NowFish.MovePathNames.Length; i++)
        {
            string pathID = NowFish.MovePathNames[i];
            if (i % 8 == 0 && i != 0)
            {
                X2 = X;
                Y = Y + H;
            }
            if (GUI.Button(new Rect(X2 + 250 + (i % 8) * 100, Y, 100, H), pathID))
            {
                SetFish(NowFishName, pathID);
            }
        }
        Y = Y + H + 2;
        GUI.Box(new Rect(X, Y, 140, H), "編輯模式 : " + (IsEditMode ? "開啟" : "關閉") + "中");
        // Turning edit mode off pushes the edited rows to every fish at once through
        // RefreshFishPath.
        if (GUI.Button(new Rect(X + 140, Y, 50, H), !IsEditMode ? "開啟" : "關閉"))
        { 
            IsEditMode = !IsEditMode;
            if (IsEditMode)
            {
                IsEditMode = true;
            }
            else
            {
                RefreshFishPath();
            }
        }
        // Clearing empties the text and flags a reparse at the end of this pass, which leaves
        // Areas empty.
        if (GUI.Button(new Rect(X + 200, Y, 50, H), "清除"))
        {
            EditPathData = string.Empty;
            IsResetPath = true;
        }
        //If Edit Line
        Y = Y + H + 2;
        if (IsEditMode)
        {
            GUI.Box(new Rect(X, Y, 220, H), "編輯路徑 " + (IsEditMode ? "ID : " + EditPathID : string.Empty));
            Y = Y + H;
            GUI.Box(new Rect(X, Y, 120, H), "類別");
            EditPathType = GUI.TextArea(new Rect(X + 120, Y, 100, H), EditPathType);
            Y = Y + H;
            GUI.Box(new Rect(X, Y, 120, H), "區塊寬度");
            EditPathWidth = GUI.TextArea(new Rect(X + 120, Y, 100, H), EditPathWidth);
            Y = Y + H;
            GUI.Box(new Rect(X, Y, 120, H), "區塊高度");
            EditPathHeight = GUI.TextArea(new Rect(X + 120, Y, 100, H), EditPathHeight);
            Y = Y + H;
            GUI.Box(new Rect(X, Y, 120, H), "速度");
            EditPathSpeed = GUI.TextArea(new Rect(X + 120, Y, 100, H), EditPathSpeed);
        }
        else
        {
            if (GUI.Button(new Rect(X, Y, 100, H), "Run"))
            {
                RefreshFishPath();
            }
            // Shows how far the first fish is along its path, against that path's total time.
            GUI.Box(new Rect(X + 105, Y, 150, H), "時間： " + Fishs[0].Fish.Path.GetThrowTime(SystemTime) + "/" + Fishs[0].Fish.Path.TotalTime);
        }
        Y = Y + H;
        GUI.Box(new Rect(X, Y, 280, H), "移動路徑");
        Y = Y + H;
        GUI.Box(new Rect(X, Y, 40, H), "ID");
        GUI.Box(new Rect(X + 40, Y, 40, H), "類別");
        GUI.Box(new Rect(X + 80, Y, 40, H), "X");
        GUI.Box(new Rect(X + 120, Y, 40, H), "Y");
        GUI.Box(new Rect(X + 160, Y, 40, H), "寬");
        GUI.Box(new Rect(X + 200, Y, 40, H), "高");
        GUI.Box(new Rect(X + 240, Y, 40, H), "速度");
        Y = Y + H;
        // The table is rebuilt from the text on every pass. Rows are renumbered 1, 2, 3 in order,
        // edited cells are written back, and blank or too-short lines are dropped before the text
        // is joined again.
        ArrayList lines = new ArrayList();
        EditPathID = 0;
        // Splitting on each of the two line-break characters leaves empty entries between \r and
        // \n; these fail the field-count test and are removed.
        string[] datas = EditPathData.Split("\r\n".ToCharArray());
        for (int i = 0; i < datas.Length; i++)
        {
            string path = datas[i].Trim();
            if (path == "//")
            {
                continue;
            }
            // The appended tab lets a row of six values pass the check, with an empty seventh
            // cell; ParsePath itself needs seven values.
            path = path + "\t";
            string[] areas = path.Split("\t".ToCharArray());
            if (areas.Length > 6)
            {
                EditPathID++;
                areas[0] = EditPathID.ToString();
                for (int j = 0; j <= 6; j++)
                {
                    areas[j] = GUI.TextArea(new Rect(X + j * 40, Y, 40, 20), areas[j].Trim());
                }
                datas[i] = string.Join("\t", areas);
                // Deleting blanks the row, so it is left out of the rebuilt text, and triggers a
                // reparse.
                if (GUI.Button(new Rect(X + 280, Y, 40, 20), "刪除"))
                {
                    datas[i] = string.Empty;
                    IsResetPath = true;
                }
                Y = Y + 20;
            }
            else
            {
                datas[i] = string.Empty;
            }
            if (datas[i] != string.Empty)
            {
                lines.Add(datas[i]);
            }
        }
        // After the loop this equals the row count plus one, which is the ID the next grid click
        // will write.
        EditPathID++;
        string[] strs = (string[])lines.ToArray(typeof(string));
        EditPathData = string.Join("\r\n", strs);
        Y = Y + 5;
        EditPathData = GUI.TextArea(new Rect(X, Y, 200, 200), EditPathData);
        Y = Y + 210;

        // Areas changes here only on delete or clear. Ordinary cell edits reach Areas through Run
        // or through leaving edit mode, both of which call RefreshFishPath.
        if (IsResetPath)
        {
            ParsePath();
        }
    }
    /// <summary>
    /// Loads the stored area list for a fish and path into the editor text, using the fish's first
    /// path when none is given. It then reparses and restarts every pooled fish on that path with
    /// fresh data for the species. If the path has no stored areas, only the displayed names and
    /// NowFish change.
    /// </summary>
    private void SetFish(string id, string path)
    {
        NowFishName = id;
        NowFishPathName = path;
        NowFish = FishDatas.GetFishData(NowFishName);
        if (NowFishPathName == string.Empty)
        {
            NowFishPathName = NowFish.MovePathNames[0];
        }
        ArrayList areaes = FishDatas.GetFishPathArea(NowFishPathName);
        if (areaes == null)
        {
            return;
        }
        EditPathData = string.Empty;
        for (int i = 0; i < areaes.Count; i++)
        {
            PathArea p =(PathArea)areaes[i];
            // Row IDs are written 1-based here, but ParsePath ignores this column and numbers
            // areas by position.
            EditPathData += string.Empty + (i+1) + "\t" + p.way + "\t" + p.x + "\t" + p.y + "\t" + p.width + "\t" + p.height + "\t" + p.speed + "\r\n";
        }
        ParsePath();

        //Create
        for (int i = 0; i < Fishs.Length; i++)
        {
            FishData data = new FishData(NowFish);
            data.SetPathByList(SystemTime, areaes);
            Fishs[i].Init(data, SystemTime);
        }
    }
    /// <summary>
    /// Reparses the text and gives every fish the new list as a path starting now, keeping each
    /// fish's existing data.
    /// </summary>
    private void RefreshFishPath()
    {
        Debug.Log("RefreshFishPath");
        ParsePath();
        for (int i = 0; i < Fishs.Length; i++)
        {
            Fishs[i].Fish.SetPathByList(SystemTime, Areas);
            Fishs[i].Init(Fishs[i].Fish, SystemTime);
        }
        Debug.Log("RefreshFishPath " + Areas.Count + " " + EditPathData);
    }

    /// <summary>
    /// Rows with at least seven tab-separated values become areas, and a line of just // is
    /// skipped. Area ids come from position rather than the first column, and any value that fails
    /// to parse becomes 0.
    /// </summary>
    private void ParsePath()
    {
        Areas.Clear();
        string[] datas = EditPathData.Split("\r\n".ToCharArray());
        for (int i = 0; i < datas.Length; i++)
        {
            string path = datas[i].Trim();
            if (path == "//")
            {
                continue;
            }
            string[] areas = path.Split("\t".ToCharArray());
            if (areas.Length > 6)
            {
                PathArea temp;
                temp = new PathArea();
                temp.id = (Areas.Count + 1).ToString();
                int.TryParse(areas[1], out temp.way);
                int.TryParse(areas[2], out temp.x);
                int.TryParse(areas[3], out temp.y);
                int.TryParse(areas[4], out temp.width);
                int.TryParse(areas[5], out temp.height);
                int.TryParse(areas[6], out temp.speed);
                Areas.Add(temp);
            }
        }
    }
    /// <summary>
    /// Draws a 60x20 label showing the path coordinates at the screen point of pos, moved up and
    /// left by offset.
    /// </summary>
    public void DrawScreenPoint(Vector2 pos, Vector2 offset)
    {
        Vector3 worldPosition = GetWorldPostion(new Vector2(pos.x, pos.y));
        worldPosition = cam.WorldToScreenPoint(worldPosition);
        Rect labelRect = new Rect(worldPosition.x - offset.x, Screen.height - worldPosition.y - offset.y, 60, 20);
        GUI.Box(labelRect, string.Empty + (int)pos.x + "," + (int)pos.y);
    }
    /// <summary>
    /// Maps a path-space rectangle to GUI coordinates through the edit camera. Screen y is flipped
    /// because GUI space starts at the top, and the width and height are made positive whichever
    /// corner maps higher.
    /// </summary>
    public Rect GetScreenRect(Rect area)
    {
        Vector3 pos1 = GetWorldPostion(new Vector2(area.x, area.y));
        Vector3 pos2 = GetWorldPostion(new Vector2(area.x + area.width, area.y + area.height));
        pos1 = cam.WorldToScreenPoint(pos1);
        pos2 = cam.WorldToScreenPoint(pos2);
        Rect rect = new Rect(pos1.x, Screen.height - pos1.y, (pos2.x - pos1.x), (pos2.y - pos1.y));
        rect.width = Mathf.Abs(rect.width);
        rect.height = Mathf.Abs(rect.height);
        return rect;
    }
    /// <summary>
    /// Path units are scaled by PathData.AreaToPathRate before UITool converts them to world space.
    /// </summary>
    public Vector3 GetWorldPostion(Vector2 pos)
    {
        return UITool.GetWorldPostion(pos * PathData.AreaToPathRate);
    }
}
