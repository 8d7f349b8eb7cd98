/*
 * Runs nickname entry as a sub menu driven by a small step machine. DoShow sends PopTextInput
 * through GameFifo.SendMsg. OnUpdate copies GameFifo.InputText into the shown name and, on Enter,
 * starts a server check coroutine. The static WorkResult is then turned into a confirm question,
 * an info message or closing the screen. The Conform and Info steps wait for the message box to
 * close, and a confirmed name goes to ServerProcess.SetNickname.
 */
using UnityEngine;

public class UIProcess_Nickname : UIProcess_Base {
    //Message Flag
    public static bool IsShow;
    //--------------------------------------------------------------------    
    public static int WorkResult = -1;
    public static string NickName = string.Empty;
    private System.DateTime CheckTime = System.DateTime.Now;
    private static UIProcess_Nickname Me;
    private static WorkStep Step;
    private TextMesh NameText;
    // Use this for initialization
    void Awake() {
        Me = this;
        Buttons = new UIButton[0];  
        ButtonCount = Buttons.Length;        
        BackIndex = -1;
        NameText = transform.Find("name").gameObject.GetComponent<TextMesh>();
        NameText.text = string.Empty;
        OnStart(UIMenuType.Nickname);        
    }
    public static void Show(UIProcess_Base parent) {
        if (parent != null) {
            parent.SetSubMenu(Me);            
        }
        Me.DoShow();        
    }
    public void DoShow() {
        Debug.Log("[UIProcess_Nickname.DoShow]");
        NameText.text = NickName;
        base.Show();
        IsShow = true;
        SetWorkStep(WorkStep.InputText);
    }
    //--------------------------------------------------------------------
    public override void Hide() {
        IsShow = false;
        SetWorkStep(WorkStep.None);
        // As a sub menu, only this object is hidden and the parent's IsSubMenuShow is cleared;
        // otherwise UIProcess deactivates the whole menu.
        if (ParentMenu != null) {
            UITool.SetObjectActive(gameObject, false);
        } else {
            UIProcess.SetMenuActive(MenuType, false);            
        }
        if (ParentMenu != null) {
            ParentMenu.IsSubMenuShow = false;
        } 
    }
    //--------------------------------------------------------------------
    private enum WorkStep { None, InputText, Conform, Info }
    void SetWorkStep(WorkStep step) {
        Step = step;
        Debug.Log("SetWorkStep " + Step);
        if (Step == WorkStep.InputText) {
            GameFifo.SendMsg(1, "PopTextInput");
            NickName = string.Empty;
            GameFifo.InputText = string.Empty;
        } else if (Step == WorkStep.Conform) {
            GameFifo.SendMsg(1, "CloseTextInput");
        } else {
            NickName = string.Empty;
            GameFifo.SendMsg(1, "CloseTextInput");
        }
        CheckTime = System.DateTime.Now.AddSeconds(3.0);
    }
    void OnGUI() {
        if (GameFifo.DebugMode) {
            GUI.Box(new Rect(5.0f, Screen.height - 50.0f, 200.0f, 25.0f), "Step = " + Step);
        }
    }
    public override int OnUpdate(string sCmd) {
        if (NameText.text != NickName) {
            NameText.text = NickName;
        }
        if (Step == WorkStep.Conform) {
            // While the question is shown, only base input runs; after it closes, OK sends the
            // name to the server and cancel reopens text input.
            if (UIProcess_Message.IsShow) return base.OnUpdate(sCmd);
            UIProcess_Message.MessageType = UIMessageType.None;
            Step = WorkStep.None;
            if (UIProcess_Message.IsOK) {
                Debug.Log("[OnUpdate.SetNickname]");
                ServerProcess.SetNickname(GameProcess.User.ID, NickName);
            } else {
                SetWorkStep(WorkStep.InputText);
            }
        } else if (Step == WorkStep.Info) {
            if (UIProcess_Message.IsShow) return base.OnUpdate(sCmd);
            SetWorkStep(WorkStep.InputText);
        } else {
            // Number keys 1 to 6 put fixed sample names into InputText.
            if (Input.GetKeyUp("1")) GameFifo.InputText = "菸斗葉子";
            if (Input.GetKeyUp("2")) GameFifo.InputText = "菸斗葉子今天天氣好好喔喔喔";
            if (Input.GetKeyUp("3")) GameFifo.InputText = "菸+斗葉=.=";
            if (Input.GetKeyUp("4")) GameFifo.InputText = "菸 斗 葉 子";
            if (Input.GetKeyUp("5")) GameFifo.InputText = "菸李登輝";
            if (Input.GetKeyUp("6")) GameFifo.InputText = "菸李子";
            if (GameFifo.InputText != string.Empty) {
                NickName = GameFifo.InputText;
            }
            // Back or Menu cancels: input is marked hidden, and Hide closes it through
            // SetWorkStep(None).
            if (sCmd == "Back" || sCmd == "Menu") {
                GameFifo.InputTextVisabled = false;
                Hide();
            } else if (GameFifo.InputText != string.Empty && sCmd == "Enter") {
                Debug.Log("[OnUpdate.Enter]");
                NickName = GameFifo.InputText;      
                GameFifo.InputText = string.Empty;
                WorkResult = -1;
                // The check runs as a coroutine on this component; OnUpdate acts on whatever code
                // WorkResult holds on later frames.
                base.StartCoroutine(ServerProcess.CheckNickNameThread(NickName));
            }
        }
        // Example: WorkResult 0 opens the confirm question and moves to Conform; 2 to 6 open an
        // info message and move to Info, which restarts text input once the message closes.
        if (WorkResult == 0) {
            UIProcess_Message.Question(LanguageProcess.GetText(LangMessage.SetNicknameConform, NickName), this);
            SetWorkStep(WorkStep.Conform);
        } else if (WorkResult == 1) {
            Hide();
            ServerProcess.CheckBonus();
        } else if (WorkResult == 2) {
            UIProcess_Message.Message(LanguageProcess.GetText(LangMessage.SetNicknameRepeat, NickName), this);
            SetWorkStep(WorkStep.Info);
        } else if (WorkResult == 3) {
            UIProcess_Message.Message(LanguageProcess.GetText(LangMessage.SetNicknameFilter, NickName), this);
            SetWorkStep(WorkStep.Info);
        } else if (WorkResult == 4) {
            UIProcess_Message.Message(LanguageProcess.GetText(LangMessage.SetNicknameLong, NickName), this);
            SetWorkStep(WorkStep.Info);
        } else if (WorkResult == 5) {
            UIProcess_Message.Message(LanguageProcess.GetText(LangMessage.SetNicknameSymbol, NickName), this);
            SetWorkStep(WorkStep.Info);
        } else if (WorkResult == 6) {
            UIProcess_Message.Message(LanguageProcess.GetText(LangMessage.SetNicknameError, NickName), this);
            SetWorkStep(WorkStep.Info);
        }
        // Clearing the code every frame makes each result act only once.
        WorkResult = -1;
        return base.OnUpdate(sCmd);
    }
    
}
