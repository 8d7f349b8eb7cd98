/*
 * Runs one game session on the server side. Client commands arrive in ParseCommand as
 * tab-separated "Name=args" entries, and each is sent to a handler that changes users, players or
 * fish and queues reply entries in StructList. Update must be called repeatedly: it works out the
 * elapsed time, moves the game through its steps, spawns fish, and every WorkWaitTime milliseconds
 * flushes the queue as one tab-joined string through OnExportCommand. Storage, login and ranking
 * work is done by the host through the public delegates, and any delegate left null is skipped.
 * The usual order is Start, Login, GameMode, then Ready for each slot, after which the next Update
 * starts play.
 */
using UnityEngine;
using System.Collections;

using DyGameClientLib;
using DyCommonData;

public class ServerGameProcess
{
    /// <summary>
    /// Receives each flushed batch of queued messages as one string.
    /// </summary>
    public delegate void EventExportCommand(string cmd);
    public EventExportCommand OnExportCommand;

    public delegate UserData EventReadUserData(int UID);
    public EventReadUserData OnReadUserData;

    public delegate bool EventAddUserData(UserData user);
    public EventAddUserData OnAddUserData;

    public delegate bool EventUpdateUserData(UserData user, UserData olduser);
    public EventUpdateUserData OnUpdateUserData;

    /// <summary>
    /// A return value of 1 means the name was accepted; the callback may also rewrite the name
    /// through the ref argument.
    /// </summary>
    public delegate int EventUpdateUserName(int UID, ref string UserName);
    public EventUpdateUserName OnUpdateUserName;

    public delegate int EventCheckUserName(ref string UserName);
    public EventCheckUserName OnCheckUserName;

    public delegate string EventReadLevelUserCount();
    public EventReadLevelUserCount OnReadLevelUserCount;

    public delegate bool EventUpdateLevelUserCount(int OldLevel, int NewLevel);
    public EventUpdateLevelUserCount OnUpdateLevelUserCount;

    public delegate string EventReadRanking();
    public EventReadRanking OnReadRanking;

    /// <summary>
    /// Returns 0 on success, or a status code that is sent back as ShopStatus. A negative NewMoney
    /// or NewIntegration leaves that balance unchanged.
    /// </summary>
    public delegate int EventAddShopLog(int UserID, int ItemID, int Count, int OldMoney, int OldIntegration, out int NewMoney, out int NewIntegration);
    public EventAddShopLog OnUserShop;

    public delegate int EventAddLoginLog(int UserID);
    public EventAddLoginLog OnAddLoginLog;

    public delegate bool EventUpdateLoginLog(int LogID, int UserID);
    public EventUpdateLoginLog OnUpdateLoginLog;

    public delegate bool EventAddGameLog(UserData user);
    public EventAddGameLog OnAddGameLog;

    public delegate bool EventUserRecharge(UserData user);
    public EventUserRecharge OnUserRecharge;

    /// <summary>
    /// Returns the money granted; only a positive amount is reported to the client.
    /// </summary>
    public delegate int EventAddBonusLog(UserData user);
    public EventAddBonusLog OnAddBonusLog;

    /// <summary>
    /// Takes no arguments and returns the login status; 100 makes Login load the user into slot 1.
    /// </summary>
    public delegate int EventLogin();
    public EventLogin OnLogin;

    public delegate void EventLogout();
    public EventLogout OnLogout;

    public FishDataSet Fishs = new FishDataSet();
    /// <summary>
    /// Slots 1 and 2 are used for users and players, and slot 0 stays empty. In dual mode, both
    /// player slots point at the user in slot 1.
    /// </summary>
    public UserData[] Users = new UserData[3];
    public PlayerData[] Players = new PlayerData[3];

    /// <summary>
    /// Outgoing message queue, drained by GetStructData.
    /// </summary>
    private System.Collections.ArrayList StructList = new System.Collections.ArrayList();

    /// <summary>
    /// Tab separates messages, '=' separates a message name from its fields, and ',' separates the
    /// arguments inside a field.
    /// </summary>
    private static char Token = '\t';
    private static char Token2 = '=';
    private static char Token3 = ',';

    public int NextFishCreateTime = 0;
    public int FishCount = 0;
    public int PlayerCount = 0;

    public int GameMode = (int)GameModeType.SinglePlayer;
    /// <summary>
    /// All times are in milliseconds and are measured from SystemStartTime. SetGameMode replaces
    /// this default with 90 seconds.
    /// </summary>
    public int MaxGameTime = 6 * 1000;
    public int NextWorkTime = 0;
    /// <summary>
    /// The queue is flushed at most once per WorkWaitTime; fish are spawned at most once per
    /// FishCreateWaitTime.
    /// </summary>
    public int WorkWaitTime = 200;
    public int FishCreateWaitTime = 1000;
    public int MaxFishCount = 50;
    public int SystemTime = 0;

    private System.DateTime SystemStartTime = System.DateTime.Now;

    /// <summary>
    /// Indexed 1..PlayerCount to match the player slots.
    /// </summary>
    public bool[] PlayerReadys = new bool[3];

    private GameOverType NowGameOverType = GameOverType.None;
    /// <summary>
    /// Set by CheckGameEnd so that the next Update runs GameEnd; the end is not processed inside
    /// SetGameStep.
    /// </summary>
    private bool IsGameEnd = false;

    public int LoginStatus = 0;

    public RANDOM RND = new RANDOM();
    public GameStep NowGameStep = GameStep.None;
    private bool IsGaming = false;
    /// <summary>
    /// False only between GameStart and GameEnd. While it is true, CheckGameEnd ignores Timeout and
    /// Break, so a finished game is never saved twice.
    /// </summary>
    private bool IsSaveData = true;

    public string LoginUserID = string.Empty;
    public string LoginTicket = string.Empty;

    /// <summary>
    /// Modes that match neither branch keep the previous time limit and player count.
    /// </summary>
    private void SetGameMode(int mode)
    {
        GameMode = mode;
        if (GameMode == (int)GameModeType.SinglePlayer)
        {
            MaxGameTime = 90 * 1000;
            PlayerCount = 1;
        }
        else if (GameMode == (int)GameModeType.DualPlayer)
        {
            MaxGameTime = 90 * 1000;
            PlayerCount = 2;
        }

        // Clears the ready flags of the active slots, so every player must send Ready again after
        // a mode change.
        for (int i = 1; i <= PlayerCount; i++)
        {
            PlayerReadys[i] = false;
        }
    }

    /// <summary>
    /// Called from Update once the step is Start. It needs a logged-in user in Users[1], because
    /// both player slots are built from that user.
    /// </summary>
    private void GameStart()
    {
        // Lets CheckGameEnd react to Timeout or Break from now on.
        IsSaveData = false;
        IsGaming = true;
        GameInitlize();

        // Snapshots the user at game start; GameEnd later computes item use as the snapshot count
        // minus the current count.
        Users[1].Backup();
        if (GameMode == (int)GameModeType.SinglePlayer)
        {
            AddPlayer(1, Users[1]);
            UpdatePlayer(1);
        }
        else if (GameMode == (int)GameModeType.DualPlayer)
        {
            AddPlayer(1, Users[1]);
            AddPlayer(2, Users[1]);
            UpdatePlayer(1);
            UpdatePlayer(2);
        }

        Fishs.Clear();
        // Seeds ten fish with spawn times 50 ms apart, for example i = 3 gives SystemTime + 150.
        for (int i = 0; i < 10; i++)
        {
            FishData f = Fishs.CreateRandomFish(SystemTime + i * 50);
            if (f != null)
            {
                AddFish(f);
            }
        }

        SetGameStep(GameStep.Gaming);

        StructList.Add("MaxGameTime" + Token2 + MaxGameTime.ToString());
    }

    private void GameEnd()
    {
        // The ranking data is static and shared. It is checked before taking the lock to avoid
        // locking when no refresh is due, and checked again inside the lock because another caller
        // may have refreshed it in between.
        if (RankingDataSet.CheckRefresh() && OnReadRanking != null && OnReadLevelUserCount != null)
        {
            lock (RankingDataSet.LockObject)
            {
                if (RankingDataSet.CheckRefresh())
                {
                    string scoreString = OnReadRanking();
                    string levelString = OnReadLevelUserCount();

                    RankingDataSet.Refresh(scoreString, levelString);
                }
            }
        }

        Fishs.Clear();

        // Returns each player's items and adds the round score to both the user total and the game
        // log.
        for (int i = 1; i < Players.Length; i++)
        {
            PlayerData p = Players[i];
            if (p == null) continue;
            p.BackItem();
            p.User.Score += p.Score;
            p.User.Log.Score += p.Score;
        }

        for (int i = 1; i < Users.Length; i++)
        {
            UserData u = Users[i];
            if (u == null) continue;

            u.Log.GameMode = GameMode;
            u.Log.GameOverType = (int)NowGameOverType;
            int time = SystemTime;
            if (time > SystemTime) time = SystemTime;
            // Stores whole seconds, for example 90000 ms becomes 90.
            u.Log.PlayTime = time / 1000;

            // ItemCounts is indexed by item ID and records how many of each item were used in this
            // game.
            for (int j = 0; j < u.Items.Length; j++)
            {
                u.Log.ItemCounts[u.Items[j].ItemID] = u.BackupUser.Items[j].ItemCount - u.Items[j].ItemCount;
            }

            int OldLevel = u.Level;
            bool IsRanking = false;
            lock (RankingDataSet.LockObject)
            {
                // The level returned by CheckScoreLevel becomes the user's level. When it differs,
                // OnUpdateLevelUserCount is given the current level first and the returned level
                // second.
                OldLevel = RankingDataSet.CheckScoreLevel(u);
                IsRanking = RankingDataSet.CheckRanking(u);
            }

            if (u.Level != OldLevel)
            {
                if (OnUpdateLevelUserCount != null)
                {
                    OnUpdateLevelUserCount(u.Level, OldLevel);
                }
                u.Level = OldLevel;
            }

            StructList.Add("SetUser" + Token2 + u.GetStructData());

            if (OnUpdateUserData != null)
            {
                // OldUser holds the state from the last backup, so the callback gets both the new
                // record and the previous one.
                OnUpdateUserData(u, u.OldUser);
            }
            
            if (OnAddGameLog != null)
            {
                OnAddGameLog(u);
            }

            // Must come after the log callbacks, because Backup clears Log and takes new snapshots
            // for the next game.
            u.Backup();
        }

        lock (RankingDataSet.LockObject)
        {
            StructList.Add("LevelCountList" + Token2 + RankingDataSet.LevelStructData);
            StructList.Add("RankingList" + Token2 + RankingDataSet.RankingStructData);
        }

        // Clearing IsGameEnd stops Update from calling GameEnd again; setting IsSaveData locks out
        // further end checks until the next GameStart.
        IsGaming = false;
        IsGameEnd = false;
        IsSaveData = true;
    }

    /// <summary>
    /// Unlike GameEnd, this checks for a refresh only inside the lock. It then recomputes each
    /// loaded user's level and ranking and queues the users together with both ranking lists.
    /// </summary>
    private void GetRanking()
    {
        lock (RankingDataSet.LockObject)
        {
            if (RankingDataSet.CheckRefresh() && OnReadRanking != null && OnReadLevelUserCount != null)
            {
                string scoreString = OnReadRanking();
                string levelString = OnReadLevelUserCount();

                RankingDataSet.Refresh(scoreString, levelString);
            }

            for (int i = 1; i < Users.Length; i++)
            {
                UserData u = Users[i];
                if (u == null) continue;

                RankingDataSet.CheckScoreLevel(u);
                RankingDataSet.CheckRanking(u);

                StructList.Add("SetUser" + Token2 + u.GetStructData());
            }
            
            StructList.Add("LevelCountList" + Token2 + RankingDataSet.LevelStructData);
            StructList.Add("RankingList" + Token2 + RankingDataSet.RankingStructData);
        }
    }

    public void GameInitlize()
    {
        SystemTime = 0;
        NextWorkTime = 0;
        NextFishCreateTime = 0;
        SystemStartTime = System.DateTime.Now;

        Fishs.Clear();
    }        

    /// <summary>
    /// Resets the session and drops any loaded users and players. It flushes the queue at once
    /// instead of waiting for Update, so the client sees the ServerStart step and the login status
    /// straight away.
    /// </summary>
    public void Start()
    {
        Fishs.Init(RND);
        GameInitlize();

        Users = new UserData[3];
        Players = new PlayerData[3];

        SetGameStep(GameStep.ServerStart);
        StructList.Add("LoginStatus" + Token2 + LoginStatus);
        
        string cmd = GetStructData();
        if (cmd != string.Empty && OnExportCommand != null)
        {
            OnExportCommand(cmd);
        }
    }

    /// <summary>
    /// Ends an unfinished game as a disconnect and saves it at once. It then closes the login log
    /// of slot 1. Messages queued here are not flushed by Stop.
    /// </summary>
    public void Stop()
    {
        Logout();

        SetGameStep(GameStep.ServerEnd);

        if (IsGaming)
        {
            NowGameOverType = GameOverType.Disconnect;
            GameEnd();
        }

        if (Users[1] != null && OnUpdateLoginLog != null)
        {
            OnUpdateLoginLog(Users[1].LogID, Users[1].ID);
        }
    }

    public void Update()
    {
        // SystemTime is the absolute difference between now and SystemStartTime, in milliseconds.
        System.TimeSpan ts = new System.TimeSpan(SystemStartTime.Ticks);
        ts = ts.Subtract(new System.TimeSpan(System.DateTime.Now.Ticks)).Duration();
        SystemTime = (int)ts.TotalMilliseconds;

        // Completes an end that was flagged by a step change on an earlier call.
        if (IsGameEnd)
        {
            GameEnd();
        }

        if (NowGameStep == GameStep.Gaming)
        {
            // Returns straight away; the Timeout step sets IsGameEnd, so GameEnd runs on the next
            // call.
            if (SystemTime >= MaxGameTime)
            {
                SetGameStep(GameStep.Timeout);
                return;
            }

            if (SystemTime > NextFishCreateTime)
            {
                NextFishCreateTime = SystemTime + FishCreateWaitTime;

                // Fishs.Check may return one fish ID, which is announced for removal.
                string catchID = Fishs.Check(SystemTime);
                if (catchID != string.Empty)
                {
                    RemoveFish(catchID);
                }
                // Adds up to ten fish per spawn tick, staggered by 50 ms, and stops adding once
                // the set holds more than MaxFishCount.
                for (int i = 0; i < 10; i++)
                {
                    if (Fishs.Count > MaxFishCount) break;
                    FishData f = Fishs.CreateRandomFish(SystemTime + i * 50);
                    if (f != null)
                    {
                        AddFish(f);
                    }
                }
            }
        }
        else if (NowGameStep == GameStep.Start)
        {
            GameStart();
        }
                
        if (SystemTime >= NextWorkTime)
        {
            NextWorkTime = SystemTime + WorkWaitTime;
            if (StructList.Count > 0)
            {
                // During play every flushed batch carries the server time, so clients can stay in
                // sync.
                if (NowGameStep == GameStep.Gaming)
                {
                    StructList.Add("Time" + Token2 + SystemTime);                    
                }

                string cmd = GetStructData();
                if (cmd != string.Empty && OnExportCommand != null)
                {
                    OnExportCommand(cmd);
                }
            }
        }
    }

    /// <summary>
    /// Used for steps the server decides. The new step is queued for the client, unlike the string
    /// overload.
    /// </summary>
    private void SetGameStep(GameStep step)
    {
        NowGameStep = step;
        CheckGameEnd();
        
        StructList.Add("GameStep" + Token2 + ((int)step).ToString());        
    }

    /// <summary>
    /// Used for steps sent by the client. Data that does not parse gives step value 0, and nothing
    /// is echoed back.
    /// </summary>
    private void SetGameStep(string Data)
    {
        int step = 0;
        int.TryParse(Data,out step);
        NowGameStep = (GameStep)step;
        CheckGameEnd();
    }

    /// <summary>
    /// Only flags the end; Update performs it.
    /// </summary>
    private void CheckGameEnd()
    {
        if (IsSaveData) return;
        if (NowGameStep == GameStep.Timeout)
        {
            IsGameEnd = true;
            NowGameOverType = GameOverType.Timeout;
        }
        else if (NowGameStep == GameStep.Break)
        {
            IsGameEnd = true;
            NowGameOverType = GameOverType.Break;
        }
    }

    /// <summary>
    /// Loads the user into slot ID. A missing reader, a null result or any exception inside the
    /// block is reported to the client only as "Message=3".
    /// </summary>
    public void AddUser(int ID, int UserID)
    {
        try
        {
            UserData user = null;
            if (OnReadUserData != null)
            {
                user = OnReadUserData(UserID);
            }
            if (user == null)
            {
                throw new System.Exception(string.Empty);
            }

            // An ID of 0 means no stored record exists. A fresh user is then built with five
            // items, holding 9 ReturnTicket, 9 SpeedUp and none of the others, and saved through
            // OnAddUserData.
            if (user.ID == 0)//新使用者
            {
                user = new UserData();
                user.IsNewUser = true;
                user.ID = UserID;
                user.Items = new ItemData[5];
                user.Items[0] = new ItemData((int)ItemType.ReturnTicket, (int)ItemType.ReturnTicket, 9, 0, 0);
                user.Items[1] = new ItemData((int)ItemType.SpeedUp, (int)ItemType.SpeedUp, 9, 0, 0);
                user.Items[2] = new ItemData((int)ItemType.SpeedDown, (int)ItemType.SpeedDown, 0, 0, 0);
                user.Items[3] = new ItemData((int)ItemType.ActiveBinding, (int)ItemType.ActiveBinding, 0, 0, 0);
                user.Items[4] = new ItemData((int)ItemType.PassiveBinding, (int)ItemType.PassiveBinding, 0, 0, 0);
                if (!OnAddUserData(user))
                {
                    throw new System.Exception(string.Empty);
                }
            }

            // Takes the snapshots that later shop, nickname and game-end code compare against.
            user.Backup();
            
            if (OnAddLoginLog != null)
            {
                user.LogID = OnAddLoginLog(user.ID);
            }

            Users[ID] = user;

            StructList.Add("SetUser" + Token2 + user.GetStructData());

            return;
        }
        catch
        {
        }

        StructList.Add("Message" + Token2 + 3);
    }

    /// <summary>
    /// The reply carries the result and the text as the callback left it, which may be masked.
    /// </summary>
    private void CheckNickName(string Data)
    {
        string Text = Data;

        int Result = OnCheckUserName(ref Text);

        StructList.Add("NicknameResult" + Token2 + Result + Token2 + Text);
    }

    /// <summary>
    /// Data is "UID,name". The name is applied only when the callback returns 1; any other result
    /// restores the name from the OldUser snapshot.
    /// </summary>
    private void SetNickname(string Data)
    {
        string[] datas = Data.Split(Token3);

        int UID = 1;
        int.TryParse(datas[0], out UID);        

        string Text = datas[1].Trim();

        UserData user = GetUserData(UID);
        if (user == null) return;

        int Result = OnUpdateUserName(UID, ref Text);

        StructList.Add("NicknameResult" + Token2 + Result + Token2 + Text);
        if (Result == 1)
        {
            user.Name = Text;
            StructList.Add("SetUser" + Token2 + user.GetStructData());
        }
        else
        {            
            user.Name = user.OldUser.Name;
        }
    }

    private void AddPlayer(int id, UserData user)
    {
        PlayerData p = new PlayerData(id, user);

        // Player 1 starts at 20% of the catch area width and player 2 at 80%, both at half its
        // height. For example, x = 0 and width = 1000 give 200 and 800.
        p.NowPostion.x = PathData.CatchBound.x + (int)(PathData.CatchBound.width * 0.2f);
        if (id == 2)
        {
            p.NowPostion.x = PathData.CatchBound.x + (int)(PathData.CatchBound.width * 0.8f);
        }
        p.NowPostion.y = PathData.CatchBound.y + PathData.CatchBound.height / 2;

        Players[id] = p;
        StructList.Add("AddPlayer" + Token2 + p.GetStructData());
    }

    private void UpdatePlayer(int id)
    {
        StructList.Add("UpdatePlayer" + Token2 + Players[id].GetStatusStructData());
    }

    private void CheckBonus(UserData user)
    {
        if (user == null) return;

        if (OnAddBonusLog == null) return;

        int Money = OnAddBonusLog(user);

        if (Money > 0)
        {
            StructList.Add("Bonus" + Token2 + Money);
            StructList.Add("SetUser" + Token2 + user.GetStructData());
        }
    }

    private void UpdateFish(FishData f)
    {
        StructList.Add("UpdateFish" + Token2 + f.GetStructData());
    }

    private void AddFish(FishData f)
    {
        StructList.Add("AddFish" + Token2 + f.GetStructData());
    }

    private void RemoveFish(string FID)
    {        
        StructList.Add("RemoveFish" + Token2 + FID);
    }

    private void CatchFish(string PlayerID, string FID)
    {
        StructList.Add("CatchFish" + Token2 + PlayerID + Token2 + FID);
    }
    
    /// <summary>
    /// Searches every slot by stored user ID and returns the first match, or null.
    /// </summary>
    private UserData GetUserData(int UID)
    {
        for (int i = 0; i < Users.Length; i++)
        {
            if (Users[i] == null) continue;
            if (Users[i].ID == UID)
            {
                return Users[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Data is "userID,itemID,count". The result codes are 0 for success, 4 for a quantity limit, 3
    /// for any other failure, or the code returned by OnUserShop.
    /// </summary>
    private void BuyItem(string Data)
    {
        int Result = 0;

        string[] datas = Data.Split(Token3);

        int UserID = 1;
        int ItemID = 0;
        int Count = 0;

        int.TryParse(datas[0], out UserID);
        int.TryParse(datas[1], out ItemID);
        int.TryParse(datas[2], out Count);

        UserData user;
        ItemData item;

        user = GetUserData(UserID);
        item = ItemDataSet.GetItem(ItemID);

        try
        {
            if (user == null)
            {
                throw new System.Exception(string.Empty);
            }
            if (item == null)
            {
                throw new System.Exception(string.Empty);
            }
            ItemData Useritem = user.GetItem(item.ShopID);
            if (Useritem == null)
            {
                throw new System.Exception(string.Empty);
            }
            ItemData backUseritem = user.BackupUser.GetItem(item.ShopID);
            if (backUseritem == null)
            {
                throw new System.Exception(string.Empty);
            }

            // For example, with ShopCount 5, Count 3, MaxCount 20 and 2 already owned, the total
            // is 2 + 15 = 17 and the purchase passes; with 6 owned it reaches 21 and returns 4.
            if (Count > item.ShopMax)
            {
                Result = 4;
            }
            if (Useritem.Count + item.ShopCount * Count > Useritem.MaxCount)//物品數量超過
            {
                Result = 4;
            }
            if (Result != 0)
            {
                throw new System.Exception(string.Empty);
            }

            // Staying at -1 means no balance change is applied, including when OnUserShop is not
            // set.
            int NewMoney = -1;
            int NewIntegration = -1;
            if (OnUserShop != null)
            {
                Result = OnUserShop(user.ID, ItemID, Count, user.Money, user.Integration, out NewMoney, out NewIntegration);
                
            }
            if (Result != 0)
            {
                throw new System.Exception(string.Empty);
            }

            // Both the live record and BackupUser are updated, so a purchase during a game is not
            // counted as item use by GameEnd's snapshot difference.
            if (NewMoney >= 0)
            {
                user.Money = NewMoney;
            }
            if (NewMoney >= 0)
            {
                user.BackupUser.Money = NewMoney;
            }
            if (NewIntegration >= 0)
            {
                user.Integration = NewIntegration;
            }
            if (NewIntegration >= 0)
            {
                user.BackupUser.Integration = NewIntegration;
            }

            Useritem.Count += item.ShopCount * Count;
            backUseritem.Count += item.ShopCount * Count;

            Result = 0; //通過所有限制 回應成功
        }
        catch
        {
            // An earlier limit code or shop code is kept; only an unexplained exception becomes 3.
            if (Result == 0) Result = 3;
        }

        // A status is sent only on failure; the updated user is sent whenever the user was found.
        if (Result != 0)
        {
            StructList.Add("ShopStatus" + Token2 + Result);
        }

        if (user != null)
        {
            StructList.Add("SetUser" + Token2 + user.GetStructData());

            for (int i = 1; i < Players.Length; i++)
            {
                if (Players[i] == null) continue;

                if (Players[i].User.ID == user.ID)
                {
                    UpdatePlayer(Players[i].ID);
                }
            }
        }
    }
    
    /// <summary>
    /// Data begins with the user ID. Failures send no reply.
    /// </summary>
    private void Recharge(string Data)
    {
        int id = 1;
        try
        {
            string[] datas = Data.Split(Token3);

            int.TryParse(datas[0], out id);

            UserData user;

            user = GetUserData(id);

            if (user == null)
            {
                throw new System.Exception("Worng UserID!");                
            }

            if (OnUserRecharge != null)
            {
                OnUserRecharge(user);
            }

            StructList.Add("SetUser" + Token2 + user.GetStructData());
        }
        catch
        {
            
        }
    }

    /// <summary>
    /// Data is "userID,ticket". OnLogin takes no parameters, so the parsed values are kept in the
    /// public LoginUserID and LoginTicket fields before it is called.
    /// </summary>
    public void Login(string Data)
    {
        if (OnLogin==null) return;
        string[] datas = Data.Split(Token3);
        LoginUserID = datas[0];
        LoginTicket = datas[1];

        LoginStatus = OnLogin();
        long UserID = 0;
        long.TryParse(LoginUserID, out UserID);
        // The ID is parsed as long and then narrowed to int.
        int UID = (int)UserID;
        
        StructList.Add("LoginStatus" + Token2 + LoginStatus);

        if (LoginStatus == 100)
        {
            AddUser(1, UID);
        }
    }

    /// <summary>
    /// Does nothing unless a login status was recorded.
    /// </summary>
    public void Logout()
    {
        if (LoginStatus == 0)
        {
            return;
        }

        if (OnLogout != null)
        {
            OnLogout();
        }
    }

    public void SendShopResult(int Result)
    {
        StructList.Add("ShopResult" + Token2 + Result);
    }

    /// <summary>
    /// Data is "gametime,PID,x,y". The player's position is updated even when the item cannot be
    /// used.
    /// </summary>
    private void UseItem(string Data)
    {
        string[] datas = Data.Split(Token3);
        int gametime = 0;
        int PID = 0;
        int x = 0;
        int y = 0;

        int.TryParse(datas[0], out gametime);
        int.TryParse(datas[1], out PID);
        int.TryParse(datas[2], out x);
        int.TryParse(datas[3], out y);

        if (PID <= 0 || PID >= Players.Length || Players[PID] == null) return;

        PlayerData p = Players[PID];
        p.NowPostion.x = x;
        p.NowPostion.y = y;

        // NowItemHP is the durability budget this use can spend.
        if (p.NowItemHP <= 0) return;
        PlayerItem item = p.GetItem(p.NowItemID);
        if (item == null) return;
        ItemData itemdata = p.User.GetItem(p.NowItemID);
        if (itemdata == null) return;

        int AllConsumeHP = p.NowItemHP;

        // PassiveBinding catches nothing: it spawns the SeahorseBossID fish 3 seconds ahead and
        // uses up all remaining durability.
        if (item.ItemID == (int)ItemType.PassiveBinding)
        {
            FishData f = Fishs.CreateFish(Fishs.SeahorseBossID, SystemTime + 3000);
            if (f == null) return;
            AddFish(f);

            AllConsumeHP = 0;
        }
        else
        {
            int ItemSize = (int)(itemdata.Size * PathData.ItemSizeRate);

            string CatchFID = string.Empty;

            FishData f = null;

            // Scans fish in order. It stops at the first empty slot or when the durability budget
            // is spent, and places each fish at the client's game time.
            for (int i = 0; i < Fishs.Fishs.Length; i++)
            {
                if (AllConsumeHP <= 0) break;

                f = Fishs.Fishs[i];
                if (Fishs.Fishs[i] == null) break;

                if (f.IsActive)
                {
                    PathPostion fp = f.Path.GetNowPostion(gametime);
                    int FishSize = (int)(f.Size * PathData.ItemSizeRate);

                    float range = PathPostion.OverlapRate(p.NowPostion, ItemSize, fp, FishSize);
                    
                    bool IsCatch = false;
                    bool IsEat = false;

                    // The catch chance is the item rate, rolled between its minimum and maximum,
                    // plus the fish rate plus overlap × 50. For example, 30 + 10 + 0.4 × 50 = 60,
                    // so the fish is caught when the 100-sided roll is below 60.
                    if (range > 0)
                    {
                        //撈捕計數                    
                        int ItemCatchRate = itemdata.MinCatchRate + RND.GetRnd(itemdata.MaxCatchRate - itemdata.MinCatchRate);
                        int FishCatchRate = f.FishBase.CatchRate;

                        int AllCatchRate = ItemCatchRate + FishCatchRate + (int)(range * 50);
                        int CheckRate = RND.GetRnd(100);

                        IsCatch = AllCatchRate > CheckRate;
                        IsEat = !IsCatch;
                    }
                    if (IsCatch)
                    {
                        if (CatchFID != string.Empty)
                        {
                            CatchFID += ",";
                        }
                        CatchFID += f.ID;

                        p.Score += f.FishBase.Score;
                        p.User.Log.FishCount++;
                        p.User.Log.FishCounts[f.FishBase.ID]++;
                        Fishs.RemoveFish(f);
                        AllConsumeHP -= f.FishBase.ConsumeHPMix + RND.GetRnd(f.FishBase.ConsumeHPMax - f.FishBase.ConsumeHPMix);
                    }
                    // A fish that overlaps but is not caught still costs durability and is slowed
                    // to a third of its speed from gametime on.
                    if (IsEat) //咬到魚
                    {
                        AllConsumeHP -= f.FishBase.ConsumeHPMix + RND.GetRnd(f.FishBase.ConsumeHPMax - f.FishBase.ConsumeHPMix);
                        f.Path.ChangePathSpeed(gametime, 0.33f);
                        UpdateFish(f);
                    }
                }
            }

            // Every use also costs the item's own durability range, even when nothing was hit.
            AllConsumeHP -= itemdata.ConsumeHPMix + RND.GetRnd(itemdata.ConsumeHPMax - itemdata.ConsumeHPMix);

            if (CatchFID != string.Empty)
            {
                CatchFish(PID.ToString(), CatchFID);
            }
        }

        // Durability never goes below zero.
        if (AllConsumeHP < 0)
        {
            AllConsumeHP = 0;
        }

        p.NowItemHP = AllConsumeHP;

        // In dual mode both slots share one user, so each slot holding that user is refreshed.
        for (int i = 1; i < Players.Length; i++)
        {
            if (Players[i] == null) continue;

            if (Players[i].User.ID == p.User.ID)
            {
                UpdatePlayer(Players[i].ID);
            }
        }
        CheckItem();
    }

    /// <summary>
    /// Data has the same format as UseItem. Switching items updates the position, then queues the
    /// user and every player slot that shares the user.
    /// </summary>
    private void ChangeNextItem(string Data)
    {
        string[] datas = Data.Split(Token3);
        int gametime = 0;
        int PID = 0;
        int x = 0;
        int y = 0;
        int.TryParse(datas[0], out gametime);
        int.TryParse(datas[1], out PID);
        int.TryParse(datas[2], out x);
        int.TryParse(datas[3], out y);

        if (PID <= 0 || PID >= Players.Length || Players[PID] == null) return;

        PlayerData p = Players[PID];
        p.NowPostion.x = x;
        p.NowPostion.y = y;
        CheckItem();

        p.ChangeNextItem();

        StructList.Add("SetUser" + Token2 + p.User.GetStructData());

        for (int i = 1; i < Players.Length; i++)
        {
            if (Players[i] == null) continue;

            if (Players[i].User.ID == p.User.ID)
            {
                UpdatePlayer(Players[i].ID);
            }
        }
    }

    /// <summary>
    /// Mirror of ChangeNextItem that steps to the previous item instead.
    /// </summary>
    private void ChangePreviousItem(string Data)
    {
        string[] datas = Data.Split(Token3);
        int gametime = 0;
        int PID = 0;
        int x = 0;
        int y = 0;
        int.TryParse(datas[0], out gametime);
        int.TryParse(datas[1], out PID);
        int.TryParse(datas[2], out x);
        int.TryParse(datas[3], out y);

        if (PID <= 0 || PID >= Players.Length || Players[PID] == null) return;

        PlayerData p = Players[PID];
        p.NowPostion.x = x;
        p.NowPostion.y = y;
        CheckItem();

        p.ChangePreviousItem();

        StructList.Add("SetUser" + Token2 + p.User.GetStructData());

        for (int i = 1; i < Players.Length; i++)
        {
            if (Players[i] == null) continue;

            if (Players[i].User.ID == p.User.ID)
            {
                UpdatePlayer(Players[i].ID);
            }
        }
    }

    public void CheckItem()
    {
    }

    /// <summary>
    /// Once every active slot 1..PlayerCount is ready, the Start step is set and the next Update
    /// calls GameStart.
    /// </summary>
    private void SetPlayerReady(int id)
    {
        PlayerReadys[id] = true;

        int ReadyTotal = 0;
        for (int i = 1; i <= PlayerCount; i++)
        {
            if (PlayerReadys[i]) ReadyTotal++;
        }

        if (ReadyTotal == PlayerCount)
        {
            SetGameStep(GameStep.Start);
        }
    }

    /// <summary>
    /// Drains the queue into one tab-joined string, or returns an empty string when nothing is
    /// queued.
    /// </summary>
    private string GetStructData()
    {
        if (StructList.Count == 0)
        {
            return string.Empty;
        }

        string[] ss = (string[])StructList.ToArray(typeof(string));

        // Clearing here ensures each queued message is exported only once.
        StructList.Clear();

        return string.Join(Token.ToString(), ss);
    }

    /// <summary>
    /// Unknown names are ignored. ServerReady, GetShopItemList, GetUserData, GetRanking and
    /// CheckBonus read no argument.
    /// </summary>
    public void ParseCommand(string Data)
    {        
        string[] commands = Data.Split(Token);

        for (int i = 0; i < commands.Length; i++)
        {
            // com[1] holds the argument text after the first '=', when one is present.
            string[] com = commands[i].Split(Token2);

            string Name = com[0];

            if (Name == "UseItem")
            {
                UseItem(com[1]);
            }
            else if (Name == "ChangeNextItem")
            {
                ChangeNextItem(com[1]);
            }
            else if (Name == "ChangePreviousItem")
            {
                ChangePreviousItem(com[1]);
            }
            else if (Name == "GameStep")
            {
                SetGameStep(com[1]);
            }
            else if (Name == "Ready")
            {
                int id = 0;
                int.TryParse(com[1], out id);
                SetPlayerReady(id);
            }
            else if (Name == "GameMode")
            {
                int id = 0;
                int.TryParse(com[1], out id);
                SetGameMode(id);
            }
            else if (Name == "ServerReady")
            {
                StructList.Add("ServerReady");
            }
            else if (Name == "GetShopItemList")
            {
                StructList.Add("ShopItemList" + Token2 + ItemDataSet.GetShopItemStructData());
            }
            else if (Name=="GetUserData")
            {
                // Skips only this command; later commands in the batch are still handled.
                if (Users[1] == null) continue;
                StructList.Add("SetUser" + Token2 + Users[1].GetStructData());
            }
            else if (Name == "BuyItem")
            {
                BuyItem(com[1]);
            }
            else if (Name == "Recharge")
            {
                Recharge(com[1]);
            }
            else if (Name == "GetRanking")
            {
                GetRanking();
            }
            else if (Name == "CheckBonus")
            {
                CheckBonus(Users[1]);
            }
            else if (Name == "CheckNickName")
            {
                CheckNickName(com[1]);
            }
            else if (Name == "SetNickname")
            {
                SetNickname(com[1]);
            }
            else if (Name == "Login")
            {
                Login(com[1]);
            }
        }
    }
}
