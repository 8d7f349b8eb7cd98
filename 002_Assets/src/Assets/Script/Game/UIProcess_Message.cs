/*
 * Provides one shared message box used through the static Show, Message and Question calls, each
 * of which makes the box the caller's sub menu when a parent is given. DoShow rebuilds the button
 * list for either one OK button or yes and cancel, sets the text and warning picture, and resets
 * the result flags. The answer is left in the static IsOK, IsShow and MessageType fields, which
 * callers poll in their own OnUpdate.
 */
using UnityEngine;

public class UIProcess_Message : UIProcess_Base {
    //Message Flag
    public static bool IsShow = false;
    public static bool IsExitGame = false;
    public static bool IsOK = false;
    public static UIMessageType MessageType;
    //--------------------------------------------------------------------
    private bool IsOneButton = true;
    GameObject MessageObject;
    TextMesh MessageText; 
    /// <summary>
    /// Set in Awake; all the static calls act on this instance, so this object must have awoken
    /// first.
    /// </summary>
    static UIProcess_Message Me;
    // Use this for initialization
    void Awake() {
        Me = this;
        //******************************************
        //Get Button    
        //******************************************
        Buttons = new UIButton[2];
        Buttons[0] = new UIButton(0, transform.Find("yes").gameObject, "buttons/yes_n", "buttons/yes_d");
        Buttons[1] = new UIButton(1, transform.Find("cancel").gameObject, "buttons/cancel_n", "buttons/cancel_d");
        ButtonCount = Buttons.Length;
        //******************************************
        BackIndex = 1;
        //******************************************
        MessageObject = transform.Find("message").gameObject;        
        MessageText = transform.Find("text").gameObject.GetComponent<TextMesh>();
        MessageText.text = string.Empty;
        OnStart(UIMenuType.Message);
    }    
    //-----------------------------------------------------------------
    public static void Show(UIMessageType MsgType, UIProcess_Base parent) {
        if (parent != null) {
            parent.SetSubMenu(Me);            
        }
        bool IsOne = true;
        // These four types ask yes or cancel; every other type gets only the OK button.
        if (MsgType == UIMessageType.ExitGame) {
            IsOne = false;
        } else if (MsgType == UIMessageType.ExitGameToRecharge) {
            IsOne = false;
        } else if (MsgType == UIMessageType.UserBreak) {
            IsOne = false;
        } else if (MsgType == UIMessageType.NoItem) {
            IsOne = false;            
        } 
        Me.DoShow(MsgType, IsOne, string.Empty);
    }
    public static void Message(string sMsg, UIProcess_Base parent) {
        if (parent != null) {
            parent.SetSubMenu(Me);
        }        
        Me.DoShow(UIMessageType.Text, true, sMsg);        
    }
    public static void Question(string sMsg, UIProcess_Base parent) {
        if (parent != null) {
            parent.SetSubMenu(Me);            
        }        
        // Question and Message both use MessageType Text, so a caller that must recognise the
        // answer sets MessageType afterwards, as ConformNoItem does.
        Me.DoShow(UIMessageType.Text, false, sMsg); 
    }
    public void DoShow(UIMessageType MsgType, bool IsOne, string sMsg) {
        Debug.Log("UIProcess_Message DoShow " + MsgType + " IsOne=" + IsOne + " Msg=" + sMsg);
        MessageType = MsgType;
        IsOneButton = IsOne;
        MessageText.text = sMsg;
        transform.Find("ok").gameObject.SetActive(IsOneButton);
        transform.Find("yes").gameObject.SetActive(!IsOneButton);
        transform.Find("cancel").gameObject.SetActive(!IsOneButton);
        if (IsOneButton) {
            // Buttons is rebuilt on each show to match the visible objects; the lone ok object
            // reuses the yes textures.
            Buttons = new UIButton[1];
            Buttons[0] = new UIButton(0, transform.Find("ok").gameObject, "buttons/yes_n", "buttons/yes_d");
            ButtonCount = Buttons.Length;
        } else {
            Buttons = new UIButton[2];
            Buttons[0] = new UIButton(0, transform.Find("yes").gameObject, "buttons/yes_n", "buttons/yes_d");
            Buttons[1] = new UIButton(1, transform.Find("cancel").gameObject, "buttons/cancel_n", "buttons/cancel_d");
            ButtonCount = Buttons.Length;
        }
        if (MessageType == UIMessageType.Text) {
            MessageObject.renderer.enabled = false;
        } else {
            // Non-text types show a picture named after the enum value, for example
            // message/warining_ExitGame for ExitGame.
            MessageObject.renderer.material.mainTexture = GetPicture("message/warining_" + MessageType.ToString());
            MessageObject.renderer.enabled = true;
        }
        base.Show();
        // IsOK is cleared after base.Show, so a yes from an earlier box does not carry over.
        IsOK = false;         
        IsShow = true;
        // Records the open time in MenuClickTime, the same field Help compares against for its 0.3
        // s delay.
        MenuClickTime = Time.realtimeSinceStartup;
    }
    public override int OnUpdate(string sCmd) {
        // Menu answers as button 0, which counts as OK.
        if (sCmd == "Menu") {
            return OnButtonClick(0);
        }
        return base.OnUpdate(sCmd);
    }

    //--------------------------------------------------------------------
    protected override int OnButtonClick(int Index) {
        // In one-button mode any index, including the back index, counts as OK, so closing a plain
        // message reports OK.
        if (Index == 0 || IsOneButton) {
            IsOK = true;
            SoundProcess.SoundPlay(SoundType.MenuSound, "voc_menu_ok");                
        } else {
            SoundProcess.SoundPlay(SoundType.MenuSound, "voc_menu_cancel");
        }
        Hide();
        IsShow = false;
        Debug.Log("UIProcess_Message Hide " + MessageType + "  IsOK=" + IsOK);
        return -1;
    } 
}
