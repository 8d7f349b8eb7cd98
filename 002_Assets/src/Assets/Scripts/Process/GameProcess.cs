/*
 * Runs a fishing-game session as one scene object whose static fields are shared with the UI,
 * device and server code. Incoming data strings are applied through AddPlayer, AddFish,
 * UpdateFish, RemoveFish, CatchFish, SetServerTime and SetGameStep(string). Update advances a
 * millisecond clock that blends local elapsed time with server sync, moves active and caught fish,
 * refreshes scores and steps through the GameStep states. Fish objects are pooled: a FishProcess
 * whose state is None is hidden and reused by AddFish, and a caught fish moves from Fishs to
 * CatchFishs until its score path ends. Start must run before any data arrives, because it sets Me
 * and finds the Poll parent.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DyCommonData;


public class GameProcess : MonoBehaviour
{
    public static bool UseKeyboard = true;

    /// <summary>
    /// Score targets in path coordinates; a caught fish flies to the 1P rectangle unless player 2
    /// caught it.
    /// </summary>
    public static Rect GameScoreRect1P = new Rect(1200, 320, 20, 5);
    public static Rect GameScoreRect2P = new Rect(1950, 320, 20, 5);
    public static PathPostion ShopButtonPos = new PathPostion(655, 1365);
    public static int ShopButtonSize = 80;

    public static bool IsEnabled = false;
    public static int GameMode = (int)GameModeType.SinglePlayer;
    public static int NowPlayerIndex = 1;
    public static GameStep NowGameStep = GameStep.None;

    // 玩家过程列表
    public static PlayerProcess[] Players = new PlayerProcess[3];
    // 玩家数据列表
    public static PlayerData[] PlayerDatas = new PlayerData[3];

    // 鱼对象缓存池
    ArrayList FishCaches = new ArrayList();
    // 被捕捉的鱼列表
    ArrayList CatchFishs = new ArrayList();
    // 游戏鱼数据
    Hashtable Fishs = new Hashtable();

    // 用户数据
    public static UserData User = new UserData();
    // 商品列表
    public static ArrayList ShopItemList = new ArrayList();
    // 用户的等级列数量列表
    public static int[] LevelCounts = new int[6];
    // 排行榜的排名情况列表
    public static ArrayList RankingList = new ArrayList();
    // 刷新排行榜信息
    public static bool IsRankRefresh = false;
    // 刷新用户信息
    public static bool IsUserRefresh = false;
    // 用户的移动命令控制
    public static bool IsMoveCommand = false;
    // 新用户
    public static bool IsNewUser = false;


    // 总游戏时间
    public static int MaxGameTime = 600000;  // 共10分钟
    // 游戏时间
    public static int SystemTime = 0;
    // 服务器时间
    int SystemServerTime = 0;
    // 启动游戏的开始时间，用来做游戏时间局部校验
    System.DateTime SystemStartTime;
    /// <summary>
    /// Reset on every clock update in Update so the local estimate adds only the time since the
    /// last frame. SystemStartTime marks the last server sync instead.
    /// </summary>
    System.DateTime ClientStartTime;
    /// <summary>
    /// Set in Start and cleared in Hide; both Instance and Show depend on it.
    /// </summary>
    private static GameProcess Me = null;

    public static GameProcess Instance()
    {
        return Me;
    }

    public void Start()
    {
        Debug.Log("GameProcess.Start");
        UIProcess.ChangeMenu(UIMenuType.Gaming);

        IsEnabled = true;
        UseKeyboard = !GameFifo.IsCheckDevice;

        GlobalSetting.Init();       // 判断摄像机宽高比，得到全局窗口的相对坐标比例  

        Me = this;
        // Parent for the fish objects that AddFish creates, so it must be found before any fish
        // arrive.
        Poll = this.transform.Find("Poll");

        SystemStartTime = System.DateTime.Now;
        // 游戏时间
        ClientStartTime = System.DateTime.Now;
        // 游戏中的服务器时间
        ServerProcess.IsServerReady = false;
    
        // 玩家对象
        Players[0] = null;
        Players[1] = null;

        // 玩家数据1
        if (PlayerDatas[1] == null)
        {
            PlayerDatas[1] = new PlayerData();
            PlayerDatas[1].ID = 1;
        }
        // 玩家数据2
        if (GameMode == (int)GameModeType.SinglePlayer || PlayerDatas[2] == null)
        {
            PlayerDatas[2] = new PlayerData();
            PlayerDatas[2].ID = 2;
        }
        UIProcess.SetScore(PlayerDatas[1]);
        UIProcess.SetScore(PlayerDatas[2]);
    }

    public static void Show()
    {
        GameObject o = GameObject.Find("GameProcess");
        if (o)
        {
            // An existing GameProcess object is restarted in place through Me. A newly
            // instantiated one runs Start itself through Unity.
            Me.Start();
            return;
        }
        o = (GameObject)Instantiate(Resources.Load("PrefabUI/GameProcess"));
        o.name = "GameProcess";
    }

    public static void Hide()
    {
        IsEnabled = false;
        Time.timeScale = 1f;
        UIProcess.ChangeMenu(UIMenuType.None);
        if (Me != null)
        {
            Me.SetGameStep(GameStep.None);
            Destroy(Me.gameObject);
            Me = null;
        }
    }



    // 用户的动作控制
    public void DetectCommand()
    {
        IsMoveCommand = false;
        if (NowGameStep != GameStep.Gaming)
        {
            return;
        }
        // Player 1's device is read when GameMode is at least SinglePlayer, and player 2's only in
        // DualPlayer. Back or Menu opens the break confirmation, and the same command is still
        // passed to the player.
        if (GameMode >= (int)GameModeType.SinglePlayer)
        {
            string Cmd = GameFifo.Devices[1].FifoMessage;
            if (Cmd == "Back" || Cmd == "Menu")
            {
                UIProcess_Gaming.Conform(UIMessageType.UserBreak);
            }
            if (Players[1] != null)
            {
                Players[1].Run(Cmd);
            }
        }
        if (GameMode == (int)GameModeType.DualPlayer)
        {
            string Cmd = GameFifo.Devices[2].FifoMessage;
            if (Cmd == "Back" || Cmd == "Menu")
            {
                UIProcess_Gaming.Conform(UIMessageType.UserBreak);
            }
            if (Players[2] != null)
            {
                Players[2].Run(Cmd);
            }
        }
        CheckNoItem();
    }


    // 更新显示
    void Update()
    {
        if (!IsEnabled)
        {
            return;
        }

        // Each confirmed dialog moves the step on once, and IsOK is then cleared so the same
        // confirmation isn't acted on again.
        if (UIProcess_Message.IsOK)
        {
            if (UIProcess_Message.MessageType == UIMessageType.UserBreak)
            {
                SetGameStep(GameStep.Break);
                UIProcess_Message.IsOK = false;
            }
            else if (UIProcess_Message.MessageType == UIMessageType.GameOverTimeout)
            {
                SetGameStep(GameStep.End);
                UIProcess_Message.IsOK = false;
            }
            else if (UIProcess_Message.MessageType == UIMessageType.GameOverUserBreak)
            {
                SetGameStep(GameStep.End);
                UIProcess_Message.IsOK = false;
            }
        }

        if (NowGameStep == GameStep.Gaming || NowGameStep == GameStep.ClientConform)
        {
            // 服务器时间校正
            TimeSpan SpanStart = new TimeSpan(SystemStartTime.Ticks);
            TimeSpan SpanNow = SpanStart.Subtract(new TimeSpan(DateTime.Now.Ticks)).Duration();
            int Time1 = SystemServerTime + (int)SpanNow.TotalMilliseconds;      // 当前时间 - 启动时间，再加上时间校正

            // 根据客户端的时间偏移计算系统时间
            SpanStart = new TimeSpan(ClientStartTime.Ticks);
            SpanNow = SpanStart.Subtract(new TimeSpan(DateTime.Now.Ticks)).Duration();
            int Time2 = SystemTime + (int)SpanNow.TotalMilliseconds;

            ClientStartTime = System.DateTime.Now;

            // 计算系统时间 = （ 9/10本地时间校正 + 1/10服务器时间校正 ）
            SystemTime = (Time1 * 1 + Time2 * 9) / 10;

            if (NowGameStep == GameStep.Gaming)
            {
                // Remaining whole seconds; a SystemTime of 540000 shows 60.
                UIProcess.SetTime((MaxGameTime - SystemTime) / 1000);
            }


            // 更新鱼的位置
            foreach (FishProcess f in Fishs.Values)
            {
                f.Move(SystemTime);
            }

            if (GameMode >= (int)GameModeType.SinglePlayer)
            {
                UIProcess.SetScore(PlayerDatas[1]);
                Players[1].ShowItem();
                UIProcess_Gaming.IsAtShopButton = Players[1].IsAtShopButton;
            }
            if (GameMode >= (int)GameModeType.DualPlayer)
            {
                UIProcess.SetScore(PlayerDatas[2]);
                Players[2].ShowItem();
                // In dual mode the shop flag is true if either player is at the button, which
                // overwrites the value just set for player 1.
                UIProcess_Gaming.IsAtShopButton = Players[1].IsAtShopButton || Players[2].IsAtShopButton;
            }

            // 被捕捉的鱼的更新
            for (int i = 0; i < CatchFishs.Count; i ++)
            {
                FishProcess f = (FishProcess)CatchFishs[i];
                f.Move(SystemTime);

                if (f.State == FishState.None)
                {
                    SoundProcess.SoundPlay(SoundType.ScoreSound, "GetScore");
                    PlayerDatas[f.CatchPlayerID].NowScore += f.Fish.Score;
                    UITool.SetObjectActive(f.gameObject, false);
                    CatchFishs.Remove(f);
                    break;
                }
            }

            // Once no fish are in flight, the displayed score snaps to the stored Score so the
            // display ends on that value.
            if (CatchFishs.Count == 0)
            {
                if (PlayerDatas[1] != null)
                {
                    PlayerDatas[1].NowScore = PlayerDatas[1].Score;
                }
                if (PlayerDatas[2] != null)
                {
                    PlayerDatas[2].NowScore = PlayerDatas[2].Score;
                }
            }
        }
        else if (NowGameStep == GameStep.Break)
        {
            UIProcess_Gaming.Conform(UIMessageType.GameOverUserBreak);
            // Break and Timeout each act once and then move to ClientConform, where the clock and
            // fish keep running. End moves to ClientResult, which Update doesn't handle.
            NowGameStep = GameStep.ClientConform;
        }
        else if (NowGameStep == GameStep.Timeout)
        {
            SoundProcess.SoundPlay(SoundType.Sound1, "voc_time_out");
            UIProcess_Gaming.Conform(UIMessageType.GameOverTimeout);
            NowGameStep = GameStep.ClientConform;
        }
        else if (NowGameStep == GameStep.End)
        {
            UIProcess.ChangeMenu(UIMenuType.Result);
            NowGameStep = GameStep.ClientResult;
        }
    }

    int NoItemTime = 0;
    int NoItemStep = 0;
    // 检查用户的道具余量
    public void CheckNoItem()
    {
        bool IsNoItem = true;
        // Slot 0 is skipped. A player counts as having items if the current item still has HP and
        // isn't PassiveBinding, or if any other item's Count is above 0, and one such player is
        // enough.
        for (int i = 1; i < PlayerDatas.Length; i ++)
        {
            PlayerData p = PlayerDatas[i];
            if (p == null)
            {
                continue;
            }
            if (p.Items == null)
            {
                continue;
            }
            if (p.NowItemHP > 0 && p.NowItemID != (int)ItemType.PassiveBinding)
            {
                IsNoItem = false;
                break;
            }
            for (int ic = 0; ic < p.Items.Length; ic ++)
            {
                if (p.Items[ic].ItemID == (int)ItemType.PassiveBinding)
                {
                    continue;
                }
                if (p.Items[ic].Count > 0)
                {
                    IsNoItem = false;
                    break;
                }
            }
        }
        if (!IsNoItem)
        {
            NoItemTime = 0;
            NoItemStep = 0;
            return;
        }
        // Waits for 5000 ms of continuous no-items before asking: SystemTime 12000 sets a deadline
        // of 17000, and finding any item in between resets it. After the prompt fires the timer
        // starts over, so it can come again 5 s later while nothing is left.
        if (NoItemTime == 0)
        {
            NoItemTime = SystemTime + 5000;
        }
        if (NoItemTime > SystemTime)
        {
            return;
        }
        NoItemTime = 0;
        UIProcess_Gaming.ConformNoItem();
    }

    public void SetGameStep(GameStep step)
    {
        NowGameStep = step;
        // This overload also reports the step to ServerProcess; SetGameStep(string) sets the step
        // without reporting it.
        ServerProcess.SetGameStep(step);
        Debug.Log("SetGameStep =>>> " + NowGameStep);
    }

    public void SetServerTime(string Data)
    {
        int SvrTime = 0;
        // Unparsable data leaves SvrTime at 0, and that 0 is still blended in.
        int.TryParse(Data, out SvrTime);
        TimeSpan SpanStart = new TimeSpan(SystemStartTime.Ticks);
        TimeSpan SpanNow = SpanStart.Subtract(new TimeSpan(DateTime.Now.Ticks)).Duration();
        int TimeCal = SystemServerTime + (int)SpanNow.TotalMilliseconds;      // 当前时间 - 启动时间，再加上时间校正

        // Blends 9:1 toward the predicted server time, so a prediction of 20000 and a received
        // 20500 give 20050. SystemStartTime is then reset so later predictions count from this
        // sync.
        SystemServerTime = (TimeCal * 9 + SvrTime * 1) / 10;
        SystemStartTime = System.DateTime.Now;
    }

    public void SetGameStep(string Data)
    {
        int Step = 0;
        int.TryParse(Data, out Step);
        NowGameStep = (GameStep)Step;
        Debug.Log("SetGameStep = " + NowGameStep);

        // A Start step resets both clocks to zero so game time counts from this moment.
        if (NowGameStep == GameStep.Start)
        {
            SystemTime = 0;
            SystemServerTime = 0;
            SystemStartTime = System.DateTime.Now;
            ClientStartTime = System.DateTime.Now;
        }
    }

    // 设置用户
    public static void SetUser(string Data)
    {
        User = new UserData(Data);
        IsUserRefresh = true;
        // An empty name marks a new user; this method only sets the flag and never clears it.
        if (User.Name == string.Empty)
        {
            IsNewUser = true;
        }
        Debug.Log("SetUser = " + User.GetStructData());
    }

    // 添加玩家，并初始化
    public void AddPlayer(string Data)
    {
        Debug.Log("AddPlayer = " + Data);
        PlayerData p = new PlayerData();
        p.SetData(Data);
        // p.ID indexes the three-slot arrays directly. An existing PlayerProcess is kept and only
        // reinitialised with the new data.
        if (Players[p.ID] == null)
        {
            string Path = "Prefab/Item";
            GameObject o = (GameObject)Instantiate(Resources.Load(Path));
            o.name = "Player" + p.ID;
            o.transform.parent = this.transform;

            Players[p.ID] = o.AddComponent<PlayerProcess>();
        }
        PlayerDatas[p.ID] = p;
        Players[p.ID].Init(PlayerDatas[p.ID]);
    }
    
    // 刷新状态信息
    public void UpdatePlayer(string Data)
    {
        int PlayerID = PlayerData.GetPlayerID(Data);
        // Player IDs of 0 or below are ignored.
        if (PlayerID <= 0)
        {
            return;
        }
        PlayerDatas[PlayerID].SetStatusData(Data);
        Players[PlayerID].Refresh();
    }

    // 显示鱼
    public void AddFish(string Data)
    {
        FishData f = new FishData(Data);
        if (Fishs.Contains(f.ID))
        {
            return;
        }
        // 初始数据可能会收到一样的数据，导致删除

        FishProcess Ret = null;
        // Reuses the first pooled fish whose state is None, moving it to the world position of (0,
        // 0) and reactivating it. Otherwise a new fish is created under Poll and added to the
        // pool, and either one is registered in Fishs by ID.
        for (int i = 0; i < FishCaches.Count; i++)
        {
            FishProcess rf = (FishProcess)FishCaches[i];
            if (rf.State == FishState.None)
            {
                rf.transform.position = UITool.GetWorldPostion(new Vector2(0f, 0f));
                UITool.SetObjectActive(rf.gameObject, true);
                Ret = rf;
                break;
            }
        }
        if (Ret == null)
        {
            string Path = "Prefab/Fish";
            GameObject o = (GameObject)Instantiate(Resources.Load(Path));
            Ret = o.AddComponent<FishProcess>();
            o.transform.parent = Poll;

            FishCaches.Add(Ret);
        }
        Ret.Init(f, SystemTime);
        Ret.gameObject.name = f.ID;

        Fishs.Add(f.ID, Ret);
    }

    // 刷新鱼
    public void UpdateFish(string Data)
    {
        // Only the data is replaced; the object isn't re-initialised, so a new path takes effect
        // on the next Move. Unknown IDs are ignored.
        FishData f = new FishData(Data);
        if (Fishs.Contains(f.ID))
        {
            FishProcess target = (FishProcess)Fishs[f.ID];
            target.Fish = f;
        }
    }

    public void RemoveFish(string FID)
    {
        // FID is a comma-separated list. Each known fish leaves Fishs, and setting its state to
        // None both stops its movement and frees it for reuse by AddFish.
        string[] FList = FID.Split(",".ToCharArray());
        for (int i = 0; i < FList.Length; i ++)
        {
            FID = FList[i];
            if (Fishs.Contains(FID))
            {
                FishProcess obj = (FishProcess)Fishs[FID];
                Fishs.Remove(FID);
                obj.gameObject.name = "xxxxx" + obj.gameObject.name;
                obj.State = FishState.None;
                UITool.SetObjectActive(obj.gameObject, false);
            }
        }
    }

    public void CatchFish(string PlayerID, string FID)
    {
        string[] FList = FID.Split(",".ToCharArray());
        int p = 0;
        // A missing or zero player ID stops the call. Otherwise the catcher's device vibrates once
        // per call, even if none of the listed fish is known.
        int.TryParse(PlayerID,out p);
        if (p == 0)
        {
            return;
        }
        GameFifo.SendDevMsg(p,"Vibration");
        for (int i = 0; i < FList.Length; i++)
        {
            FID = FList[i];
            if (Fishs.Contains(FID))
            {
                // Catch gives the fish its struggle path, and moving it from Fishs to CatchFishs
                // hands its updates to the catch loop in Update.
                FishProcess obj = (FishProcess)Fishs[FID];
                obj.Catch(p, SystemTime);
                Fishs.Remove(FID);
                CatchFishs.Add(obj);
                obj.gameObject.name = "ccccc" + obj.gameObject.name;
            }
        }
    }

    public static void SetLevelCountList(string Data)
    {
        IsRankRefresh = true;
        Debug.Log("SetLevelCountList " + Data);
        LevelCounts = RankingDataSet.GetLevelCountList(Data);
        // A result with fewer than 4 counts is replaced by six zeros.
        if (LevelCounts.Length < 4)
        {
            LevelCounts = new int[6];
        }
    }

    public static void SetRankingList(string Data)
    {
        IsRankRefresh = true;
        RankingList = RankingDataSet.GetRankingList(Data);
    }

    public static void SetShopItemList(string Data)
    {
        ShopItemList = ItemDataSet.GetShopItemList(Data);
    }
    /// <summary>
    /// Parent transform for the pooled fish, found in Start.
    /// </summary>
    Transform Poll;
}
