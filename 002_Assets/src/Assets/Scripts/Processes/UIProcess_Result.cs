/*
 * Shows the end-of-game screen. It displays the combined score of player slots 1 and 2, the user's
 * total score, and a six-row table of counts per level, with the row for the user's level
 * blinking. Show decides whether the replay button exists, draws everything, and then calls
 * ServerProcess.GetRanking. OnUpdate redraws the level table whenever GameProcess.IsRankRefresh is
 * raised. Replay leads to GameStart and Menu leads to MainMenu, and both hide GameProcess first.
 */
using System;
using UnityEngine;

public class UIProcess_Result : UIProcess_Base
{
    private GameObject FocusRankingLevel;

    private void Awake()
    {
        Buttons = new UIButton[2];
        Buttons[0] = new UIButton(0, base.transform.Find("button/replay").gameObject, "buttons/replay_n", "buttons/replay_d");
        Buttons[1] = new UIButton(0, base.transform.Find("button/menu").gameObject, "buttons/back_to_menus_n", "buttons/back_to_menus_d");
        ButtonCount = Buttons.Length;
        // Back navigation targets index 1, the back-to-menus button.
        BackIndex = 1;
        OnStart(UIMenuType.Result);
    }

    public override int OnUpdate(string sCmd)
    {
        if (GameProcess.IsRankRefresh)
        {
            GameProcess.IsRankRefresh = false;
            ShowRank();
        }
        if (this.FocusRankingLevel != null)
        {
            // This is the same half-second blink as in the ranking screen: on while (elapsed × 20)
            // mod 10 is below 5.
            int blink = (int)((Time.realtimeSinceStartup - this.MoveTime) * 20f % 10f);
            this.FocusRankingLevel.SetActive(blink < 5);
        }
        return base.OnUpdate(sCmd);
    }

    /// <summary>
    /// Index 0 is replay and index 1 is back to menu. Other indices do nothing, and the method
    /// always returns -1.
    /// </summary>
    protected override int OnButtonClick(int Index)
    {
        if (Index == 0)
        {
            SoundProcess.SoundPlay(SoundType.MenuSound, "voc_menu_ok");
            GameProcess.Hide();
            UIProcess.ChangeMenu(UIMenuType.GameStart);
        }
        else if (Index == 1)
        {
            SoundProcess.SoundPlay(SoundType.MenuSound, "voc_menu_cancel");
            GameProcess.Hide();
            UIProcess.ChangeMenu(UIMenuType.MainMenu);
        }
        return -1;
    }

    public override void Show()
    {
        // When DeviceProcess.IsPassCheck is set, the replay button is hidden and its slot nulled,
        // so only the menu button remains. Otherwise the slot is rebuilt, because an earlier Show
        // may have nulled it.
        if (DeviceProcess.IsPassCheck)
        {
            UITool.SetObjectActive(base.transform.Find("button/replay").gameObject, false);
            this.Buttons[0] = null;
        }
        else
        {
            UITool.SetObjectActive(base.transform.Find("button/replay").gameObject, true);
            this.Buttons[0] = new UIButton(0, base.transform.Find("button/replay").gameObject, "buttons/replay_n", "buttons/replay_d");
        }
        // The button slots are settled before base.Show runs, so base.Show works with the current
        // set.
        base.Show();
        // Player slots 1 and 2 are summed, and a null slot adds nothing; for example, 3000 and
        // 1500 show as 4500.
        int score = 0;
        if (GameProcess.PlayerDatas[1] != null)
        {
            score += GameProcess.PlayerDatas[1].Score;
        }
        if (GameProcess.PlayerDatas[2] != null)
        {
            score += GameProcess.PlayerDatas[2].Score;
        }
        // The total stays 0 when there is no user.
        int totalScore = 0;
        if (GameProcess.User != null)
        {
            totalScore = GameProcess.User.Score;
        }
        // Both scores use the "rank/the best_" digit textures and right alignment.
        SetNumber("single_score/number", score, true, true);
        SetNumber("total_score/number", totalScore, true, true);
        ShowRank();
        ServerProcess.GetRanking();
    }

    public void ShowRank()
    {
        if (GameProcess.User != null)
        {
            // The focus row is picked by the user's level number, so the level must match one of
            // the "ranking/level0" to "level5" children.
            FocusRankingLevel = base.transform.Find("ranking/level" + GameProcess.User.Level + "/focus").gameObject;
        }
        for (int i = 0; i <= 5; i++)
        {
            SetNumber("ranking/level" + i + "/number", GameProcess.LevelCounts[i], true, false);
            // All focus objects start hidden; OnUpdate makes only FocusRankingLevel blink.
            base.transform.Find("ranking/level" + i + "/focus").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Draws a number across seven digit objects named key0 to key6. Padding with 'x' marks unused
    /// slots, which are hidden. For example, 4520 left-padded becomes "xxx4520" (right-aligned),
    /// and right-padded it becomes "4520xxx".
    /// </summary>
    private void SetNumber(string key, int score, bool isPadLeft, bool isScore)
    {
        int digitCount = 7;
        string str = score.ToString();
        if (isPadLeft)
        {
            str = str.PadLeft(digitCount, 'x');
        }
        else
        {
            str = str.PadRight(digitCount, 'x');
        }
        for (int i = 0; i < digitCount; i++)
        {
            GameObject gameObject = base.transform.Find(key + i.ToString()).gameObject;
            string textureName = str.Substring(i, 1);
            gameObject.SetActive(textureName != "x");
            if (!gameObject.activeSelf)
            {
                continue;
            }
            // isScore selects the score digit textures, and the level counts use the "font/" set.
            if (isScore)
            {
                UIProcess_Base.SetNumberTexture(base.transform.Find(key + i.ToString()).gameObject, "rank/the best_", textureName);
            }
            else
            {
                UIProcess_Base.SetNumberTexture(base.transform.Find(key + i.ToString()).gameObject, "font/", textureName);
            }
        }
    }
}
