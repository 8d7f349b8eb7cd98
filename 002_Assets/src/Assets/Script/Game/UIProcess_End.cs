/*
 * Sets up the end screen's resume, exit and back-to-menu buttons with normal and clicked textures,
 * makes back-to-menu the BackIndex and registers the screen as UIMenuType.End; with no
 * OnButtonClick override, clicks go to the base class.
 */
using UnityEngine;

public class UIProcess_End : UIProcess_Base {
    // Use this for initialization
    void Awake() {
        //******************************************
        //Get Button    
        //******************************************
        Buttons = new UIButton[3];
        Buttons[0] = new UIButton(0, transform.Find("btn/btn_resume").gameObject, "btn_resume", "btn_resume_click");
        Buttons[1] = new UIButton(0, transform.Find("btn/btn_exit").gameObject, "btn_exit", "btn_exit_click");
        Buttons[2] = new UIButton(0, transform.Find("btn/btn_back_menu").gameObject, "btn_back_menu", "btn_back_menu_click");
        ButtonCount = Buttons.Length;
        BackIndex = 2;
        //******************************************
        OnStart(UIMenuType.End);
    }
}
