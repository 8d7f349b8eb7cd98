/*
 * Holds a player account and turns it to and from a comma-separated record. GetStructData writes
 * ID, score, money, integration, level, name, the item count and then one entry per item, and
 * SetData reads the same order. Backup clears the game log and refreshes two snapshots:
 * BackupUser, the base for measuring item use, and OldUser, the last saved state. UserLogData
 * gathers the statistics of one game between backups.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class UserData
{
    public int ID = 0;

    public string Name = string.Empty;
    
    public int Score = 0;
    public int Money = 0;
    public int Integration = 0;

    public int Level = 0;
        
    public ItemData[] Items;
        
    public UserData BackupUser;
    public UserData OldUser;

    public UserLogData Log = new UserLogData();

    public int LogID = 0;
    public bool IsNewUser = false;

    public System.DateTime LastLoginTime = System.DateTime.Now;
    public System.DateTime LastBonusTime = System.DateTime.Now;

    private char Token = ',';

    public UserData()
    { }

    public UserData(string Data)
    {
        SetData(Data);
    }

    public UserData(UserData Data)
    {
        Copy(Data);
    }

    /// <summary>
    /// Copies only the account fields and items; the log, LogID and snapshots are not copied. The
    /// existing item array and item objects are reused when the lengths match.
    /// </summary>
    public void Copy(UserData Data)
    {
        ID = Data.ID;
        Score = Data.Score;
        Money = Data.Money;
        Integration = Data.Integration;
        Level = Data.Level;
        Name = Data.Name;
        if (Data.Items == null) return;
        // Reallocates only when the item count changed, so the items already held stay the same
        // objects.
        if (Items == null || Items.Length != Data.Items.Length)
        {
            Items = new ItemData[Data.Items.Length];
        }
        for (int i = 0; i < Items.Length; i++)
        {
            if (Items[i] == null)
            {
                Items[i] = new ItemData(Data.Items[i]);
            }
            Items[i].Copy(Data.Items[i]);
        }
    }

    public string GetStructData()
    {
        System.Collections.ArrayList list = new System.Collections.ArrayList();

        list.Add(ID.ToString());
        list.Add(Score.ToString());
        list.Add(Money.ToString());
        list.Add(Integration.ToString());
        list.Add(Level.ToString());
        list.Add(Name);

        list.Add(Items.Length.ToString());
        for (int i = 0; i < Items.Length; i++)
        {
            list.Add(Items[i].GetDBStructData());
        }

        string[] strs = (string[])list.ToArray(typeof(string));
        return string.Join(Token.ToString(), strs);
    }

    /// <summary>
    /// Fields that do not parse become 0. The item count field sets the size of Items, and each
    /// following value fills one item.
    /// </summary>
    public void SetData(string Data)
    {
        string[] values = Data.Split(Token);

        int index = -1;
        
        index++;
        int.TryParse(values[index], out ID);

        index++;
        int.TryParse(values[index], out Score);

        index++;
        int.TryParse(values[index], out Money);

        index++;
        int.TryParse(values[index], out Integration);

        index++;
        int.TryParse(values[index], out Level);

        index++;
        Name = values[index];
        
        int ItemCount=0;

        index++;
        int.TryParse(values[index], out ItemCount);
        Items = new ItemData[ItemCount];

        for (int i = 0; i < Items.Length; i++)
        {
            index++;
            Items[i] = new ItemData();

            if (values.Length < index) break;

            Items[i].SetDBData(values[index]);
        }
    }
    
    /// <summary>
    /// Clears Log first, so anything still needed from the last game must be read before this call.
    /// </summary>
    public void Backup()
    {
        Log.Clear();

        if (BackupUser == null)
        {
            BackupUser = new UserData(this);
        }
        BackupUser.Copy(this);

        if (OldUser == null)
        {
            OldUser = new UserData(this);
        }
        OldUser.Copy(this);
    }

    /// <summary>
    /// Matches by the item's own ID and returns null when no item matches.
    /// </summary>
    public ItemData GetItem(int ItemID)
    {
        for (int i = 0; i < Items.Length; i++)
        {
            if (Items[i].ID == ItemID)
            {
                return Items[i];
            }
        }

        return null;
    }
}


[System.Serializable]
public class UserLogData
{
    public int Score;
    public int GameMode;
    public int GameOverType;
    public int PlayTime;
    public int FishCount;
    /// <summary>
    /// ItemCounts is indexed by item ID and FishCounts by fish ID; an ID outside these sizes cannot
    /// be stored.
    /// </summary>
    public int[] ItemCounts = new int[6];
    public int[] FishCounts = new int[10];

    public UserLogData()
    {
        
    }

    public void Clear()
    {
        Score = 0;
        GameMode = 0;
        GameOverType = 0;
        PlayTime = 0;
        FishCount = 0;
        for (int i = 0; i < ItemCounts.Length; i++)
        {
            ItemCounts[i] = 0;
        }
        for (int i = 0; i < FishCounts.Length; i++)
        {
            FishCounts[i] = 0;
        }
    }
}
