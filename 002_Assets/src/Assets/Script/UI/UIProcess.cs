/*
 * Keeps one persistent menu controller alive across scenes and routes controller input to
 * whichever menu is current. Menu objects and their UIProcess_Base handlers sit in 25-slot arrays
 * indexed by (int)UIMenuType, and UIProcess_Base.OnStart fills them. Update's first pass starts
 * two coroutines. One polls commands every frame. The other shows the logo, instantiates every
 * named menu prefab, logs in to the server, and finally sets MenuType to Start, which Update turns
 * into MainMenu. ChangeMenu is the one place that switches screens: it records the previous type
 * so that SetMenuActive(menu, false) can return to it. GoMenu and its helpers walk the ChooseMenus
 * sequence and start the game once the index runs past its end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DyCommonData;

public class UIProcess : MonoBehaviour
{
    public static int ChoosePlayerID = 1;
    /// <summary>
    /// Sequence walked by GoMenu, with ChooseMenuIndex as the position in it.
    /// </summary>
    static UIMenuType[] ChooseMenus = null;
    static int ChooseMenuIndex = 0;
    public static CameraProcess Cam;

    /// <summary>
    /// Menu shown before the last ChangeMenu; hiding a menu returns here, so only one level of
    /// "back" is remembered.
    /// </summary>
    static UIMenuType OldMenuType = UIMenuType.Init;
    public static UIMenuType MenuType = UIMenuType.Init;
    /// <summary>
    /// Sized 25 and indexed by (int)UIMenuType, so every enum value used as an index must be below
    /// 25.
    /// </summary>
    public static GameObject[] Menus = new GameObject[25];
    public static UIProcess_Base[] MenuProcess = new UIProcess_Base[25];
    public static string[] MenuPrefabNames = new string[25];
    public static string FifoCmd = string.Empty;
    /// <summary>
    /// Realtime of the last menu change or hide; CheckFIFO discards input for 0.3 s after it.
    /// </summary>
    public static float ChangeMenuTime = 0f;

    /// <summary>
    /// Keeps the CheckFIFOThred loop running until OnDestroy clears it.
    /// </summary>
    bool IsRunThred;
    public static UIProcess Me = null;
    /// <summary>
    /// Set for the duration of a CheckFIFO call so that the call is not entered again while it is
    /// still running.
    /// </summary>
    bool IsRunCheckFIFO;
    /// <summary>
    /// IsLoadMenuFinish turns true once the prefabs exist, and Update does nothing past the loading
    /// checks until then; IsLoadFinish turns true only after the login wait.
    /// </summary>
    public static bool IsLoadFinish = false;
    public static bool IsLoadMenuFinish = false;

    void Awake()
    {
        // Static code such as StartGame uses this instance to start coroutines.
        Me = this;
        // Menus are parented under this object, so keeping it across scene loads keeps them too.
        DontDestroyOnLoad(gameObject);
        GlobalSetting.Init();
        Time.timeScale = 1;
        // 512 is 1 << 9, so this removes layer 9 from what the game camera draws.
        GameObject.Find("GameCamera").camera.cullingMask &= ~512;
        Cam = GameObject.Find("GameCamera").GetComponent<CameraProcess>();
        // An empty name marks a slot with no prefab; LoadMenuThread skips those slots.
        for (int i = 0; i < MenuPrefabNames.Length; i++)
            MenuPrefabNames[i] = string.Empty;
        MenuPrefabNames[(int)UIMenuType.Message] = "UI_Message";
        MenuPrefabNames[(int)UIMenuType.Gaming] = "UI_Gaming";
        MenuPrefabNames[(int)UIMenuType.MainMenu] = "UI_MainMenu";
        MenuPrefabNames[(int)UIMenuType.Shop] = "UI_Shop";
        MenuPrefabNames[(int)UIMenuType.Ranking] = "UI_Ranking";
        MenuPrefabNames[(int)UIMenuType.Result] = "UI_Result";
        MenuPrefabNames[(int)UIMenuType.Setting] = "UI_Setting";
        MenuPrefabNames[(int)UIMenuType.Help] = "UI_Help";
        MenuPrefabNames[(int)UIMenuType.GameStart] = "UI_GameStart";
        MenuPrefabNames[(int)UIMenuType.Nickname] = "UI_Nickname";
        GameFifo.SendMsg("UnsetAllPlayDev");
        GameFifo.SendDevMsg(1, "SetAsPlayDev");
        GameFifo.SendDevMsg(2, "SetAsPlayDev");
    }

    void Start()
    {
    }

    public static void Init()
    {
        // The lookup is by name, so renaming the clone (Instantiate appends "(Clone)") is what
        // lets a later Init find it instead of creating a duplicate.
        GameObject work = GameObject.Find("UIProcess");
        if (work == null)
        {
            work = (GameObject)Instantiate(Resources.Load("PrefabUI/UIProcess"));
            work.name = "UIProcess";
        }
    }

    public static void ChangeMenu(UIMenuType menu)
    {
        // Clears queued commands so that the press which caused the switch is not delivered to the
        // new menu.
        ClearFifoCmd();
        ChangeMenuTime = Time.realtimeSinceStartup;
        if (menu == UIMenuType.MainMenu)
        {
            ChoosePlayerID = 0;

            DeviceProcess.IsPassCheck = false;
            GameProcess.GameMode = (int)GameModeType.SinglePlayer;
            GameFifo.SendDevMsg(1, "SetAsPlayDev");
            GameFifo.SendDevMsg(2, "SetAsPlayDev");
            // The bonus check only runs once a user name is known.
            if (GameProcess.User.Name != string.Empty)
            {
                ServerProcess.CheckBonus();
            }
        }

        // Must happen before MenuType changes, or SetMenuActive(false) would return to the menu
        // being left.
        OldMenuType = MenuType;
        MenuType = menu;
        // Only the slot matching the new type stays active. A type whose slot is null, such as one
        // used just to hide everything, leaves every loaded menu inactive.
        for (int i = 0; i < Menus.Length; i++)
        {
            if (Menus[i] != null)
            {
                bool IsActive = false;
                if (i == (int)MenuType)
                    IsActive = true;
                // Toggling only on a change avoids re-activating an already visible menu.
                if (Menus[i].activeSelf != IsActive)
                {
                    UITool.SetObjectActive(Menus[i], IsActive);
                }
                if (IsActive == true)
                {
                    // Show runs on every ChangeMenu to the type, even when the menu was already
                    // visible; it relies on MenuProcess[i] being set whenever Menus[i] is.
                    MenuProcess[i].Show();
                }
            }
        }
    }

    public static void Hide()
    {
        ClearFifoCmd();
        ChangeMenuTime = Time.realtimeSinceStartup;
        // Goes back to OldMenuType through SetMenuActive, which does nothing if the current slot
        // is empty or already inactive.
        UIProcess.SetMenuActive(MenuType, false);
    }

    public static void SetMenuActive(UIMenuType menu, bool active)
    {
        if (active == true)
        {
            // Skipping a switch to the current menu keeps OldMenuType from being overwritten with
            // itself.
            if (menu == MenuType)
                return;
            ChangeMenu(menu);
        }
        else
        {
            if (Menus[(int)menu] == null)
                return;
            if (Menus[(int)menu].activeSelf == false)
                return;
            // Example: MainMenu to Shop, then SetMenuActive(Shop, false) calls
            // ChangeMenu(MainMenu), and OldMenuType becomes Shop.
            ChangeMenu(OldMenuType);
        }
    }

    public static void SetAllMenuActive(bool active)
    {
        // OldMenuType is left untouched, and afterwards per-frame input goes to
        // MenuProcess[(int)None].
        MenuType = UIMenuType.None;
        for (int i = 0; i < Menus.Length; i++)
        {
            if (Menus[i] != null)
            {
                UITool.SetObjectActive(Menus[i], active);
            }
        }
    }

    public static void ClearFifoCmd()
    {
        FifoCmd = string.Empty;
        // Also drops the messages already pending for devices 1 and 2, not just the cached
        // command.
        GameFifo.Devices[1].FifoMessage = string.Empty;
        GameFifo.Devices[2].FifoMessage = string.Empty;
    }

    public static void SetTime(int t)
    {
        // Forwards to the current menu; the UIProcess_Base versions of SetTime and SetScore do
        // nothing.
        if (MenuProcess[(int)MenuType] != null)
        {
            MenuProcess[(int)MenuType].SetTime(t);
        }
    }

    public static void SetScore(PlayerData player)
    {
        if (MenuProcess[(int)MenuType] != null)
        {
            MenuProcess[(int)MenuType].SetScore(player);
        }
    }

    void Update()
    {
        // While the message manager is up or after logout, nothing runs, including input polling.
        if (DYMsgManager.IsEnable)
            return;
        if (ServerProcess.IsLogout)
            return;
        // Input is polled before the device check, so the device screen still gets commands while
        // a device process is running.
        CheckFIFO();
        if (DeviceProcess.ProcessType != EnumDeviceProcessType.None)
            return;
        // First frame only: both coroutines start once because MenuType leaves Init immediately.
        if (MenuType == UIMenuType.Init)
        {
            StartCoroutine(CheckFIFOThred());
            StartCoroutine(LoadMenuThread());
            MenuType = UIMenuType.None;
            return;
        }
        // Start is set at the end of LoadMenuThread.
        if (MenuType == UIMenuType.Start)
        {
            ChangeMenu(UIMenuType.MainMenu);
            return;
        }

        if (LoadingProcess.IsEnabled == true)
            return;
        if (IsLoadMenuFinish == false)
            return;
        // The message is opened once with IsExitGame set (the IsShow check stops it reopening
        // every frame), and the game exits once the message reports OK.
        if (ServerProcess.IsConnect == false || ServerProcess.IsLogin == false)
        {
            if (ServerProcess.IsTryErrorOver)
            {
                if (UIProcess_Message.IsExitGame == true && UIProcess_Message.IsOK == true)
                {
                    GlobalSetting.ExitGame();
                }
                else if (UIProcess_Message.IsShow == false)
                {
                    UIProcess_Message.IsExitGame = true;
                    // Each known server error maps to its own message; any other code falls back
                    // to ServerDisconnect.
                    if (ServerProcess.ServerError == ServerErrorCode.NoUserData)
                        UIProcess_Message.Show(UIMessageType.NoUserData, MenuProcess[(int)MenuType]);
                    else if (ServerProcess.ServerError == ServerErrorCode.ServerBusy)
                        UIProcess_Message.Show(UIMessageType.ServerBusy, MenuProcess[(int)MenuType]);
                    else if (ServerProcess.ServerError == ServerErrorCode.ServerDisconnect)
                        UIProcess_Message.Show(UIMessageType.ServerDisconnect, MenuProcess[(int)MenuType]);
                    else if (ServerProcess.ServerError == ServerErrorCode.DuplicateLogin)
                        UIProcess_Message.Show(UIMessageType.DuplicateLogin, MenuProcess[(int)MenuType]);
                    else if (ServerProcess.ServerError == ServerErrorCode.InvalidTicket)
                        UIProcess_Message.Show(UIMessageType.InvalidTicket, MenuProcess[(int)MenuType]);
                    else
                        UIProcess_Message.Show(UIMessageType.ServerDisconnect, MenuProcess[(int)MenuType]);
                }
            }
        }
        // The flag is cleared even when no game is running; only a running game is ended and sent
        // to the main menu with a disconnect message.
        if (ServerProcess.IsReconnect == true)
        {
            ServerProcess.IsReconnect = false;
            if (GameProcess.IsEnabled == true)
            {
                GameProcess.Hide();
                UIProcess.ChangeMenu(UIMenuType.MainMenu);
                UIProcess_Message.Show(UIMessageType.ServerDisconnect, MenuProcess[(int)UIMenuType.MainMenu]);
            }
        }

        // Clearing the flag first makes the nickname prompt open only once.
        if (GameProcess.IsNewUser == true)
        {
            GameProcess.IsNewUser = false;
            UIProcess_Nickname.Show(MenuProcess[(int)MenuType]);
        }
    }

    void CheckFIFO()
    {
        if (IsRunCheckFIFO == true)
            return;

        IsRunCheckFIFO = true;
        // In a single-player game the general message is replaced by device 1's own message.
        FifoCmd = GameFifo.GetMsg();
        if (GameProcess.IsEnabled == true && GameProcess.GameMode == (int)GameModeType.SinglePlayer)
            FifoCmd = GameFifo.Devices[1].FifoMessage;

        // Example: with a menu change at 10.0 s, commands read before 10.3 s are dropped.
        if (Time.realtimeSinceStartup < ChangeMenuTime + 0.3f)
            ClearFifoCmd();

        // The device screen takes priority, and menus get no input while the loading screen is up.
        if (DeviceProcess.IsEnabled == true)
        {
            UIProcess_Device.Me.OnUpdate(FifoCmd);
        }
        else if (LoadingProcess.IsEnabled == false)
        {
            if (MenuProcess[(int)MenuType] != null)
            {
                MenuProcess[(int)MenuType].OnUpdate(FifoCmd);
                if (GameProcess.IsMoveCommand == true)
                {
                    // A menu can set IsMoveCommand during OnUpdate to have another message read
                    // and handled in the same frame; the loop stops when a call leaves the flag
                    // false.
                    while (GameProcess.IsMoveCommand == true)
                    {
                        GameProcess.IsMoveCommand = false;
                        FifoCmd = GameFifo.GetMsg();
                        MenuProcess[(int)MenuType].OnUpdate(FifoCmd);
                    }
                }
            }
        }
        IsRunCheckFIFO = false;
    }

    IEnumerator CheckFIFOThred()
    {
        // Together with Update's own call, CheckFIFO can run twice per frame; yield return 1
        // resumes on the next frame.
        IsRunThred = true;
        while (IsRunThred == true)
        {
            CheckFIFO();
            yield return 1;
        }
    }

    void OnDestroy()
    {
        // Stops the polling loop on its next pass.
        IsRunThred = false;
    }

    //--------------------------------------
    //------Choose Menus --------------------
    //--------------------------------------
    public static void GoMenu(int index)
    {
        // A negative index returns to the main menu and resets the position, an in-range index
        // shows that entry, and anything past the end starts the game. Example: with 3 entries,
        // GoNextMenu at index 2 calls GoMenu(3), which calls StartGame.
        if (index < 0)
        {
            Debug.Log("GoMenu MainMenu");
            ChooseMenuIndex = 0;
            ChangeMenu(UIMenuType.MainMenu);
            return;
        }
        if (index < ChooseMenus.Length)
        {
            ChooseMenuIndex = index;
            ChangeMenu(ChooseMenus[ChooseMenuIndex]);
            return;
        }
        StartGame();
    }

    public static void GoNextMenu()
    {
        GoMenu(ChooseMenuIndex + 1);
    }

    public static IEnumerator GoNextThread(float t)
    {
        // The next index is read after the delay, so a change during the wait shifts the target; a
        // value of t at or below 0 moves on without waiting.
        if (t > 0)
        {
            yield return new WaitForSeconds(t);
        }
        GoMenu(ChooseMenuIndex + 1);
    }

    public static void GoBackMenu()
    {
        GoMenu(ChooseMenuIndex - 1);
    }

    public static void StartGame()
    {
        ClearFifoCmd();
        // Needs Me, since starting a coroutine requires an instance.
        Me.DoStartGame();
    }

    public static void RestartGame(int index)
    {
        // Hides all menus and fades in, but does not show the game itself.
        ChangeMenu(UIMenuType.None);
        Cam.SetCameraStep(enumCameraStep.None);
        Cam.FadeIn(2f);
        GameProcess.NowPlayerIndex = index;
    }

    public void DoStartGame()
    {
        // Hides menus and waits 1 s before showing the game, hiding the loading screen and fading
        // in over 3 s.
        GameProcess.NowPlayerIndex = 1;
        ChangeMenu(UIMenuType.None);
        Cam.SetCameraStep(enumCameraStep.None);
        StartCoroutine(WaitStartGame(1f));
    }

    public IEnumerator WaitStartGame(float t)
    {
        yield return new WaitForSeconds(t);

        GameProcess.Show();
        LoadingProcess.Hide();
        Cam.FadeIn(3f);
    }

    public IEnumerator LoadMenuThread()
    {
        Debug.Log("LoadMenu start");
        // Logo for 2 s, a 1 s fade-out, then the loading screen while the prefabs are created.
        IsLoadFinish = false;
        IsLoadMenuFinish = false;
        Cam.FadeIn(1f);
        LogoProcess.Show();
        yield return new WaitForSeconds(2.0f);

        Cam.FadeOut(1f);
        yield return new WaitForSeconds(1.0f);
        LogoProcess.Hide();
        LoadingProcess.Show();
        Cam.FadeIn(1f);

        DYMsgManager.Show();

        for (int i = 0; i < Menus.Length; i++)
        {
            string sPrefabName = MenuPrefabNames[i];
            // Only slots with a name and no existing object are created, so an already registered
            // menu is not duplicated.
            if (Menus[i] == null && sPrefabName != string.Empty)
            {
                GameObject work = (GameObject)Instantiate(Resources.Load("PrefabUI/" + sPrefabName));
                work.name = sPrefabName;
                work.transform.parent = gameObject.transform;
                // Every prefab except the Device one is switched on and then off, so it passes
                // through an active state before it is hidden; the Device one is only switched
                // off.
                if (i != (int)UIMenuType.Device)
                    UITool.SetObjectActive(work, true);
                UITool.SetObjectActive(work, false);

                // One prefab per frame, and each one advances the loading bar one step.
                LoadingProcess.LoadingStep += 1;
                yield return 1;
            }
        }

        IsLoadMenuFinish = true;

        if (GameFifo.IsAndroid == true)
        {
            // On Android, each "Name:Anim" pair is split at ':' and its frames preloaded: 16 fish
            // pairs, then 6 item pairs, one per frame.
            string DataNames = "ColoredCarp:Swim,FatGoldFish:Swim,Flatfish:Swim,Turtle:Swim,Frog:Swim,Shrimp:Swim,Seahorse:Swim,SeahorseBoss:Swim,ColoredCarp:Struggle,FatGoldFish:Struggle,Flatfish:Struggle,Turtle:Struggle,Frog:Struggle,Shrimp:Struggle,Seahorse:Struggle,SeahorseBoss:Struggle";
            string[] Names = DataNames.Split(new char[] { ',' });
            for (int i = 0; i < Names.Length; i++)
            {
                string[] Datas = Names[i].Split(new char[] { ':' });
                FishProcess.GetAnimPics(Datas[0], Datas[1]);
                LoadingProcess.LoadingStep++;
                yield return 1;
            }

            DataNames = "Item01:Net,Item02:Net,Item03:Net,Item04:Net,Item05:Net,Item05:Effect";
            Names = DataNames.Split(new char[] { ',' });
            for (int i = 0; i < Names.Length; i++)
            {
                string[] Datas = Names[i].Split(new char[] { ':' });
                PlayerProcess.GetAnimPics(Datas[0], Datas[1]);
                LoadingProcess.LoadingStep++;
                yield return 1;
            }
        }

        Debug.Log("LoadMenu Finish");
        float EndTime = Time.realtimeSinceStartup + 1f;
        // Waits at least 1 s; while the device screen is enabled the deadline is pushed to 5 s
        // from now on every frame.
        while (Time.realtimeSinceStartup <= EndTime)
        {
            if (DeviceProcess.IsEnabled == true)
                EndTime = Time.realtimeSinceStartup + 5f;
            yield return 1;
        }

        //--------------------------
        //-------- server ----------
        ServerProcess.Instance.Login();
        // The wait ends on login, on exhausted retries, or after 15 s.
        EndTime = Time.realtimeSinceStartup + 15f;
        while (Time.realtimeSinceStartup <= EndTime)
        {
            if (ServerProcess.IsLogin == true
                || ServerProcess.IsTryErrorOver == true)
            {
                break;
            }
            yield return 1;
        }
        ServerProcess.IsReconnect = false;
        // A timeout is treated as a failed login, so Update's error branch then shows a message.
        if (Time.realtimeSinceStartup >= EndTime)
        {
            ServerProcess.IsTryErrorOver = true;
            ServerProcess.IsBreakThread = true;
        }

        // Gives a failed login an extra 0.5 s while the loading bar is unfinished.
        if ( ServerProcess.IsLogin == false && LoadingProcess.IsFinish == false)
        {
            yield return new WaitForSeconds(0.5f);
        }
        IsLoadFinish = true;

        // Pushes the loading bar forward every frame until LoadingProcess reports it finished.
        while (LoadingProcess.IsFinish == false)
        {
            LoadingProcess.LoadingStep++;
            yield return 1;
        }
        yield return 1;

        // Holds the loading screen while a device process is running.
        while (DeviceProcess.ProcessType != EnumDeviceProcessType.None)
        {
            LoadingProcess.LoadingStep++;
            yield return 1;
        }

        LoadingProcess.Hide();
        // Update turns Start into ChangeMenu(MainMenu) on its next frame.
        ChangeMenu(UIMenuType.Start);
    }
}
