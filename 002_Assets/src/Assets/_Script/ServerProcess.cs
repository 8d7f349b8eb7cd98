/*
 * Connects the game's UI and state to a game server. The server is either a remote one reached
 * through a ClientProcess, or an in-process ServerGameProcess whose callbacks return test data
 * when IsVirtualServer is set. Static helpers queue outgoing commands as strings in StructList,
 * and each Update joins them with tabs through GetStructData and hands them to ParseCommand, which
 * routes them to the active backend. Replies from either backend arrive as tab-separated
 * name=value records, and ClientParseCommand dispatches them into GameProcess, GameFifo and the UI
 * classes. For the remote server, Update runs a retry loop that starts ConnectThread and then
 * LoginThread as coroutines, coordinated through shared static flags.
 */
using UnityEngine;
using System;
using System.Net.Sockets;
using System.Collections;

using DyGame;
using DyCommonData;

public class ServerProcess : MonoBehaviour
{
    /// <summary>
    /// LoginUID and LoginTicket are copied from GameFifo.UserInfo just before they are sent in a
    /// login command.
    /// </summary>
    private string LoginUID = string.Empty;
    private string LoginTicket = string.Empty;
    private string LoginUserName = string.Empty;
    private string EditTicket = string.Empty;
    //---------------------------------------
    private static bool IsVirtualServer = false;
    /// <summary>
    /// Enables a progress log message to the server while ConnectThread logs in.
    /// </summary>
    private static bool IsSendLog = false;
    /// <summary>
    /// Host handed to ClientProcess.Start, taken from the SWIMFISH_SERVER environment variable,
    /// with a fixed fallback when that variable is unset.
    /// </summary>
    private static string ServerName = Environment.GetEnvironmentVariable("SWIMFISH_SERVER") ?? "203.0.113.10";
    //---------------------------------------
    public static bool IsAutoLogin = false;
    /// <summary>
    /// IsConnecting and IsLogining mark a running ConnectThread or LoginThread, so Update does not
    /// start a second one. IsLogout and IsBreakThread pause the retry loop in Update and make
    /// waiting loops exit early. IsReconnect records whether the last connect reached the logged-in
    /// status.
    /// </summary>
    public static bool IsConnect = false;
    public static bool IsConnecting = false;
    public static bool IsLogout = false;
    public static bool IsReconnect = false;
    public static bool IsBreakThread = false;
    /// <summary>
    /// Last failure reason. It starts as NoUserData, which ConnectThread treats as meaning no error
    /// has been recorded yet.
    /// </summary>
    public static ServerErrorCode ServerError = ServerErrorCode.NoUserData;

    public static bool IsLogin = false;
    public static bool IsLogining = false;
    /// <summary>
    /// TryErrorTime is the earliest realtimeSinceStartup at which the next attempt may run.
    /// TryErrorCount counts consecutive failed checks, and once it passes 5 it sets IsTryErrorOver,
    /// which stops further attempts.
    /// </summary>
    float TryErrorTime = 0;
    int TryErrorCount = 0;
    public static bool IsTryErrorOver = false;
    int TryLoginCount = 0;
    /// <summary>
    /// Holds the code from the latest LoginStatus reply. LoginThread resets it to 0 and treats 100
    /// as success; a reply of 127 clears IsLogin.
    /// </summary>
    int LoginStatus = 0;


    /// <summary>
    /// In virtual mode, wires each ServerGameProcess callback to the local handlers below and marks
    /// the session as logged in. It then starts the in-process game with one user if the game is
    /// still at GameStep.Start.
    /// </summary>
    public void Start()
    {
        Instance = this;

        if (IsVirtualServer)
        {
            Server = new ServerGameProcess();
            Server.OnExportCommand += new ServerGameProcess.EventExportCommand(Server_OnExportCommand);
            Server.OnReadLevelUserCount += new ServerGameProcess.EventReadLevelUserCount(Server_OnReadLevelUserCount);
            Server.OnReadRanking += new ServerGameProcess.EventReadRanking(Server_OnReadRanking);
            Server.OnReadUserData += new ServerGameProcess.EventReadUserData(Server_OnReadUserData);
            Server.OnAddGameLog += new ServerGameProcess.EventAddGameLog(Server_OnAddGameLog);
            Server.OnAddLoginLog += new ServerGameProcess.EventAddLoginLog(Server_OnAddLoginLog);
            Server.OnUserShop += new ServerGameProcess.EventAddShopLog(Server_OnUserShop);
            Server.OnAddUserData += new ServerGameProcess.EventAddUserData(Server_OnAddUserData);
            Server.OnUpdateLevelUserCount += new ServerGameProcess.EventUpdateLevelUserCount(Server_OnUpdateLevelUserCount);
            Server.OnUpdateLoginLog += new ServerGameProcess.EventUpdateLoginLog(Server_OnUpdateLoginLog);
            Server.OnUpdateUserData += new ServerGameProcess.EventUpdateUserData(Server_OnUpdateUserData);
            Server.OnUserRecharge += new ServerGameProcess.EventUserRecharge(Server_OnUserRecharge);
            Server.OnAddBonusLog += new ServerGameProcess.EventAddBonusLog(Server_OnAddBonusLog);
            Server.OnUpdateUserName += new ServerGameProcess.EventUpdateUserName(Server_OnUpdateUserName);
            Server.OnCheckUserName += new ServerGameProcess.EventCheckUserName(Server_OnCheckUserName);
            Server.OnLogin += new ServerGameProcess.EventLogin(Server_OnLogin);
            Server.OnLogout += new ServerGameProcess.EventLogout(Server_OnLogout);
            
            //--------------------------------------------------
            IsConnect = (IsLogout == false);
            IsLogin = true;
            if (Server.NowGameStep == GameStep.Start)
            {
                Server.Start();
                Server.AddUser(1, 1);
            }
        }
    }

    /// <summary>
    /// Fake storage for the virtual server: one user record, user counts per level indexed 0 to 6,
    /// and a ranking list that is filled on first request.
    /// </summary>
    UserData TestUser = new UserData();
    int[] TestLevelCounts = new int[] { 10000, 1000, 100, 10, 1, 0, 0 };
    System.Collections.ArrayList TestRankingDatas = new System.Collections.ArrayList();

    /// <summary>
    /// In virtual mode, ticks the local server. Otherwise it ticks the client and, while auto-login
    /// is on and no connect, login, logout or break is in progress, retries the connection or
    /// login. Once connected, it polls once per second and flushes queued commands.
    /// </summary>
    private void Update()
    {
        if (IsVirtualServer)
        {
            Server.Update();
            IsConnect = IsLogin;
        }
        else
        {
            if (Client != null) Client.Update();

            if (IsAutoLogin == false) return;
            if (IsTryErrorOver == true) return;
            if (IsConnecting == true) return;
            if (IsLogining == true) return;
            if (IsLogout == true) return;
            if (IsBreakThread == true) return;
            // Retries wait until a user ID is known.
            if (GameFifo.UserInfo.UserID == string.Empty) return;

            if (Client != null)
            {
                // The connection counts as up only once the client reaches the OverLoginTime
                // status, not merely when it exists.
                IsConnect = (Client.Status == PlayerSystemProcedure.OverLoginTime);
            }
            if ((IsConnect == false)||(IsLogin == false))
            {
                // While DeviceProcess.IsEnabled is true, the retry deadline keeps moving 5 seconds
                // ahead, so no attempt is made and no failure is counted.
                if (DeviceProcess.IsEnabled == true)
                {
                    TryErrorTime = Time.realtimeSinceStartup + 5.0f;
                }
                else
                {
                    // Attempts are spaced 5 seconds apart. The sixth consecutive failed check
                    // (TryErrorCount 6) sets IsTryErrorOver and ends retries.
                    if (Time.realtimeSinceStartup < TryErrorTime) return;
                    TryErrorTime = Time.realtimeSinceStartup + 5.0f;
                    TryErrorCount++;
                    Debug.Log("Server TryErrorCount......... " + TryErrorCount + " IsTryErrorOver=" + IsTryErrorOver);
                    if (TryErrorCount > 5)
                    {
                        IsTryErrorOver = true;
                        return;
                    }
                    // A lost connection reruns the full connect sequence and forces a fresh login;
                    // a live connection without a login only reruns LoginThread.
                    if (IsConnect == false)
                    {
                        IsLogin = false;
                        IsConnecting = true;
                        StartCoroutine(ConnectThread());
                    }
                    else if (IsLogin == false)
                    {
                        IsLogining = true;
                        StartCoroutine(LoginThread());
                    }
                }
                return;
            }
            else
            {
                // Any frame that finds the session both connected and logged in resets the failure
                // count.
                TryErrorCount = 0;
            }
        }
        // Once a second, while connected, this requests ServerReady until IsServerReady is set,
        // and requests the shop list and user data until GameProcess has them. IsServerReady
        // starts true, so the readiness request is only sent after something sets it false.
        if (DateTime.Now > CheckTime)
        {
            CheckTime = DateTime.Now.AddSeconds(1.0);
            if (IsConnect == true)
            {
                if (IsServerReady == false) CheckServerReady();

                if (GameProcess.ShopItemList.Count == 0) GetShopItemList();
                if (GameProcess.User.ID == 0) GetUserData();

            }
        }
        if (IsConnect == true)
        {
            // Keep-alive: an Idle command is queued after 10 seconds without a send, because
            // ParseCommand refreshes LastSendTime on every send.
            if (DateTime.Now > LastSendTime.AddSeconds(10))
            {
                StructList.Add("Idle");
                LastSendTime = DateTime.Now;
            }
            // Queued commands leave as one tab-joined string; an empty queue yields an empty
            // string, and nothing is sent.
            string SendData = GetStructData();
            if (SendData != string.Empty) ParseCommand(SendData);
        }
    }


    /// <summary>
    /// Only arms auto-login. The actual connect and login are started later by Update.
    /// </summary>
    public void Login()
    {
        Debug.Log("ServerProcess Login");
        IsAutoLogin = true;
    }

    /// <summary>
    /// Sets IsLogout, which halts the retry loop in Update, then asks a remote client to leave its
    /// room and log out. ConnectThread clears IsLogout again after it replaces the client.
    /// </summary>
    public void Logout()
    {
        IsLogout = true;
        Debug.Log("ServerProcess Logout");
        if (IsVirtualServer == true) return;
        if (Client == null) return;
        Client.LeaveRoom();
        Client.Logout();
    }

    /// <summary>
    /// Any existing client is torn down first: IsBreakThread makes other waiting loops exit, then
    /// the client logs out and disconnects, with pauses in between. A new client is then started
    /// and given up to 5 seconds to reach OverNickNameTime. The user's ID is sent as Login, and it
    /// waits up to 5 more seconds for OverLoginTime, recording a ServerError code on disconnect or
    /// break.
    /// </summary>
    public IEnumerator ConnectThread()
    {
        Debug.LogWarning("ServerProcess ConnectThread.......");
        if (Client != null)
        {
            IsBreakThread = true;
            yield return new WaitForSeconds(0.5f);
            Logout();
            yield return new WaitForSeconds(0.5f);

            Client.Disconnect();
            Client = null;
            yield return new WaitForSeconds(1.0f);
            IsLogout = false;
            IsBreakThread = false;
        }
        Client = new ClientProcess();
        // Commands received by the new client go to ClientParseCommand, the same dispatcher the
        // virtual server uses.
        Client.OnCommandReceived += Client_OnCommandReceived;
        Client.Start(ServerName);
        Debug.Log("ServerProcess LoginThread .......ServerName : " + ServerName);
        float EndTime = Time.realtimeSinceStartup + 5;
        //--- Wait Connect ---
        while (Time.realtimeSinceStartup <= EndTime)
        {
            if (Client.Status == PlayerSystemProcedure.OverNickNameTime)
            {
                break;
            }
            if (Client.IsDisconnect == true)
            {
                break;
            }
            if (IsBreakThread == true)
            {
                break;
            }
            yield return 1;
        }
        if (Client.IsDisconnect == true)
        {
            ServerError = ServerErrorCode.NoGameServer;
        }
        else if (IsBreakThread == true)
        {
            ServerError = ServerErrorCode.NoGameServer;
        }

        // The login step runs even when the connect wait ended by timeout, disconnect or break.
        LoginUID = GameFifo.UserInfo.UserDYID;
        GameFifo.AddLog("Login UID=" + LoginUID);
        if (IsSendLog == true) Client.SendLog("User " + LoginUID + " Logining...");
        Client.Login(LoginUID);
        EndTime = Time.realtimeSinceStartup + 5;
        //--- Wait Login ---
        while (Time.realtimeSinceStartup <= EndTime)
        {
            if (Client.Status == PlayerSystemProcedure.OverLoginTime)
            {
                break;
            }
            if (Client.IsDisconnect == true)
            {
                break;
            }
            if (IsBreakThread == true)
            {
                break;
            }
            yield return 1;
        }
        // Only the default NoUserData is replaced, so a NoGameServer code set during the connect
        // wait is kept.
        if (ServerError == ServerErrorCode.NoUserData)
        {
            if (Client.IsDisconnect == true)
            {
                ServerError = ServerErrorCode.ServerDisconnect;
            }
            else if (IsBreakThread == true)
            {
                ServerError = ServerErrorCode.ServerBusy;
            }
        }
        // Pushes the next retry in Update 5 seconds away and clears IsConnecting so that Update
        // can act again.
        TryErrorTime = Time.realtimeSinceStartup + 5.0f;
        IsConnecting = false;
        if (Client != null)
        {
            // IsReconnect is true only when this pass ended with the client logged in.
            IsReconnect = (Client.Status == PlayerSystemProcedure.OverLoginTime);
        }
    }


    /// <summary>
    /// Asks the host through GameFifo for a ticket and waits up to 5 seconds for IsReadTicket. It
    /// then sends Login with the UID and ticket, and waits up to 5 more seconds for a LoginStatus
    /// reply. LoginStatus 100 sets IsLogin; a disconnect, break, timeout or any other status leaves
    /// it false and sets ServerError.
    /// </summary>
    public IEnumerator LoginThread()
    {
        IsBreakThread = false;
        IsLogin = false;
        LoginStatus = 0;
        GameFifo.UserInfo.IsReadTicket = false;
        GameFifo.SendMsg("GetTicket");
        float EndTime = Time.realtimeSinceStartup + 5f;
        //--- Wait Login ---
        while (Time.realtimeSinceStartup <= EndTime)
        {
            if (GameFifo.UserInfo.IsReadTicket == true)
            {
                // The ticket is consumed only while no LoginStatus has arrived yet for this
                // attempt.
                if (LoginStatus == 0)
                {
                    GameFifo.UserInfo.IsReadTicket = false;
                    LoginUID = GameFifo.UserInfo.UserDYID;
                    LoginTicket = GameFifo.UserInfo.Ticket;
                    Debug.Log("Login " + LoginUID);
                    // Example: UID abc with ticket T is sent as Login=abc,T.
                    ParseCommand("Login" + Token2 + LoginUID + Token3 + LoginTicket);
                    break;
                }
            }
            if (Client.IsDisconnect == true)
            {
                break;
            }
            if (IsBreakThread == true)
            {
                break;
            }
            yield return 1;
        }
        EndTime = Time.realtimeSinceStartup + 5;
        //--- Wait Login ---
        while (Time.realtimeSinceStartup <= EndTime)
        {
            // The loop also ends if the client leaves the logged-in status. That case, like a
            // timeout with LoginStatus still 0, ends as InvalidTicket.
            if (Client.Status != PlayerSystemProcedure.OverLoginTime) break;
            if (LoginStatus != 0) break;
            if (Client.IsDisconnect == true) break;
            if (IsBreakThread == true) break;
            yield return 1;
        }
        if (Client.IsDisconnect == true)
        {
            ServerError = ServerErrorCode.ServerDisconnect;
        }
        else if (IsBreakThread == true)
        {
            ServerError = ServerErrorCode.ServerBusy;
        }
        else if (LoginStatus == 100)
        {
            IsLogin = true;
        }
        else
        {
            ServerError = ServerErrorCode.InvalidTicket;
        }
        TryErrorTime = Time.realtimeSinceStartup + 5.0f;
        IsLogining = false;
    }
    /// <summary>
    /// Sends one command string to the active backend and stamps the send time used by the
    /// keep-alive.
    /// </summary>
    public void ParseCommand(string Data)
    {
        LastSendTime = DateTime.Now;
        if (IsVirtualServer == true)
        {
            Server.ParseCommand(Data);
        }
        else
        {
            Client.SendCommand(Data);
        }
    }
    public void Server_OnExportCommand(string Data)
    {
        // Output from the virtual server goes through the same parsing path as network replies.
        ClientParseCommand(Data);
    }
    /// <summary>
    /// Starts from a new UserData. When its ID differs from UID, it fills in starter values: 5000
    /// integration, no money, and one zero-count entry for each of five item types. The result also
    /// becomes TestUser.
    /// </summary>
    public UserData Server_OnReadUserData(int UID)
    {
        TestUser = new UserData();
        if (TestUser.ID != UID)
        {
            TestUser.ID = UID;
            TestUser.Name = string.Empty;
            TestUser.Level = 0;
            TestUser.Score = 0;
            TestUser.Integration = 5000;
            TestUser.Money = 0;
            TestUser.Items = new ItemData[5];
            TestUser.Items[0] = new ItemData((int)ItemType.ReturnTicket, (int)ItemType.ReturnTicket, 0, 0, 0);
            TestUser.Items[1] = new ItemData((int)ItemType.SpeedUp, (int)ItemType.SpeedUp, 0, 0, 0);
            TestUser.Items[2] = new ItemData((int)ItemType.SpeedDown, (int)ItemType.SpeedDown, 0, 0, 0);
            TestUser.Items[3] = new ItemData((int)ItemType.ActiveBinding, (int)ItemType.ActiveBinding, 0, 0, 0);
            TestUser.Items[4] = new ItemData((int)ItemType.PassiveBinding, (int)ItemType.PassiveBinding, 0, 0, 0);
        }
        return TestUser;
    }
    public string Server_OnReadLevelUserCount()
    {
        // This local Token3 is ';', not the class's ','.
        const char Token3 = ';';
        string[] Datas = new string[TestLevelCounts.Length];
        for (int i = 0; i < Datas.Length; i++) Datas[i] = TestLevelCounts[i].ToString();
        Debug.Log("Server_OnReadLevelUserCount " + string.Join(Token3.ToString(), Datas));
        // Initially this returns 10000;1000;100;10;1;0;0.
        return string.Join(Token3.ToString(), Datas);
    }
    /// <summary>
    /// Fills the seven sample entries on the first call. It returns at most 10 entries, each
    /// serialized by RankingData.GetStructData and joined with ';'.
    /// </summary>
    public string Server_OnReadRanking()
    {
        const char Token3 = ';';
        if (TestRankingDatas.Count == 0)
        {
            TestRankingDatas.Add(new RankingData(0, 51, "阿貓", 2355555));
            TestRankingDatas.Add(new RankingData(0, 52, "阿狗", 125555));
            TestRankingDatas.Add(new RankingData(0, 53, "阿虎", 110302));
            TestRankingDatas.Add(new RankingData(0, 54, "阿龍", 88329));
            TestRankingDatas.Add(new RankingData(0, 55, "阿爆", 64543));
            TestRankingDatas.Add(new RankingData(0, 56, "阿雄", 44343));
            TestRankingDatas.Add(new RankingData(0, 57, "鬍鬚張", 23332));
        }
        System.Collections.ArrayList Datas = new System.Collections.ArrayList();
        int MaxCount = 10;
        int Count = TestRankingDatas.Count;
        if (Count > MaxCount) Count = MaxCount;
        for (int i = 0; i < Count; i++)
        {
            RankingData Data = (RankingData)TestRankingDatas[i];
            Datas.Add(Data.GetStructData());
        }
        string[] txt = (string[])Datas.ToArray(typeof(string));
        Debug.Log("Server_OnReadRanking " + string.Join(Token3.ToString(), txt));
        return string.Join(Token3.ToString(), txt);
    }
    public bool Server_OnAddUserData(UserData user)
    {
        TestUser.Copy(user);
        return true;
    }
    /// <summary>
    /// Copies the new values into both TestUser and olduser, so after the update olduser matches
    /// user.
    /// </summary>
    public bool Server_OnUpdateUserData(UserData user, UserData olduser)
    {
        TestUser.Copy(user);
        olduser.Copy(user);
        return true;
    }
    /// <summary>
    /// A TextFilter.CheckText result of 0 means the name passed; the name is then stored and
    /// reported as 1. Any other filter code is passed through unchanged. The name is passed by ref,
    /// so the filter can alter it before it is stored.
    /// </summary>
    public int Server_OnUpdateUserName(int UID, ref string UserName)
    {
        int WorkResult = TextFilter.CheckText(ref UserName);
        if (WorkResult == 0)
        {
            TestUser.Name = UserName;
            WorkResult = 1;
        }
        Debug.Log("Server_OnUpdateUserName  " + UserName + " ret = " + WorkResult);
        return WorkResult;
    }
    public int Server_OnCheckUserName(ref string UserName)
    {
        Debug.Log("Server_OnCheckUserName  " + UserName);
        int WorkResult = TextFilter.CheckText(ref UserName);
        return WorkResult;
    }
    /// <summary>
    /// Moves one user from OldLevel to NewLevel in the count table. A level outside 0 to 6 throws
    /// IndexOutOfRangeException.
    /// </summary>
    public bool Server_OnUpdateLevelUserCount(int OldLevel, int NewLevel)
    {
        TestLevelCounts[OldLevel]--;
        TestLevelCounts[NewLevel]++;
        return true;
    }
    /// <summary>
    /// Returns 2 when integration cannot cover the item's integration price times Count, and 1 when
    /// money cannot cover its money price. Otherwise it returns 0 and reduces both totals. Example:
    /// an integration price of 50 with Count 3 needs 150, so an integration of 5000 becomes 4850.
    /// </summary>
    public int Server_OnUserShop(int UserID, int ItemID, int Count, int OldMoney, int OldIntegration, out int NewMoney, out int NewIntegration)
    {
        ItemData DefineItem = ItemDataSet.GetItem(ItemID);
        NewIntegration = OldIntegration;
        NewMoney = OldMoney;
        NewMoney = GameProcess.User.Money;
        if (DefineItem.Integration > 0)
        {
            if (NewIntegration < DefineItem.Integration * Count) return 2;
        }
        if (DefineItem.Money > 0)
        {
            if (NewMoney < DefineItem.Money * Count) return 1;
        }
        NewIntegration -= (DefineItem.Integration * Count);
        NewMoney -= (DefineItem.Money * Count);
        return 0;
    }
    /// <summary>
    /// A new user gets 10 more ReturnTicket items and result 1, and loses the new-user mark.
    /// Otherwise, the first call on a calendar day different from LastBonusTime adds 100
    /// integration and returns 2. Any other call returns 0.
    /// </summary>
    public int Server_OnAddBonusLog(UserData user)
    {
        if (user.IsNewUser)
        {
            const int BonusResult = 1;
            const int ItemID = (int)ItemType.ReturnTicket;
            const int ItemAddCount = 10;
            ItemData Item = user.GetItem(ItemID);
            Item.Count += ItemAddCount;
            user.IsNewUser = false;
            return BonusResult;
        }
        else if (user.LastBonusTime.Date != DateTime.Now.Date)
        {
            const int BonusResult = 2;
            const int AddCount = 100;
            user.Integration += AddCount;
            user.LastBonusTime = DateTime.Now;
            return BonusResult;
        }
        return 0;
    }

    /// <summary>
    /// These virtual-server log hooks store nothing and return fixed values.
    /// </summary>
    public int Server_OnAddLoginLog(int UserID)
    {
        return 0;
    }
    public bool Server_OnUpdateLoginLog(int LogID, int UserID)
    {
        return true;
    }
    public bool Server_OnAddGameLog(UserData user)
    {
        return true;
    }
    /// <summary>
    /// Adds 100 money and 100 integration to the stored test user, then copies the new totals into
    /// user and into its BackupUser and OldUser records. A user whose ID differs from TestUser's
    /// gets nothing, and the method returns false.
    /// </summary>
    public bool Server_OnUserRecharge(UserData user)
    {
        if (TestUser.ID != user.ID) return false;
        TestUser.Money += 100;
        TestUser.Integration += 100;

        user.Money = TestUser.Money;
        user.Integration = TestUser.Integration;

        user.BackupUser.Money = TestUser.Money;
        user.BackupUser.Integration = TestUser.Integration;

        user.OldUser.Money = TestUser.Money;
        user.OldUser.Integration = TestUser.Integration;
        return true;
    }
    /// <summary>
    /// The 100 returned here matches the LoginStatus value that LoginThread treats as success.
    /// </summary>
    public int Server_OnLogin()
    {
        return 100;
    }
    public void Server_OnLogout()
    {
    }
    public void Client_OnCommandReceived(string Data)
    {
        ClientParseCommand(Data);
    }
    /// <summary>
    /// Queues UseItem=time,player,x,y, with a time 200 past GameProcess.SystemTime. Example:
    /// SystemTime 1000 and player 0 at (3,4) give UseItem=1200,0,3,4. PlayerID must be a valid
    /// index into GameProcess.PlayerDatas.
    /// </summary>
    public static void UseItem(int PlayerID)
    {
        PlayerData Player = GameProcess.PlayerDatas[PlayerID];
        int Time = GameProcess.SystemTime + 200;
        StructList.Add("UseItem" + Token2 + Time + Token3 + PlayerID + Token3 + Player.NowPostion.x + Token3 + Player.NowPostion.y);
    }
    public static void ChangeNextItem(int PlayerID)
    {
        PlayerData Player = GameProcess.PlayerDatas[PlayerID];
        // Same format as UseItem, but stamped with the current SystemTime.
        StructList.Add("ChangeNextItem" + Token2 + GameProcess.SystemTime + Token3 + PlayerID + Token3 + Player.NowPostion.x + Token3 + Player.NowPostion.y);
    }
    public static void ChangePreviousItem(int PlayerID)
    {
        PlayerData Player = GameProcess.PlayerDatas[PlayerID];
        StructList.Add("ChangePreviousItem" + Token2 + GameProcess.SystemTime + Token3 + PlayerID + Token3 + Player.NowPostion.x + Token3 + Player.NowPostion.y);
    }

    /// <summary>
    /// These helpers only append to StructList. Nothing is sent until the next Update flushes the
    /// queue while connected.
    /// </summary>
    public static void CheckServerReady()
    {
        StructList.Add("ServerReady");
    }
    public static void GetShopItemList()
    {
        StructList.Add("GetShopItemList");
    }
    public static void GetUserData()
    {
        StructList.Add("GetUserData");
    }
    public static void SetGameStep(GameStep step)
    {
        StructList.Add("GameStep" + Token2 + (int)step);
    }
    public static void BuyItem(int nUserID, int nItemID, int nCount)
    {
        StructList.Add("BuyItem" + Token2 + nUserID + Token3 + nItemID + Token3 + nCount);
    }
    public static void Recharge(int nUserID)
    {
        StructList.Add("Recharge" + Token2 + nUserID);
    }

    /// <summary>
    /// The name goes through TextFilter.CheckSymbol first and is queued only when the result is 0;
    /// a rejected name is neither sent nor reported.
    /// </summary>
    public static void CheckNickName(ref string Name)
    {
        Debug.Log("CheckNickName " + Name);
        int WorkResult = TextFilter.CheckSymbol(ref Name);
        if (WorkResult == 0)
        {
            StructList.Add("CheckNickName" + Token2 + Name);
        }
    }
    public static void SetNickname(int nUserID, string Name)
    {
        Debug.Log("SetNickname " + Name);
        StructList.Add("SetNickname" + Token2 + nUserID + Token3 + Name);
    }

    public static void CheckBonus()
    {
        StructList.Add("CheckBonus");
    }

    public static void GetUserMoney()
    {
    }

    public static void GetRanking()
    {
        StructList.Add("GetRanking");
    }
    /// <summary>
    /// Waits one frame, then filters the name. It queues CheckNickName when the name passes, and
    /// otherwise writes the filter code and the name straight into UIProcess_Nickname.
    /// </summary>
    public static IEnumerator CheckNickNameThread(string Name)
    {
        yield return 2;
        int WorkResult = TextFilter.CheckSymbol(ref Name);
        if (WorkResult == 0)
        {
            StructList.Add("CheckNickName" + Token2 + Name);
        }
        else
        {
            UIProcess_Nickname.WorkResult = WorkResult;
            UIProcess_Nickname.NickName = Name;
        }
    }


    /// <summary>
    /// Wire separators: Token sits between commands, Token2 between a command name and its
    /// arguments, and Token3 between arguments, as in GameStep=2, a tab, then BuyItem=7,3,1.
    /// </summary>
    static char Token = '\t';
    static char Token2 = '=';
    static char Token3 = ',';
    /// <summary>
    /// StructList is static and shared by all callers; it holds commands until GetStructData drains
    /// it.
    /// </summary>
    static ArrayList StructList = new ArrayList();


    /// <summary>
    /// Next time at which the once-per-second poll in Update may run.
    /// </summary>
    DateTime CheckTime = DateTime.Now;
    public static bool IsServerReady = true;


    /// <summary>
    /// Copies all pending commands, clears the list and joins the copies with tabs.
    /// </summary>
    public string GetStructData()
    {
        string[] Datas = (string[])StructList.ToArray(typeof(string));
        StructList.Clear();
        return string.Join(Token.ToString(), Datas);
    }
    DateTime LastSendTime = DateTime.Now;

    /// <summary>
    /// Splits the data on tabs and each record on '=', then dispatches on the part before the first
    /// '='. Arguments are passed on as raw strings. Most scene handlers are skipped when
    /// GameProcess.Instance() is null. A record missing an argument it needs throws
    /// IndexOutOfRangeException, and unknown names are ignored.
    /// </summary>
    public void ClientParseCommand(string Data)
    {
        string[] Cmds = Data.Split(Token);
        for (int i = 0; i < Cmds.Length; i++)
        {
            string[] Datas = Cmds[i].Split(Token2);
            string Command = Datas[0];
            if (Command == "Time")
            {
                if (GameProcess.Instance() != null)
                {
                    GameProcess.Instance().SetServerTime(Datas[1]);
                }
            }
            else if (Command == "AddFish")
            {
                if (GameProcess.Instance() != null)
                {
                    GameProcess.Instance().AddFish(Datas[1]);
                }
            }
            else if (Command == "UpdateFish")
            {
                if (GameProcess.Instance() != null)
                {
                    GameProcess.Instance().UpdateFish(Datas[1]);
                }
            }
            else if (Command == "RemoveFish")
            {
                if (GameProcess.Instance() != null)
                {
                    GameProcess.Instance().RemoveFish(Datas[1]);
                }
            }
            else if (Command == "UpdatePlayer")
            {
                if (GameProcess.Instance() != null)
                {
                    GameProcess.Instance().UpdatePlayer(Datas[1]);
                }
            }
            else if (Command == "CatchFish")
            {
                if (GameProcess.Instance() != null)
                {
                    GameProcess.Instance().CatchFish(Datas[1], Datas[2]);
                }
            }
            else if (Command == "GameStep")
            {
                if (GameProcess.Instance() != null) GameProcess.Instance().SetGameStep(Datas[1]);
            }
            else if (Command == "MaxGameTime")
            {
                // If parsing fails, MaxGameTime becomes 0, because TryParse writes 0 on failure.
                int.TryParse(Datas[1], out GameProcess.MaxGameTime);
            }
            else if (Command == "ServerReady")
            {
                IsServerReady = true;
                // Sends back the game mode and a Ready for player 1, plus one for player 2 in
                // dual-player mode; these go out with the next flush.
                StructList.Add("GameMode" + Token2 + GameProcess.GameMode);
                StructList.Add("Ready" + Token2 + "1");
                if (GameProcess.GameMode == (int)GameModeType.DualPlayer)
                {
                    StructList.Add("Ready" + Token2 + "2");
                }
            }
            else if (Command == "AddPlayer")
            {
                if (GameProcess.Instance() != null)
                {
                    GameProcess.Instance().AddPlayer(Datas[1]);
                }
            }
            else if (Command == "SetUser")
            {
                GameProcess.SetUser(Datas[1]);
            }
            else if (Command == "LevelCountList")
            {
                GameProcess.SetLevelCountList(Datas[1]);
            }
            else if (Command == "RankingList")
            {
                GameProcess.SetRankingList(Datas[1]);
            }
            else if (Command == "ShopItemList")
            {
                GameProcess.SetShopItemList(Datas[1]);
            }
            else if (Command == "ShopStatus")
            {
                int WorkResult = 0;
                int.TryParse(Datas[1], out WorkResult);
                Debug.Log("ShopStatus = " + (UIMessageType)WorkResult);
                // The numeric status is shown as a UIMessageType over the shop menu.
                UIProcess_Message.Show((UIMessageType)WorkResult, UIProcess.MenuProcess[(int)UIMenuType.Shop]);
            }
            else if (Command == "ShopResult")
            {
                int Result = 0;
                int.TryParse(Datas[1], out Result);
                Debug.Log("ShopResult = " + Result);
                GameFifo.AddLog("ShopStatus = " + Result);
            }
            else if (Command == "LoginStatus")
            {
                // This value feeds the second wait in LoginThread; 127 marks the session as logged
                // out, so Update will retry the login.
                int.TryParse(Datas[1], out LoginStatus);
                Debug.Log("LoginStatus = " + LoginStatus);
                GameFifo.AddLog("LoginStatus = " + LoginStatus);
                if (LoginStatus == 127)
                {
                    IsLogin = false;
                }
            }
            else if (Command == "Bonus")
            {
                Debug.Log("Bonus = " + Datas[1]);
                // Codes 1 and 2 match the results of Server_OnAddBonusLog and choose which message
                // is shown over the current menu.
                if (Datas[1] == "1")
                {
                    UIProcess_Message.Show(UIMessageType.BonusEvent1, UIProcess.MenuProcess[(int)UIProcess.MenuType]);
                }
                if (Datas[1] == "2")
                {
                    UIProcess_Message.Show(UIMessageType.BonusEvent2, UIProcess.MenuProcess[(int)UIProcess.MenuType]);
                }
            }
            else if (Command == "NicknameResult")
            {
                Debug.Log("ParseCommand " + Data);
                Debug.Log("NicknameResult = " + Datas[1]);
                // Expects NicknameResult=code,name; the result code and name are handed to the
                // nickname UI.
                int.TryParse(Datas[1], out UIProcess_Nickname.WorkResult);
                UIProcess_Nickname.NickName = Datas[2];
            }
        }
    }
    /// <summary>
    /// Only one of Client and Server is used, depending on IsVirtualServer. ConnectThread replaces
    /// Client on each run.
    /// </summary>
    private ClientProcess Client;
    private ServerGameProcess Server;
    public static ServerProcess Instance = null;
}
