/*
 * Shows the start-game screen with one confirm button and two looping help animations. Show raises
 * the static IsShow flag. OnUpdate steps both animations every half second of real time, then lets
 * the base handle input. Confirming starts the game through UIProcess, while index 1 returns to
 * the main menu and clears IsShow.
 */
using UnityEngine;

public class UIProcess_GameStart : UIProcess_Base {
    //Message Flag
    public static bool IsShow = false;
    //--------------------------------------------------------------------
    float ChangeTime;
    AnimTexture[] Anims = new AnimTexture[2];
    // Use this for initialization
    void Awake() {
        //******************************************
        //Get Button    
        //******************************************
        Buttons = new UIButton[1];
        Buttons[0] = new UIButton(0, transform.Find("ok").gameObject, "buttons/startgame_n", "buttons/startgame_d");
        ButtonCount = Buttons.Length;
        Anims[0] = new AnimTexture(transform.Find("menu1/action1"), "help/manual01_move0");
        Anims[1] = new AnimTexture(transform.Find("menu1/action2"), "help/manual01_scoop0");

        BackIndex = 1;
        //******************************************
        OnStart(UIMenuType.GameStart);        
    }
    public override void Show() {
        IsShow = true;
        base.Show();        
    }
    // Update is called once per frame
    public override int OnUpdate(string sCmd) {
        // Uses realtimeSinceStartup, so frames keep changing even when game time is scaled;
        // ChangeTime starts at 0, so the first update changes frames at once.
        if (ChangeTime < Time.realtimeSinceStartup) {
            ChangeTime = Time.realtimeSinceStartup + 0.5f;
            Anims[0].ChageNext();
            Anims[1].ChageNext();
        }
        base.OnUpdate(sCmd);

        // The base result is dropped; this screen always reports -1.
        return -1;
    }
    protected override int OnButtonClick(int Index) {
        if (Index == 0) {
            SoundProcess.SoundPlay(SoundType.MenuSound, "voc_menu_ok");
            UIProcess.StartGame();
            Hide();
        } else if (Index == 1) {
            SoundProcess.SoundPlay(SoundType.MenuSound, "voc_menu_cancel");
            Hide();
            UIProcess.ChangeMenu(UIMenuType.MainMenu);
            IsShow = false;
        }     
        return -1;
    } 
}
