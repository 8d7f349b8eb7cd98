using System;
using System.IO;
using Xunit;

// The menus: the shop (main menu and in a game), settings, ranking and rules, through the game's own start.
public class MenuTests
{
    const string Shop = "UIProcess/UI_Shop/";
    /// <summary>
    /// The user text that follows the name: net 1 with 97 held and nets 2 to 5 with none.
    /// </summary>
    const string Nets = ",5,1|1|97|0|0,2|2|0|0|0,3|3|0|0|0,4|4|0|0|0,5|5|0|0|0";

    [Fact]
    public void ShopFromMainMenuBuysWithinLimitsAndShowsEachRefusal()
    {
        // In these user texts the second field is the ranking score. The third is the money the
        // shop shows (100 here), and SetUser keeps the fourth, 100, unchanged after a buy.
        Play("8101,0,100,100,0,Rich" + Nets, 8101, null, game =>
        {
            game.Cmd("Down");
            game.Cmd("Enter");
            game.WaitScreen("item_name1 texture=UITextures/item/name_01");
            string s = game.Screen();
            Assert.Equal("B100", Number(s, Shop + "itemmoney1"));
            Assert.Equal("97#", Number(s, Shop + "itemcount1"));
            Assert.Equal("100", Number(s, Shop + "money"));
            // Three Rights move from net 1, priced B100, to net 4, priced A20.
            for (int i = 0; i < 3; i++) game.Cmd("Right");
            Assert.Contains("item_name1 texture=UITextures/item/name_04", game.Screen());
            Assert.Equal("A20", Number(game.Screen(), Shop + "itemmoney1"));

            // Enter opens the buy popup. Down and six Rights raise the count to 5, and Left brings
            // it back to 4, costing A80 (4 × 20). Up and Enter buy, so money goes from 100 to 20
            // and four are held.
            game.Cmd("Enter");
            game.Cmd("Down");
            for (int i = 0; i < 6; i++) game.Cmd("Right");
            Assert.Equal("5#", Number(game.Screen(), Shop + "Popout/money2"));
            game.Cmd("Left");
            Assert.Equal("A80", Number(game.Screen(), Shop + "Popout/money"));
            game.Cmd("Up");
            game.Cmd("Enter");
            game.WaitLog("SetUser = 8101,0,20,100,");
            Assert.Equal("4#", Number(game.Screen(), Shop + "itemcount1"));
            Assert.Equal("20", Number(game.Screen(), Shop + "money"));

            // With 20 left, buying goes: Right to net 5 is refused for money, two Lefts pass nets
            // 4 and 3 without buying, the next Left to net 2 is refused for points, and the last
            // Left to net 1, where 97 are held, is refused for the limit.
            Refused(game, "Right", "NoMoney");
            Refused(game, "Left", null);
            Refused(game, "Left", null);
            Refused(game, "Left", "NoIntegration");
            Refused(game, "Left", "ItemMax");
        });
    }

    [Fact]
    public void ShopOpensInGameFromOutOfNetsQuestionAndShopButton()
    {
        // Net 1 is empty and net 5 holds one. Three Enters start a game, and the early-end
        // question appears once nets run out. Back there opens the shop.
        Play("8102,0,100,100,0,Rich,5,1|1|0|0|0,2|2|0|0|0,3|3|0|0|0,4|4|0|0|0,5|5|1|0|0", 8102, null, game =>
        {
            game.Cmd("Enter");
            game.Cmd("Enter");
            game.Cmd("Enter");
            game.WaitScreen("是否要提前结束游戏", 40);
            game.Cmd("Back");
            game.WaitScreen("UIProcess/UI_Shop\n");
            // Buying one of net 4 for 20 takes money from 100 to 80 and shows 1 held. Back closes
            // the shop, and a pointer move and click on the shop button opens it again.
            for (int i = 0; i < 3; i++) game.Cmd("Right");
            game.Cmd("Enter");
            game.Cmd("Enter");
            game.WaitLog("SetUser = 8102,0,80,");
            Assert.Equal("1#", Number(game.Screen(), Shop + "itemcount1"));
            game.Cmd("Back");
            Assert.DoesNotContain("UIProcess/UI_Shop\n", game.Screen());

            game.Cmd("Move:-92:122");
            game.Cmd("Click");
            game.WaitScreen("UIProcess/UI_Shop\n");
        });
    }

    [Fact]
    public void SettingsFollowAreKeptAfterRestartAndCancelOrDefault()
    {
        // The prefs file is outside the run folder, so it survives the first run's Dispose and is
        // read by the second boot.
        string prefs = Path.Combine(Path.GetTempPath(), "swimfish-prefs-" + Guid.NewGuid().ToString("N"));
        try
        {
            Play("8103,0,0,0,0,Rich" + Nets, 8103, prefs, game =>
            {
                OpenSettings(game);
                // Two Lefts set music to 0.30. Down and Right set the sound to 0.60, and Down and
                // Right change the resolution. Enter saves all of this, so level 2 is written to
                // the prefs file.
                game.Cmd("Left");
                game.Cmd("Left");
                game.WaitScreen("music_Menu volume=0.30");
                game.Cmd("Down");
                game.Cmd("Right");
                game.WaitScreen("voc_settting_move volume=0.60");
                game.Cmd("Down");
                game.Cmd("Right");
                game.Cmd("Enter");
            });
            Assert.Contains("ResolutionLevel=2", File.ReadAllText(prefs));

            Play("8103,0,0,0,0,Rich" + Nets, 8103, prefs, game =>
            {
                // On the second boot, music is already at the saved 0.30 before settings are
                // opened.
                game.WaitScreen("music_Menu volume=0.30");
                OpenSettings(game);
                // Right raises music to 0.40 and Back puts the saved 0.30 back. Inside settings, X
                // sets 0.50, and Back again returns to 0.30.
                game.Cmd("Right");
                game.WaitScreen("music_Menu volume=0.40");
                game.Cmd("Back");
                game.WaitScreen("music_Menu volume=0.30");
                game.Cmd("Enter");
                game.Cmd("X");
                game.WaitScreen("music_Menu volume=0.50");
                game.Cmd("Back");
                game.WaitScreen("music_Menu volume=0.30");

                // the resolution is tried at once and put back on cancel
                game.Cmd("Enter");
                // Two Downs reach the resolution row, and two Lefts show 800x480.
                game.Cmd("Down");
                game.Cmd("Down");
                game.Cmd("Left");
                game.Cmd("Left");
                game.WaitScreen("screen=800x480");
                game.Cmd("Back");
                game.WaitScreen("screen=1280x720");
            });
        }
        finally
        {
            File.Delete(prefs);
        }
    }

    [Fact]
    public void ASoundListPlaysEachNameInTurnTheFirstAtTheGivenVolume()
    {
        // The SoundProcess is created in-process. A GlobalSetting object is made first if none
        // exists.
        if (!UnityEngine.GameObject.Find("GlobalSetting")) new UnityEngine.GameObject("GlobalSetting");
        new UnityEngine.GameObject("Sound").AddComponent<SoundProcess>();

        // The first name plays at once at SoundLevel × 0.5, written with two decimals in the
        // invariant culture. The loop steps frames for up to 5 seconds until the third name has
        // played.
        SoundProcess.SoundPlay(SoundType.Sound2, "voc_a,voc_b,voc_c", 0.5f);
        Assert.Contains("[sound] Audio/voc_a volume=" + (SoundProcess.SoundLevel * 0.5f).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture), UnityEngine.Host.ScreenText());
        System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        while (!UnityEngine.Host.ScreenText().Contains("[sound] Audio/voc_c") && clock.Elapsed.TotalSeconds < 5)
        {
            UnityEngine.Host.Frame();
            System.Threading.Thread.Sleep(20);
        }
        Assert.Contains("[sound] Audio/voc_c", UnityEngine.Host.ScreenText());
    }

    [Fact]
    public void RankingShowsTopTenWithScoresAndThePlayer()
    {
        // Rich has 750 and P1 to P12 have 100 to 1200. Ranked, that is P12 to P8 in rows 0 to 4,
        // Rich in row 5, and P7 to P4 in rows 6 to 9.
        string[] users = new string[13];
        users[0] = "8104,750,0,0,0,Rich" + Nets;
        for (int i = 1; i < 13; i++) users[i] = (9000 + i) + "," + (i * 100) + ",0,0,0,P" + i + Nets;
        Play(string.Join(" ", users), 8104, null, game =>
        {
            // The ranking is the fourth main-menu entry, three Downs from the top.
            for (int i = 0; i < 3; i++) game.Cmd("Down");
            game.Cmd("Enter");
            game.WaitScreen("rank9/name text=\"P4\"");
            string s = game.Screen();
            Assert.Contains("rank0/name text=\"P12\"", s);
            Assert.Equal("1200", Number(s, "UIProcess/UI_Ranking/top10/rank0"));
            Assert.Contains("rank5/name text=\"Rich\"", s);
            Assert.Equal("750", Number(s, "UIProcess/UI_Ranking/top10/rank5"));
            game.WaitScreen("top10/rank5/focus");
            // Only row 5, the player's own, may carry the focus.
            Assert.DoesNotMatch(@"rank[0-46-9]/focus", game.Screen());
            game.Cmd("Back");
            Assert.DoesNotContain("UI_Ranking", game.Screen());
        });
    }

    [Fact]
    public void RulesOpenFromMainMenuAndShopTurnPagesAndGoBack()
    {
        Play("8105,0,0,0,0,Rich" + Nets, 8105, null, game =>
        {
            // X opens the rules from the main menu. Right turns away from page 1 and Left turns
            // back.
            game.Cmd("X");
            game.WaitScreen("UI_Help/menu1/action1");
            game.Cmd("Right");
            Assert.DoesNotContain("UI_Help/menu1", game.Screen());
            game.Cmd("Left");
            Assert.Contains("UI_Help/menu1", game.Screen());
            game.Cmd("Back");
            Assert.DoesNotContain("UI_Help", game.Screen());

            // Down and Enter open the shop, and X opens the same rules there. Back closes only the
            // rules, so the shop stays open.
            game.Cmd("Down");
            game.Cmd("Enter");
            game.Cmd("X");
            game.WaitScreen("UI_Help/menu1/action1");
            game.Cmd("Back");
            Assert.DoesNotContain("UI_Help", game.Screen());
            Assert.Contains("UIProcess/UI_Shop\n", game.Screen());
        });
    }

    // Buys one of the net the move lands on; the server's refusal shows as its message
    static void Refused(GameRun game, string move, string message)
    {
        game.Cmd(move);
        // A null message means the net is only passed over, not bought.
        if (message == null) return;
        // The first Enter opens the popup and the second buys one. The refusal message must show,
        // and the last Enter closes it.
        game.Cmd("Enter");
        game.Cmd("Enter");
        game.WaitScreen("message/warining_" + message);
        game.Cmd("Enter");
    }

    static void OpenSettings(GameRun game)
    {
        game.Cmd("Down");
        game.Cmd("Down");
        game.Cmd("Enter");
        game.WaitScreen("UIProcess/UI_Setting\n");
    }

    // Seeds the users (UserData text, space-separated), boots the game for one of them to the main menu
    static void Play(string users, long id, string prefs, Action<GameRun> job)
    {
        GameServer server = new GameServer();
        foreach (string u in users.Split(' '))
        {
            UserData user = new UserData(u);
            server.Storage.Users[user.ID] = user;
        }
        server.Start();
        try
        {
            using (GameRun game = new GameRun(id, null, prefs))
            {
                game.WaitScreen("nicknamebox/name text=\"Rich\"");
                job(game);
            }
        }
        finally
        {
            server.Stop();
        }
    }

    // The digits a UINumber shows under the given object, in order
    static string Number(string screen, string path)
    {
        string n = string.Empty;
        foreach (string line in screen.Split('\n'))
        {
            // Only digit lines under the given object are read, in screen order. For each line,
            // the text before " pos=" ends with the digit's texture name after its last '/', and
            // that name is added to the result.
            if (!line.StartsWith(path + "/number")) continue;
            string texture = line.Substring(0, line.IndexOf(" pos="));
            n += texture.Substring(texture.LastIndexOf('/') + 1);
        }
        return n;
    }
}
