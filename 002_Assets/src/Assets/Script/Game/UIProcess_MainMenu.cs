/*
 * Runs the main menu: start, market, setting and rank buttons, plus exit on back and a rules
 * shortcut, a nickname label and a wave animation. Awake attaches a ChooseMode component to the
 * Popout child. Start opens that component as a sub menu, and once it reports IsOK, OnUpdate opens
 * the game-start screen. Start, market and rank first require a nickname and open the nickname
 * screen when the user has none. Exit asks for confirmation through the message box, and OnUpdate
 * quits once the answer is OK.
 */
using UnityEngine;
using System.Collections;

public class UIProcess_MainMenu : UIProcess_Base {
    TextMesh NameText;

    UIProcess_ChooseMode menuChooseMode;
    // Use this for initialization
    void Awake() {
        //******************************************
        //Get Button    
        //******************************************
        Buttons = new UIButton[5];
        Buttons[0] = new UIButton(0, transform.Find("button/start").gameObject, "buttons/start1", "buttons/start2");
        Buttons[1] = new UIButton(1, transform.Find("button/market").gameObject, "buttons/market1", "buttons/market2");
        Buttons[2] = new UIButton(2, transform.Find("button/setting").gameObject, "buttons/setting1", "buttons/setting2");
        Buttons[3] = new UIButton(3, transform.Find("button/rank").gameObject, "buttons/ranking1", "buttons/ranking2");
        ButtonCount = Buttons.Length;
        //******************************************
        GameObject obj = transform.Find("Popout").gameObject;
        Vector3 v = obj.transform.position;
        // Places Popout at z = 2; the ChooseMode component is then added to this same object.
        v.z = 2.0f;
        obj.transform.position = v;
        NameText = transform.Find("nicknamebox/name").gameObject.GetComponent<TextMesh>();
        NameText.text = string.Empty;
        menuChooseMode = obj.AddComponent<UIProcess_ChooseMode>();        
        // These values are the indexes OnButtonClick handles as exit (4) and rules (9).
        BackIndex = 4;  //exit
        HelpIndex = 9;  //rules
        OnStart(UIMenuType.MainMenu);        
    }
    public override void Show() {
        base.Show();
        //*********************************
        SoundProcess.MusicPlay("music_Menu");
        // Restarts the wave animation each time the menu is shown.
        StartCoroutine(LoadingThred());
    }
    void OnGUI() {
        GUI.Label(new Rect(Screen.width - 40, 2.0f, 40.0f, 20.0f), GameFifo.Version);        
    }
    // Update is called once per frame
    public override int OnUpdate(string sCmd) {
        // The label follows GameProcess.User.Name every frame, so a nickname set elsewhere appears
        // without an explicit refresh.
        if (NameText.text != GameProcess.User.Name) {
            NameText.text = GameProcess.User.Name;
        }
        // Both static fields are checked because IsOK can come from another message type; IsOK is
        // then cleared so the exit call runs once.
        if (UIProcess_Message.IsOK && UIProcess_Message.MessageType == UIMessageType.ExitGame) {
            GlobalSetting.ExitGame();
            UIProcess_Message.IsOK = false;
        }
        // Consumes the ChooseMode result and shows the game-start screen as the new sub menu;
        // returning early skips base input for this frame.
        if (UIProcess_ChooseMode.IsOK) {
            UIProcess_ChooseMode.IsOK = false;
            SetSubMenu(UIProcess.MenuProcess[(int)UIMenuType.GameStart]);
            SubMenu.Show();
            return -1;
        }
        base.OnUpdate(sCmd);
               
        return -1;
    }

    
    //--------------------------------------------------------------------
    protected override int OnButtonClick(int Index) {        
        Debug.Log("OnButtonClick " + Index);
        if (Index == 0 || Index == 1 || Index == 3) {   //Start, Market, Rank
            // Without a nickname, start, market and rank all open the nickname screen instead;
            // setting, exit and rules skip this check.
            if (GameProcess.User.Name == string.Empty) {
                SoundProcess.SoundPlay(SoundType.MenuSound, "voc_menu_ok");
                SetSubMenu(UIProcess.MenuProcess[(int)UIMenuType.Nickname]);
                UIProcess_Nickname.Show(this);
                return -1;
            }
        }
        if (Index == 0) {
            SoundProcess.SoundPlay(SoundType.MenuSound, "voc_menu_ok");
            SetSubMenu(menuChooseMode);            
            SubMenu.Show();
        } else if (Index == 1) {
            SoundProcess.SoundPlay(SoundType.MenuSound, "voc_menu_ok");
            SetSubMenu(UIProcess.MenuProcess[(int)UIMenuType.Shop]);            
            SubMenu.Show();
        } else if (Index == 2) {
            SoundProcess.SoundPlay(SoundType.MenuSound, "voc_menu_ok");
            SetSubMenu(UIProcess.MenuProcess[(int)UIMenuType.Setting]);
            SubMenu.Show();
        } else if (Index == 3) {   //ranking
            SoundProcess.SoundPlay(SoundType.MenuSound, "voc_menu_ok");
            SetSubMenu(UIProcess.MenuProcess[(int)UIMenuType.Ranking]);
            SubMenu.Show();
        } else if (Index == 4) {    //Exit
            SoundProcess.SoundPlay(SoundType.MenuSound, "voc_menu_cancel");
            // The answer is read back in OnUpdate through UIProcess_Message.IsOK and MessageType.
            UIProcess_Message.Show(UIMessageType.ExitGame, this);            
        } else if (Index == 9) {    //Rules
            SoundProcess.SoundPlay(SoundType.MenuSound, "voc_rules");
            SetSubMenu(UIProcess.MenuProcess[(int)UIMenuType.Help]);
            SubMenu.Show();
        }
        return -1;
    } 
    /// <summary>
    /// Resets the texture offset and plays wave_move, waits until it stops plus one more frame,
    /// then switches to the wave_moveUV animation.
    /// </summary>
    public System.Collections.IEnumerator LoadingThred() {
        GameObject obj = transform.Find("wave").gameObject;
        obj.animation.Stop();
        obj.renderer.material.mainTextureOffset = new Vector2(0.0f, 0.0f);
        obj.animation.Play("wave_move");
        while (obj.animation.isPlaying)  {
            yield return 1;
        }
        yield return 1;
        obj.animation.Play("wave_moveUV");
    }
}
