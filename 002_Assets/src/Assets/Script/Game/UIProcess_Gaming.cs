/*
 * Drives the in-game HUD: a four-digit minutes-seconds timer, and a seven-digit score, an item row
 * and a lock marker for each of players 1 and 2. It also has a shop button that opens the shop as
 * a sub menu. Awake finds every child object by name and stores a static Me, so the static helpers
 * can show confirm messages and the shop on this instance. SetTime and SetScore cache the last
 * drawn strings, retexture only digits that changed, and ignore calls while another menu is
 * current. OnUpdate passes input to an open sub menu, resolves the no-item question and asks
 * GameProcess to read commands.
 */
using UnityEngine;

public class UIProcess_Gaming : UIProcess_Base {
    /// <summary>
    /// Public static flag; when false, OnUpdate skips base input handling and keeps the shop button
    /// unselected.
    /// </summary>
    public static bool IsAtShopButton;
    //--------------------------------------------------------------------
    PlayerUI[] PlayerObjects = new PlayerUI[3];
    GameObject[] TimeObjects = new GameObject[4];

    /// <summary>
    /// The x seed never matches a digit, so the first SetTime call draws all four positions.
    /// </summary>
    string OldTime = "xxxxxx";
    static UIProcess_Gaming Me = null;
    void Awake() {
        Me = this;
        FifoScene = 2;
        //******************************************
        //Get Button    
        //******************************************
        Buttons = new UIButton[2];
        Buttons[0] = new UIButton(0, transform.Find("market").gameObject, "buttons/market_01", "buttons/market_02");        
        ButtonCount = Buttons.Length;
        //******************************************
        BackIndex = 1;
        //***************************************
        //Get Timer
        //***************************************
        for (int i = 0; i < 4; i++) {            
            TimeObjects[i] = transform.Find("time_00" + i).gameObject;
        }
        for (int i = 1; i < 3; i++) {
            PlayerObjects[i] = new PlayerUI();
            PlayerObjects[i].LockObject = transform.Find("player" + i + "/luck").gameObject;
            //***************************************
            for (int j = 0; j < PlayerObjects[i].ScoreObjects.Length; j++) {
                PlayerObjects[i].ScoreObjects[j] = transform.Find("player" + i + "/score_" + j.ToString("00")).gameObject;
            }
            // Item slots start at 1 to match the item IDs SetScore looks up; each slot gets its
            // picture item/pic_01 to item/pic_05 once, here.
            for (int j = 1; j < PlayerObjects[i].ItemObjects.Length; j++) {
                PlayerObjects[i].ItemObjects[j] = new PlayerItemUI();
                PlayerObjects[i].ItemObjects[j].ItemObject = transform.Find("player" + i + "/item_" + j.ToString("00")).gameObject;
                PlayerObjects[i].ItemObjects[j].ItemObject.renderer.material.mainTexture = GetPicture("item/pic_" + j.ToString("00"));
                for (int k = 0; k < PlayerObjects[i].ItemObjects[j].CountObjects.Length; k++) {
                    PlayerObjects[i].ItemObjects[j].CountObjects[k] = transform.Find("player" + i + "/item_" + j.ToString("00") + "/itemcount_" + k).gameObject;
                }
            }
        }
        OnStart(UIMenuType.Gaming);
    }
    //=============================================================================
    public static void Conform(UIMessageType MsgType) {
        Debug.Log("UIProcess_Gaming Conform " + MsgType);
        // Message.Show registers the message box as this screen's sub menu, so the IsSubMenuShow
        // branch in OnUpdate sees it.
        UIProcess_Message.Show(MsgType, Me);        
    }
    public static void ConformNoItem() {
        Debug.Log("UIProcess_Gaming ConformNoItem ");
        UIProcess_Message.Question(LanguageProcess.GetText(LangMessage.ConformNoItem), Me);
        // Set after Question, because Question sets MessageType to Text; this lets OnUpdate
        // recognise the answer to this particular question.
        UIProcess_Message.MessageType = UIMessageType.NoItem;
    }
    class PlayerUI {
        public GameObject LockObject;
        public GameObject[] ScoreObjects = new GameObject[7];
        public string OldScore = "xxxxxxx";
        public PlayerItemUI[] ItemObjects = new PlayerItemUI[6];
        public int NowItemID = -1;        
    }    
    class PlayerItemUI {         
        public GameObject ItemObject;
        public GameObject[] CountObjects = new GameObject[2];
        public string OldCount = "xx";
        public string OldItem = "x";

    }
    public override void Show() {
        base.Show();
        Buttons[0].SetSelected(false);
    }
    public override void SetTime(int t) {
        if (UIProcess.MenuType != MenuType) return;
        if (t < 0) t = 0;
        // Example: t = 125 gives TimeM 2 and TimeS 5, drawn as the string 0205.
        int TimeM = t / 60;
        int TimeS = t - TimeM * 60;
        string TimeString = TimeM.ToString("00") + TimeS.ToString("00");
        // Unchanged text returns early, so the countdown sound plays once per new second at 5
        // seconds or below, not every frame.
        if (OldTime == TimeString) return;
        if (t <= 5) SoundProcess.SoundPlay(SoundType.TimeSound, "voc_second");
        //*************************************************
        for (int i = 0; i < 4; i++) {
            if (OldTime.Substring(i,1) != TimeString.Substring(i,1)) {
                SetNumberTexture(TimeObjects[i], "time_0", TimeString.Substring(i,1));                
            }
        }       
        OldTime = TimeString;
    }
    public override void SetScore(PlayerData player) {
        if (UIProcess.MenuType != MenuType) return;
        // Fixed seven digits: score 4213 becomes 0004213, one character per ScoreObjects entry,
        // compared against OldScore position by position.
        string sScore = player.NowScore.ToString("0000000");
        PlayerUI ui = PlayerObjects[player.ID];
        if (ui.OldScore != sScore) {
            for (int j = 0; j < ui.ScoreObjects.Length; j++) {
                string str = ui.OldScore.Substring(j,1);
                string s = sScore.Substring(j,1);
                if (str != s) {
                    SetNumberTexture(ui.ScoreObjects[j], "score_", s);
                }                
            }
            ui.OldScore = sScore;
        }
        //*************************************************
        //Show Item Icon
        //*************************************************
        if (ui.NowItemID != player.NowItemID) {
            ui.NowItemID = player.NowItemID;
            // Item IDs below 1 mean no item is selected, so the lock marker is hidden; otherwise
            // it keeps its y and z and moves to that item icon's x.
            if (ui.NowItemID < 1) {
                ui.LockObject.SetActive(false);
            } else {
                ui.LockObject.SetActive(true);
                Vector3 v = ui.LockObject.transform.position;
                v.x = ui.ItemObjects[ui.NowItemID].ItemObject.transform.position.x;
                ui.LockObject.transform.position = v;
            }
        }
        // Slot 0 is skipped; icons 1 to 5 are shown or hidden by whether GetItem returns an item
        // for that ID.
        for (int i = 1; i < ui.ItemObjects.Length; i++) {
            PlayerItem pitem = player.GetItem(i);
            PlayerItemUI itemUI = ui.ItemObjects[i];
            if (pitem == null) {
                if (itemUI.ItemObject.activeSelf) {
                    UITool.SetObjectActive(itemUI.ItemObject, false);
                }
            } else {
                if (!itemUI.ItemObject.activeSelf) {
                    UITool.SetObjectActive(itemUI.ItemObject, true);
                }
                // Counts become two characters: 3 gives x3, where the x position is hidden; 12
                // stays 12; anything from 100 up shows 99.
                string sCount = pitem.Count.ToString();
                if (sCount.Length == 1) {
                    sCount = "x" + sCount;
                } else if (sCount.Length > 2) {
                    sCount = "99";
                }
                for (int j = 0; j < itemUI.CountObjects.Length; j++) {
                    string str = itemUI.OldCount.Substring(j, 1);
                    string s = sCount.Substring(j, 1);
                    bool isShown = (s != "x");
                    if (itemUI.CountObjects[j].activeSelf != isShown) {
                        itemUI.CountObjects[j].SetActive(isShown);
                    }
                    if (str != s) {
                        SetNumberTexture(itemUI.CountObjects[j], "score_", s);                        
                    }
                }
            }
        }
    }
    //--------------------------------------------------------------------
	// Update is called once per frame
	public override int OnUpdate(string sCmd) {
        // An open sub menu, such as the shop or a message, takes all input and the HUD logic below
        // does not run.
        if (IsSubMenuShow) {
            return SubMenu.OnUpdate(sCmd);
        }
        if (GameFifo.Devices[1].FifoNowScene != FifoScene) {
            GlobalSetting.SetFifoScene(FifoScene);
        }
        // Handles the answer to ConformNoItem: OK turns the type into UserBreak, and any other
        // answer clears it and opens the shop.
        if (UIProcess_Message.MessageType == UIMessageType.NoItem) {
            if (UIProcess_Message.IsOK) {
                UIProcess_Message.MessageType = UIMessageType.UserBreak;
            } else {
                UIProcess_Message.MessageType = UIMessageType.None;
                UIProcess_Gaming.ShowShopMenu();        
            }
        }
        if (UIProcess_Gaming.IsAtShopButton) {
            base.OnUpdate(sCmd);
        } else {
            // With shop input off, the highlight of the button at ButtonIndex is cleared every
            // frame.
            Buttons[ButtonIndex].SetSelected(false);
        }
        // Game commands are read on every frame without a sub menu, whether or not the shop button
        // has focus.
        if (GameProcess.Instance() != null) {
            GameProcess.Instance().DetectCommand();
        }
        return (-1);
    }
    //--------------------------------------------------------------------
    public static void ShowShopMenu() {
        // Uses the shared Shop instance from UIProcess.MenuProcess; Me must already be set by
        // Awake before any of these static calls.
        Me.SetSubMenu(UIProcess.MenuProcess[(int)UIMenuType.Shop]);
        Me.SubMenu.Show();        
    }
    public static bool IsShowShopMenu() {
        return Me.IsSubMenuShow;
    }
}
