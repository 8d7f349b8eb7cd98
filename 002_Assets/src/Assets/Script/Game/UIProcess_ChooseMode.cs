/*
 * Runs the single- or dual-player mode picker. Show clears the static IsOK flag. A click on either
 * mode button sets IsOK and GameProcess.GameMode before the picker hides itself. The main menu
 * polls IsOK to move on to the game-start screen.
 */
using UnityEngine;
using DyCommonData;

public class UIProcess_ChooseMode : UIProcess_Base {    
    //--------------------------------------------------------------------
    public static bool IsOK = false;
    // Use this for initialization
    void Awake() {
        //******************************************
        //Get Button    
        //******************************************
        Buttons = new UIButton[3];
        Buttons[0] = new UIButton(0, transform.Find("mode_single").gameObject, "buttons/mode_single_n", "buttons/mode_single_d");        
        Buttons[1] = new UIButton(1, transform.Find("mode_multi").gameObject, "buttons/mode_multi_n", "buttons/mode_multi_d");
        ButtonCount = Buttons.Length;
        //******************************************
        BackIndex = 2;
        // The object starts hidden and becomes visible only when the main menu shows it as its sub
        // menu.
        UITool.SetObjectActive(gameObject, false);
    }

    public override void Show() {
        IsOK = false;
        base.Show();        
    }
    //-------------------------------------------------------------
    protected override int OnButtonClick(int Index) {        
        Debug.Log("OnButtonClick " + Index);
        if (Index == 0) {
            IsOK = true;
            SoundProcess.SoundPlay(SoundType.MenuSound, "voc_menu_ok");
            GameProcess.GameMode = (int)GameModeType.SinglePlayer;
        } else if (Index == 1) {
            IsOK = true;
            SoundProcess.SoundPlay(SoundType.MenuSound, "voc_menu_ok");
            GameProcess.GameMode = (int)GameModeType.DualPlayer;
        } else if (Index == 2) {
            SoundProcess.SoundPlay(SoundType.MenuSound, "voc_menu_cancel");
        }
        // Every index, including unknown ones, ends by hiding the picker.
        Hide();
        return -1;
    } 
}
