/*
 * Shows a ten-row top-ranking board from GameProcess.RankingList. Show draws the cached list and
 * then calls ServerProcess.GetRanking. Whenever GameProcess.IsRankRefresh is raised, the next
 * OnUpdate clears it and redraws the rows. The row belonging to the current user blinks. Enter,
 * Back or Menu hides the board.
 */
using UnityEngine;

public class UIProcess_Ranking : UIProcess_Base
{
    public GameObject FocusTop10;

    private void Awake()
    {
        Buttons = new UIButton[0];
        ButtonCount = Buttons.Length;
        BackIndex = 0;
        OnStart(UIMenuType.Ranking);
    }

    public override int OnUpdate(string sCmd)
    {
        // The flag is cleared before redrawing so that each refresh is drawn only once.
        if (GameProcess.IsRankRefresh)
        {
            GameProcess.IsRankRefresh = false;
            ShowRank();
        }

        if (this.FocusTop10 != null)
        {
            // Elapsed seconds × 20, modulo 10, cycles through 0–9 every half second. For example,
            // 0.1 s gives 2 (visible) and 0.3 s gives 6 (hidden), so the focus is on for 0.25 s
            // and off for 0.25 s.
            int blink = (int)((Time.realtimeSinceStartup - this.MoveTime) * 20f % 10f);
            this.FocusTop10.SetActive(blink < 5);
        }
        // This returns -1 without calling base.OnUpdate, so button handling in the base class
        // never runs for this menu.
        if (sCmd == "Enter" || sCmd == "Back" || sCmd == "Menu")
        {
            Hide();
        }
        return -1;
    }

    public override void Show()
    {
        base.Show();
        ShowRank();
        MenuClickTime = Time.realtimeSinceStartup;
        ServerProcess.GetRanking();
    }

    public void ShowRank()
    {
        // FocusTop10 is cleared first, so if the user is no longer in the list, nothing blinks.
        FocusTop10 = null;
        int score = 0;
        if (GameProcess.PlayerDatas[1] != null)
        {
            score += GameProcess.PlayerDatas[1].Score;
        }
        if (GameProcess.PlayerDatas[2] != null)
        {
            score += GameProcess.PlayerDatas[2].Score;
        }
        for (int i = 0; i <= 9; i++)
        {
            // Empty rows keep eight '#' characters, which SetNumber turns into eight hidden digit
            // objects.
            string data = "########";
            string name = string.Empty;
            if (GameProcess.RankingList.Count > i)
            {
                RankingData rankingData = (RankingData)GameProcess.RankingList[i];
                name = rankingData.Name;
                // Scores are left-padded with '#' to eight characters; for example, 1234 becomes
                // "####1234", which shows four digits right-aligned.
                data = rankingData.Score.ToString().PadLeft(8, '#');
                if (rankingData.UID == GameProcess.User.ID)
                {
                    // Only the last matching row is kept; OnUpdate then toggles this focus object.
                    FocusTop10 = base.transform.Find("top10/rank" + i + "/focus").gameObject;
                }
            }
            // Every focus is switched off here, and the blink in OnUpdate turns the chosen one
            // back on.
            base.transform.Find("top10/rank" + i + "/focus").gameObject.SetActive(false);
            TextMesh textMesh = base.transform.Find("top10/rank" + i + "/name").gameObject.GetComponent<TextMesh>();
            textMesh.text = name;
            SetNumber("top10/rank" + i + "/number", data, true);
        }
    }

    private void SetNumber(string key, string data, bool isPadLeft)
    {
        // There is one child per character, named key plus its index (for example,
        // "top10/rank3/number0" through "number7"), so the string length decides how many children
        // are looked up.
        int length = data.Length;
        for (int i = 0; i < length; i++)
        {
            GameObject gameObject = base.transform.Find(key + i.ToString()).gameObject;
            string textureName = data.Substring(i, 1);
            // A '#' hides its digit slot; any other character is shown and gets the "font/"
            // texture for that character.
            gameObject.SetActive(textureName != "#");
            if (!gameObject.activeSelf)
            {
                continue;
            }
            UIProcess_Base.SetNumberTexture(base.transform.Find(key + i.ToString()).gameObject, "font/", textureName);
        }
    }
}
