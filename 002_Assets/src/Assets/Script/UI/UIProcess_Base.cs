/*
 * Base for every menu screen. It registers a menu in UIProcess's arrays and keeps an array of
 * UIButton entries with a cursor index. OnUpdate turns a command string into cursor moves or a
 * clicked index. Subclasses fill Buttons, ButtonCount, BackIndex and HelpIndex and override
 * OnButtonClick and OnButtonMove. A menu with an open SubMenu forwards all input to it. Static
 * helpers cache textures loaded from Resources/UITextures by key, draw digit strings and collect
 * animation frames.
 */
using System.Collections;
using UnityEngine;

public class UIProcess_Base : MonoBehaviour
{
    protected UIMenuType MenuType = UIMenuType.None;
    protected UIButton[] Buttons;
    protected int ButtonCount;
    protected int ButtonIndex;
    protected int BackIndex;
    /// <summary>
    /// With -1, "X" calls OnButtonClick(-1), which the base returns as -1 (no click).
    /// </summary>
    protected int HelpIndex = -1;
	/// <summary>
	/// Linked by SetSubMenu; a non-null ParentMenu makes Show and Hide toggle this object directly
	/// instead of going through UIProcess.
	/// </summary>
	public UIProcess_Base SubMenu;
	public UIProcess_Base ParentMenu;
	public bool IsSubMenuShow;
    /// <summary>
    /// Time of the last cursor move; drives the cursor blink in OnUpdate.
    /// </summary>
    protected float MoveTime;
    /// <summary>
    /// Static, so a repeated press is filtered across all menus, even right after a switch.
    /// </summary>
    protected static float MenuClickTime = 0f;
    protected static string OldCmd = string.Empty;
    protected int FifoScene = 1;

    protected void OnStart(UIMenuType eType)
    {
        // Writes this menu into both UIProcess arrays at its type's slot and starts hidden.
        MenuType = eType;
        UIProcess.MenuProcess[(int)MenuType] = this;
        UIProcess.Menus[(int)MenuType] = gameObject;
        UITool.SetObjectActive(gameObject, false);
    }

    public virtual void Show()
    {
        // Top-level menus are activated by UIProcess.ChangeMenu; only sub menus activate
        // themselves here.
        GlobalSetting.SetFifoScene(FifoScene);
        if (ParentMenu != null)
        {
            UITool.SetObjectActive(gameObject, true);
        }

        for (int i = 0; i < ButtonCount; i++)
        {
            if (Buttons[i] != null)
                Buttons[i].SetSelected(false);
        }
        // The cursor starts on the first non-null button; with no buttons it keeps its old value.
        for (int i = 0; i < ButtonCount; i++)
        {
            if (Buttons[i] != null)
            {
                ButtonIndex = i;
                break;
            }
        }
        // A menu without an Animation component or default clip simply skips the animation
        // restart.
        try
        {
            animation.Stop();
            AnimationState state = animation[animation.clip.name];
            state.normalizedTime = 0.0f;
            animation.Play(animation.clip.name);
        }
        catch
        {
        }
        if (ParentMenu != null)
        {
            ParentMenu.IsSubMenuShow = true;
        }
        // Opening a menu always closes its own sub menu, which also clears IsSubMenuShow.
        if (SubMenu != null)
        {
            SubMenu.Hide();
        }
    }

    public virtual void Hide()
    {
        if (ParentMenu != null)
        {
            UITool.SetObjectActive(gameObject, false);
        }
        else
        {
            // A top-level menu hides through UIProcess, which returns to the previously shown
            // menu.
            UIProcess.SetMenuActive(MenuType, false);
        }

        if (ParentMenu != null)
        {
            ParentMenu.IsSubMenuShow = false;
        }
    }

    public virtual int OnUpdate(string sCmd)
    {
        // Forwarding happens before debouncing, so the sub menu applies its own checks.
        if (IsSubMenuShow)
        {
            return SubMenu.OnUpdate(sCmd);
        }

        if (sCmd == "Enter"
            || sCmd == "Back"
            || sCmd == "Menu"
            || sCmd == "X")
        {
            // Returns the clicked index, or -1 when nothing is clicked. The same Enter/Back/Menu/X
            // within 0.3 s is dropped: Enter at 5.0 s and again at 5.2 s gives -1, but Enter then
            // Back at 5.1 s both pass.
            if (OldCmd == sCmd && Time.realtimeSinceStartup < MenuClickTime + 0.3f)
                return -1;
            MenuClickTime = Time.realtimeSinceStartup;
            OldCmd = sCmd;
        }

        if (GameFifo.Devices[1].FifoNowScene != FifoScene)
        {
            GlobalSetting.SetFifoScene(FifoScene);
        }

        if (ButtonCount == 0)
            return -1;
        if (Buttons[ButtonIndex].IsShowCursor == true)
        {
            // Blink with a 0.5 s period: t is 0–4 (shown) for the first 0.25 s after a move and
            // 5–9 (hidden) for the next; for example, 0.3 s gives 6, so the cursor is hidden.
            int t = (int)((Time.realtimeSinceStartup - MoveTime) * 20f % 10f);
            Buttons[ButtonIndex].SetSelected(t < 5);
        }

        if (sCmd == "Enter")
            return OnButtonClick(ButtonIndex);

        if (sCmd == "Up")
            MoveButton(-1);
        else if (sCmd == "Down")
            MoveButton(1);
        else if (sCmd == "Left")
            MoveButton(-1);
        else if (sCmd == "Right")
            MoveButton(1);
        else if (sCmd == "Back" || sCmd == "Menu")
            return OnButtonClick(BackIndex);
        else if (sCmd == "X")
            return OnButtonClick(HelpIndex);
        return -1;
    }

    public void SetSubMenu(UIProcess_Base menu)
    {
        SubMenu = menu;
        SubMenu.ParentMenu = this;
    }

    /// <summary>
    /// Wraps around (from 0, -1 goes to ButtonCount-1) and skips null slots by recursing in the
    /// same direction, playing the move sound for each step.
    /// </summary>
    protected void MoveButton(int cur)
    {
        SoundProcess.SoundPlay(SoundType.MenuSound, "voc_menu_move");
        if (Buttons[ButtonIndex] != null)
            Buttons[ButtonIndex].SetSelected(false);
        ButtonIndex += cur;
        if (ButtonIndex < 0)
            ButtonIndex = ButtonCount - 1;
        if (ButtonIndex >= ButtonCount)
            ButtonIndex = 0;
        if (Buttons[ButtonIndex] == null)
        {
            MoveButton(cur);
            return;
        }
        Buttons[ButtonIndex].SetSelected(true);
        MoveTime = Time.realtimeSinceStartup;
        OnButtonMove(ButtonIndex);
    }

    protected virtual void OnButtonMove(int Index)
    {
    }
    /// <summary>
    /// The default click just reports the index back to the caller of OnUpdate.
    /// </summary>
    protected virtual int OnButtonClick(int Index)
    {
        return Index;
    }

    public virtual void SetTime(int t)
    {
    }

    public virtual void SetScore(PlayerData player)
    {
    }

    /// <summary>
    /// Failed loads are cached as null too, so a missing texture logs once and later calls return
    /// null silently.
    /// </summary>
    static Hashtable Pictures = new Hashtable();
    public static Texture2D GetPicture(string key)
    {
        if (Pictures.Contains(key))
            return (Texture2D)Pictures[key];
        Pictures[key] = (Texture2D)Resources.Load("UITextures/" + key);
        if (Pictures[key] == null)
        {
            Debug.LogError("Texture2D not Found! UITextures/" + key);
        }
        return (Texture2D)Pictures[key];
    }

    public static void SetTexture(GameObject obj, string sName)
    {
        if (obj == null)
            return;
        if (sName == string.Empty)
        {
            obj.renderer.enabled = false;
            return;
        }
        obj.renderer.enabled = true;
        obj.renderer.material.mainTexture = GetPicture(sName);
    }

    public static void SetNumberTexture(GameObject obj, string key, string index)
    {
        if (index != string.Empty)
        {
            key += index;
        }
        SetTexture(obj, key);
    }

    public static void DrawNumberText(string valString, Rect rect, float per, float rate)
    {
        // rect.x is an offset from the screen centre, and every value is scaled by per; for
        // example, width 800, x -100, per 2 gives left 200.
        DrawNumberText(valString, (Screen.width * 0.5f) + rect.x*per, rect.y*per, rect.width * per, rect.height * per, rate);
    }
    public static void DrawNumberText(string valString, float left, float top, float width, float height, float rate)
    {
        // Characters are spaced width*rate apart but drawn at the full width, centred on left and
        // shifted by 10% of a width. Example: "123", width 20, rate 0.8 gives a 16 step, and left
        // becomes L-24-2.
        float orgWidth = width;
        width = width * rate;
        float totalWidth = valString.Length * width;
        left = left - (totalWidth / 2) - (orgWidth * 0.1f);
        for (int i = 0; i < valString.Length; i++)
        {
            string pic = valString.Substring(i, 1);
            GUI.DrawTexture(new Rect(left + (width * i), top, orgWidth, height), GetPicture("money/" + pic));
        }
    }

    // Animation
    public static Texture2D[] GetAnimPics(string sAnim)
    {
        // Reads keys sAnim01 to sAnim09 and stops at the first missing one, so at most 9 frames
        // are returned; null comes back, with an error logged, when none exist.
        Texture2D[] Anims = null;
        ArrayList AnimList = new ArrayList();
        for (int i = 1; i < 10; i++)
        {
            string key = sAnim + i.ToString("00");
            Texture2D p = null;
            if (Pictures.Contains(key))
                p = (Texture2D)Pictures[key];
            else
            {
                Pictures[key] = (Texture2D)Resources.Load("UITextures/" + key);
                p = (Texture2D)Pictures[key];
            }
            if (p == null)
                break;
            AnimList.Add(p);
        }
        if (AnimList.Count == 0)
        {
            Debug.LogError("Anim not found! Name : " + sAnim);
            return null;
        }

        Anims = new Texture2D[AnimList.Count];
        for (int i = 0; i < AnimList.Count; i++)
            Anims[i] = (Texture2D)AnimList[i];
        return Anims;
    }
}
