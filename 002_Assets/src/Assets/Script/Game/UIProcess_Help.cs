/*
 * Shows a two-page help screen: Show resets to page 1, and OnUpdate animates page 1's two
 * illustrations every half second of real time. Input is mapped by hand rather than through
 * buttons. Up and Left select page 1, Down and Right select page 2, and Enter toggles pages. Back
 * or Menu closes the screen and clears the static IsShow flag.
 */
using UnityEngine;

public class UIProcess_Help : UIProcess_Base {
    //Message Flag
    public static bool IsShow = false;
    //--------------------------------------------------------------------
    GameObject Menu1, Menu2;
    float ChangeTime;
    AnimTexture[] Anims = new AnimTexture[2];
    int MenuIndex = 1;
    // Use this for initialization
    void Awake() {
        Menu1 = transform.Find("menu1").gameObject;
        Menu2 = transform.Find("menu2").gameObject;
        Anims[0] = new AnimTexture(transform.Find("menu1/action1"), "help/manual01_move0");
        Anims[1] = new AnimTexture(transform.Find("menu1/action2"), "help/manual01_scoop0");
        BackIndex = 1;
        //******************************************
        OnStart(UIMenuType.Help);        
    }
    public override void Show() {
        SetMenuIndex(1);
        // Zero makes the first OnUpdate change animation frames at once.
        ChangeTime = 0.0f;
        IsShow = true;
        base.Show();        
    }
    // Update is called once per frame
    public override int OnUpdate(string sCmd) {
        if (MenuIndex == 1) {
            if (ChangeTime < Time.realtimeSinceStartup) {
                ChangeTime = Time.realtimeSinceStartup + 0.5f;
                Anims[0].ChageNext();
                Anims[1].ChageNext();
            }
        }
        if (sCmd == "Enter") {
            // Enter and Back are ignored within 0.3 s of the last accepted press, so a repeated
            // key does not flip pages or close twice.
            if (Time.realtimeSinceStartup < (MenuClickTime + 0.3f)) return -1;
            MenuClickTime = Time.realtimeSinceStartup;
            if (MenuIndex == 1) {
                // Enter toggles: page 1 goes to page 2, and page 2 goes back to page 1.
                return OnButtonClick(2);
            } else {
                return OnButtonClick(1);
            }
        } else if (sCmd == "Up") {
            // Direction keys have no delay check and play the ok sound on every command.
            return OnButtonClick(1);
        } else if (sCmd == "Down") {
            return OnButtonClick(2);
        } else if (sCmd == "Left") {
            return OnButtonClick(1);
        } else if (sCmd == "Right") {
            return OnButtonClick(2);
        } else if (sCmd == "Back" || sCmd == "Menu") {
            if (Time.realtimeSinceStartup < (MenuClickTime + 0.3f)) return -1;
            MenuClickTime = Time.realtimeSinceStartup;
            return OnButtonClick(3);
        }
        return -1;
    }
    protected override int OnButtonClick(int Index) {
        if (Index == 1) {
            SoundProcess.SoundPlay(SoundType.MenuSound, "voc_menu_ok");
            SetMenuIndex(1);
        } else if (Index == 2) {
            SoundProcess.SoundPlay(SoundType.MenuSound, "voc_menu_ok");
            SetMenuIndex(2);
        } else if (Index == 3) {
            SoundProcess.SoundPlay(SoundType.MenuSound, "voc_menu_cancel");
            Hide();
            IsShow = false;
        }       
        return -1;
    }
    public void SetMenuIndex(int Index) {
        MenuIndex = Index;
        bool isMenu1 = (MenuIndex == 1);
        // Each page object is toggled only when its state differs, so Menu2 is active exactly when
        // Menu1 is not.
        if (Menu1.activeSelf != isMenu1) {
            UITool.SetObjectActive(Menu1, isMenu1);            
        }
        if (Menu2.activeSelf == isMenu1) {
            UITool.SetObjectActive(Menu2, !isMenu1);            
        }
    }
}
