/*
 * Runs the settings screen, which has four rows: music volume, sound volume, resolution and
 * quality. Up and Down move the highlight between rows and wrap at either end. Left and Right
 * change the highlighted row's value at once, apply it, and move its marker. Show records the
 * values as it opens, so Back or Menu can restore them through DoCancel. Enter writes the values
 * to PlayerPrefs, and X loads the GlobalSetting defaults. The selected marker blinks by being
 * hidden and shown in OnUpdate.
 */
using System;
using UnityEngine;

public class UIProcess_Setting : UIProcess_Base
{
    /// <summary>
    /// This holds the menu that lost the highlight, so OnUpdate can make it visible again; -1 means
    /// none.
    /// </summary>
    private int OldButtonIndex = -1;

    /// <summary>
    /// Rows 0–3 hold the music slider, the sound slider, the resolution selector and the quality
    /// selector, all in column 0.
    /// </summary>
    private SettingButton[] Menus = new SettingButton[4];

    /// <summary>
    /// The Old* fields hold the values captured in Show; DoCancel writes them back.
    /// </summary>
    private int OldResolutionLevel = 1;

    private float OldSoundLevel = 0.5f;

    private float OldMusicLevel = 0.5f;

    private int MenuRow;

    private int MenuColumn;

    private int MaxRow;

    private int MaxColumn;

    public Transform MusicBar;

    public Transform SoundBar;

    /// <summary>
    /// The Show*Level methods set this when the clamped value equals the stored one; MoveMenu then
    /// plays the error sound, for example when pressing Right at maximum volume.
    /// </summary>
    private bool IsNoChangeLevel;

    private int OldQualityLevel;

    /// <summary>
    /// 1 saves and closes, 2 restores defaults but stays open, and 3 reverts and closes.
    /// </summary>
    private void ButtonClick(int Index)
    {
        if (Index == 1)
        {
            SoundProcess.SoundPlay(SoundType.MenuSound, "voc_menu_ok");
            this.DoSave();
            this.Hide();
            return;
        }
        if (Index == 2)
        {
            SoundProcess.SoundPlay(SoundType.MenuSound, "voc_menu_ok");
            this.DoDefault();
            return;
        }
        if (Index == 3)
        {
            SoundProcess.SoundPlay(SoundType.MenuSound, "voc_menu_cancel");
            this.DoCancel();
            this.Hide();
        }
    }

    /// <summary>
    /// Values are restored first and the markers redrawn, then quality and resolution are applied
    /// to the display again.
    /// </summary>
    public void DoCancel()
    {
        SoundProcess.MusicLevel = this.OldMusicLevel;
        SoundProcess.SoundLevel = this.OldSoundLevel;
        GlobalSetting.ResolutionLevel = this.OldResolutionLevel;
        GlobalSetting.QualityLevel = this.OldQualityLevel;
        this.ShowMusicLevel(SoundProcess.MusicLevel);
        this.ShowSoundLevel(SoundProcess.SoundLevel);
        this.ShowQualityLevel(GlobalSetting.QualityLevel);
        this.ShowResolutionLevel(GlobalSetting.ResolutionLevel);
        GlobalSetting.SetQualitySetting();
        GlobalSetting.SetResolutionLevel();
    }

    /// <summary>
    /// The defaults, including HelpLevel, only take effect in memory; they are not written to
    /// PlayerPrefs until DoSave.
    /// </summary>
    public void DoDefault()
    {
        SoundProcess.MusicLevel = GlobalSetting.DefaultMusicLevel;
        SoundProcess.SoundLevel = GlobalSetting.DefaultSoundLevel;
        GlobalSetting.ResolutionLevel = GlobalSetting.DefaultResolutionLevel;
        GlobalSetting.QualityLevel = GlobalSetting.DefaultQualityLevel;
        GlobalSetting.HelpLevel = GlobalSetting.DefaultHelpLevel;
        this.ShowMusicLevel(SoundProcess.MusicLevel);
        this.ShowSoundLevel(SoundProcess.SoundLevel);
        this.ShowQualityLevel(GlobalSetting.QualityLevel);
        this.ShowResolutionLevel(GlobalSetting.ResolutionLevel);
        GlobalSetting.SetQualitySetting();
        GlobalSetting.SetResolutionLevel();
    }

    /// <summary>
    /// Each value is saved under its own PlayerPrefs key, and quality and resolution are then
    /// reapplied.
    /// </summary>
    public void DoSave()
    {
        PlayerPrefs.SetFloat("SoundLevel", SoundProcess.SoundLevel);
        PlayerPrefs.SetFloat("MusicLevel", SoundProcess.MusicLevel);
        PlayerPrefs.SetInt("ResolutionLevel", GlobalSetting.ResolutionLevel);
        PlayerPrefs.SetInt("QualityLevel", GlobalSetting.QualityLevel);
        PlayerPrefs.SetInt("HelpLevel", GlobalSetting.HelpLevel);
        GlobalSetting.SetQualitySetting();
        GlobalSetting.SetResolutionLevel();
        SoundProcess.SoundPlay(SoundType.MenuSound, "voc_menu_ok");
    }

    /// <summary>
    /// Searches Menus linearly for the entry at the given row and column, returning its index or
    /// -1.
    /// </summary>
    private int GetButtonIndex(int row, int col)
    {
        for (int i = 0; i < this.Menus.Length; i++)
        {
            if (this.Menus[i] != null && this.Menus[i].Row == row && this.Menus[i].Column == col)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Sliders place the marker proportionally: with MinX 100, MaxX 300 and val 0.5, x becomes 200.
    /// Three-position selectors snap to MinX for 0, MaxX for 1, and MidX for anything else.
    /// </summary>
    private void MoveSettingButton(SettingButton btn, float val)
    {
        Vector3 position = btn.MenuObject.transform.position;
        if (!btn.IsButton)
        {
            position.x = btn.MinX + (btn.MaxX - btn.MinX) * val;
        }
        else if (val != 0f)
        {
            position.x = (val != 1f ? btn.MidX : btn.MaxX);
        }
        else
        {
            position.x = btn.MinX;
        }
        btn.MenuObject.transform.position = position;
    }

    /// <summary>
    /// Changes values or moves the highlight, then records ButtonIndex and OldButtonIndex for
    /// OnUpdate. MoveTime is reset so that the blink restarts in its visible phase.
    /// </summary>
    public void MoveMenu(int row, int column)
    {
        this.MoveTime = Time.realtimeSinceStartup;
        // Every row is 0–3 and every column is 0, so any Left or Right press adjusts the current
        // row instead of moving sideways.
        if (this.MenuRow >= 0 && this.MenuRow <= 3 && column != 0)
        {
            SoundProcess.SoundPlay(SoundType.Sound1, "voc_settting_move");
            this.IsNoChangeLevel = false;
            if (this.MenuRow == 0)
            {
                // Volume steps by 0.1 per press and is clamped to 0–1 inside ShowMusicLevel.
                this.ShowMusicLevel((SoundProcess.MusicLevel + column * 0.1f));
            }
            else if (this.MenuRow == 1)
            {
                this.ShowSoundLevel((SoundProcess.SoundLevel + column * 0.1f));
            }
            else if (this.MenuRow == 2)
            {
                // Resolution and quality step by whole levels, and the new level is applied
                // immediately.
                this.ShowResolutionLevel(GlobalSetting.ResolutionLevel + column);
                GlobalSetting.SetResolutionLevel();
            }
            else if (this.MenuRow == 3)
            {
                this.ShowQualityLevel(GlobalSetting.QualityLevel + column);
                GlobalSetting.SetQualitySetting();
            }
            // Zeroing row and column means the navigation code below keeps the highlight on the
            // current row.
            row = 0;
            column = 0;
            if (this.IsNoChangeLevel)
            {
                SoundProcess.SoundPlay(SoundType.MenuSound, "voc_menu_error");
            }
        }
        else
        {
            SoundProcess.SoundPlay(SoundType.MenuSound, "voc_menu_move");
        }
        // A vertical move changes the row and resets the column; a horizontal move only shifts the
        // column.
        if (row != 0)
        {
            this.MenuRow = this.MenuRow + row;
            this.MenuColumn = 0;
        }
        else
        {
            this.MenuColumn = this.MenuColumn + column;
        }
        int index = this.GetButtonIndex(this.MenuRow, this.MenuColumn);
        if (index < 0)
        {
            // When no menu exists at the new position, the highlight wraps. Moving down past row 3
            // goes to row 0, moving up from row 0 goes to MaxRow, moving right past the end goes
            // to column 0, and moving left scans back from MaxColumn to the last existing column.
            if (column > 0)
            {
                this.MenuColumn = 0;
            }
            else if (column >= 0)
            {
                if (row > 0)
                {
                    this.MenuRow = 0;
                }
                else if (row < 0)
                {
                    this.MenuRow = this.MaxRow;
                }
            }
            else
            {
                this.MenuColumn = this.MaxColumn;
                while (this.MenuColumn >= 0 && this.GetButtonIndex(this.MenuRow, this.MenuColumn) < 0)
                {
                    this.MenuColumn--;
                }
            }
        }
        // The highlight only moves when a menu exists after wrapping.
        index = this.GetButtonIndex(this.MenuRow, this.MenuColumn);
        if (index < 0)
        {
            return;
        }
        this.OldButtonIndex = this.ButtonIndex;
        this.ButtonIndex = index;
        // When the highlight stays on the same menu, there is no previous menu to restore.
        if (this.OldButtonIndex == this.ButtonIndex)
        {
            this.OldButtonIndex = -1;
        }
    }

    public override int OnUpdate(string sCmd)
    {
        // The previous menu is made visible again so that it does not stay hidden from a blink.
        if (this.OldButtonIndex >= 0)
        {
            this.Menus[this.OldButtonIndex].SetSelected(false);
        }
        // The same half-second cycle as the other screens, but values above 5 hide the marker, so
        // it blinks.
        int blink = (int)((Time.realtimeSinceStartup - this.MoveTime) * 20f % 10f);
        this.Menus[this.ButtonIndex].SetSelected(blink > 5);
        if (sCmd == "Enter")
        {
            this.ButtonClick(1);
        }
        else if (sCmd == "X")
        {
            this.ButtonClick(2);
        }
        else if (sCmd == "Back")
        {
            this.ButtonClick(3);
        }
        else if (sCmd == "Menu")
        {
            this.ButtonClick(3);
        }
        else if (sCmd == "Up")
        {
            this.MoveMenu(-1, 0);
        }
        else if (sCmd == "Down")
        {
            this.MoveMenu(1, 0);
        }
        else if (sCmd == "Left")
        {
            this.MoveMenu(0, -1);
        }
        else if (sCmd == "Right")
        {
            this.MoveMenu(0, 1);
        }
        return -1;
    }

    private void Awake()
    {
        // The slider range for both volume bars runs from the music pointer's starting x to the
        // sound pointer's starting x.
        this.MusicBar = base.transform.Find("music_pointer");
        this.SoundBar = base.transform.Find("sound_pointer");
        float minX = base.transform.Find("music_pointer").position.x;
        float maxX = base.transform.Find("sound_pointer").position.x;
        this.Menus[0] = new SettingButton(0, 0, base.transform.Find("music_pointer").gameObject, minX, maxX);
        this.Menus[1] = new SettingButton(1, 0, base.transform.Find("sound_pointer").gameObject, minX, maxX);
        // Each selector moves its "low" object between the x positions of its low, mid and high
        // children.
        this.Menus[2] = new SettingButton(2, 0, base.transform.Find("clarity_low").gameObject, base.transform.Find("clarity_low").position.x, base.transform.Find("clarity_mid").position.x, base.transform.Find("clarity_high").position.x);
        this.Menus[3] = new SettingButton(3, 0, base.transform.Find("quality_low").gameObject, base.transform.Find("quality_low").position.x, base.transform.Find("quality_mid").position.x, base.transform.Find("quality_high").position.x);
        // The mid and high objects are only position references, so they are hidden and only the
        // low object is visible.
        base.transform.Find("clarity_mid").gameObject.SetActive(false);
        base.transform.Find("clarity_high").gameObject.SetActive(false);
        base.transform.Find("quality_mid").gameObject.SetActive(false);
        base.transform.Find("quality_high").gameObject.SetActive(false);
        // With the rows and columns above, this gives MaxRow 3 and MaxColumn 0, which MoveMenu
        // uses for wrapping.
        for (int i = 0; i < this.Menus.Length; i++)
        {
            if (this.MaxRow < this.Menus[i].Row)
            {
                this.MaxRow = this.Menus[i].Row;
            }
            if (this.MaxColumn < this.Menus[i].Column)
            {
                this.MaxColumn = this.Menus[i].Column;
            }
        }
        this.BackIndex = 4;
        base.OnStart(UIMenuType.Setting);
    }

    /// <summary>
    /// Opens on the music row with no blinking left over. The values are redrawn first and only
    /// then captured, so the captured values are the clamped ones.
    /// </summary>
    public override void Show()
    {
        base.Show();
        for (int i = 0; i < this.Menus.Length; i++)
        {
            this.Menus[i].SetSelected(false);
        }
        this.OldButtonIndex = -1;
        this.ButtonIndex = 0;
        this.MenuRow = 0;
        this.MenuColumn = 0;
        this.ShowMusicLevel(SoundProcess.MusicLevel);
        this.ShowSoundLevel(SoundProcess.SoundLevel);
        this.ShowQualityLevel(GlobalSetting.QualityLevel);
        this.ShowResolutionLevel(GlobalSetting.ResolutionLevel);
        this.OldResolutionLevel = GlobalSetting.ResolutionLevel;
        this.OldQualityLevel = GlobalSetting.QualityLevel;
        this.OldMusicLevel = SoundProcess.MusicLevel;
        this.OldSoundLevel = SoundProcess.SoundLevel;
    }

    private void ShowHelpLevel(float val)
    {
        if (val > 1f)
        {
            val = 1f;
        }
        if (val < 0f)
        {
            val = 0f;
        }
        this.IsNoChangeLevel = GlobalSetting.HelpLevel == (int)val;
        GlobalSetting.HelpLevel = (int)val;
        this.MoveSettingButton(this.Menus[4], val);
    }

    private void ShowMusicLevel(float val)
    {
        if (val > 1f)
        {
            val = 1f;
        }
        if (val < 0f)
        {
            val = 0f;
        }
        // Clamps to 0–1, detects a change that does nothing, stores the level, passes it on
        // through SoundProcess.SetSoundVolume for music, and places the slider.
        this.IsNoChangeLevel = SoundProcess.MusicLevel == val;
        SoundProcess.MusicLevel = val;
        SoundProcess.SetSoundVolume(SoundType.Music, 1f);
        this.MoveSettingButton(this.Menus[0], val);
    }

    /// <summary>
    /// Values above 1 become 2 and values below 0 become 0. The level 0, 1 or 2 is then halved to
    /// 0, 0.5 or 1, which puts the marker on the low, mid or high position.
    /// </summary>
    private void ShowQualityLevel(float val)
    {
        if (val > 1f)
        {
            val = 2f;
        }
        if (val < 0f)
        {
            val = 0f;
        }
        // The cast to int truncates the value before it is compared and stored.
        this.IsNoChangeLevel = GlobalSetting.QualityLevel == (int)val;
        GlobalSetting.QualityLevel = (int)val;
        this.MoveSettingButton(this.Menus[3], val * 0.5f);
    }

    /// <summary>
    /// Clamps to 0–2. For example, level 2 plus Right gives 3, which clamps back to 2, matches the
    /// stored level, and triggers the error sound.
    /// </summary>
    private void ShowResolutionLevel(float val)
    {
        if (val > 2f)
        {
            val = 2f;
        }
        if (val < 0f)
        {
            val = 0f;
        }
        this.IsNoChangeLevel = GlobalSetting.ResolutionLevel == (int)val;
        GlobalSetting.ResolutionLevel = (int)val;
        this.MoveSettingButton(this.Menus[2], val * 0.5f);
    }

    /// <summary>
    /// Works the same way as the music slider, but for SoundProcess.SoundLevel and the Sound1
    /// volume.
    /// </summary>
    private void ShowSoundLevel(float val)
    {
        if (val > 1f)
        {
            val = 1f;
        }
        if (val < 0f)
        {
            val = 0f;
        }
        this.IsNoChangeLevel = SoundProcess.SoundLevel == val;
        SoundProcess.SoundLevel = val;
        SoundProcess.SetSoundVolume(SoundType.Sound1, 1f);
        this.MoveSettingButton(this.Menus[1], val);
    }

    /// <summary>
    /// Holds the grid position, the x positions the marker can take, and the marker object. The
    /// five-argument constructor creates a slider and the six-argument constructor creates a
    /// three-position selector.
    /// </summary>
    private class SettingButton
    {
        public int Row;

        public int Column;

        public float MinX;

        public float MidX;

        public float MaxX;

        public GameObject MenuObject;

        public Texture2D Texture1;

        public Texture2D Texture2;

        /// <summary>
        /// Set only by the three-position constructor; MoveSettingButton uses it to choose snapping
        /// instead of proportional placement.
        /// </summary>
        public bool IsButton;

        public SettingButton(int row, int col, GameObject obj, float fmin, float fmax)
        {
            this.Row = row;
            this.Column = col;
            this.MinX = fmin;
            this.MaxX = fmax;
            this.MenuObject = obj;
        }

        public SettingButton(int row, int col, GameObject obj, float fmin, float fmid, float fmax)
        {
            this.Row = row;
            this.Column = col;
            this.MinX = fmin;
            this.MidX = fmid;
            this.MaxX = fmax;
            this.MenuObject = obj;
            this.IsButton = true;
        }

        /// <summary>
        /// Being selected hides the marker, so toggling this each frame in OnUpdate makes it blink.
        /// </summary>
        public void SetSelected(bool isSelected)
        {
            this.MenuObject.SetActive(!isSelected);
        }
    }
}
