/*
 * Runs the pause menu: four buttons are found by child path, the menu animation is set to play
 * once, and Show slows game time to 0.001 while playing that clip at 1000× speed. OnUpdate waits
 * for the clip to finish, then stops it and sets the time scale to 0, fully freezing the game
 * behind the menu.
 */
using UnityEngine;

public class UIProcess_Pause : UIProcess_Base
{
    private void Awake()
    {
        // Back navigation lands on index 0, the continue button.
        Buttons = new UIButton[4];
        Buttons[0] = new UIButton(0, base.transform.Find("btn/btn_continue").gameObject, "btn_continue", "btn_continue_click");
        Buttons[1] = new UIButton(0, base.transform.Find("btn/btn_pause_renew").gameObject, "btn_pause_renew", "btn_pause_renew_click");
        Buttons[2] = new UIButton(0, base.transform.Find("btn/btn_primary menu").gameObject, "btn_primary menu", "btn_primary menu_click");
        Buttons[3] = new UIButton(0, base.transform.Find("btn/btn_Leave the game").gameObject, "btn_Leave the game", "btn_Leave the game_click");
        this.ButtonCount = this.Buttons.Length;
        this.BackIndex = 0;
        if (base.animation == null)
        {
            return;
        }
        if (base.animation.GetClipCount() == 0)
        {
            return;
        }
        // The menu's default clip is tuned so that it plays exactly once on layer 1 at full
        // weight.
        AnimationState animationState = base.animation[base.animation.clip.name];
        if (animationState)
        {
            animationState.wrapMode = WrapMode.Once;
            animationState.layer = 1;
            animationState.weight = 1f;
            // 1000 × the 0.001 time scale set in Show gives an effective speed of 1, so the clip
            // plays at normal pace while gameplay barely moves.
            animationState.speed = 1000f;
        }
        base.OnStart(UIMenuType.Pause);
    }

    public override void Show()
    {
        base.Show();
        AnimationState animationState = base.animation[base.animation.clip.name];
        animationState.speed = 1000f;
        // This is the marker value OnUpdate tests for: it means "pause animation still running".
        Time.timeScale = 1E-3f;
        base.animation.Play();
    }

    public override int OnUpdate(string sCmd)
    {
        // Exact float equality with 1E-3f is reliable here because the same constant was assigned
        // in Show.
        if (Time.timeScale == 1E-3f && !base.animation.isPlaying)
        {
            base.animation.Stop();
            Time.timeScale = 0f;
        }
        return base.OnUpdate(sCmd);
    }
}
