/*
 * Plays whole games through GameRun, which the helpers read as a text screen and feed with
 * controller commands, against a GameServer started for each game. Run stores one user with a
 * score of 499950 and a given net list, and refreshes the static ranking from that server. It then
 * walks the start screens to a running game for one or two players and hands over to the test's
 * play delegate. Number, Net and CaughtFish read scores, nets and caught fish from the screen
 * text. CatchUntilScored and FinalScores wait on those readings in bounded loops, so a stalled
 * game fails an assert instead of hanging.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Games played, each through the game's own start on the stand-ins: one player, two players, leaving early,
// out of nets, the net called 05.
public class PlayJobsTests
{
    delegate void Play(GameRun game, GameServer server);

    static void Run(int id, string nets, int players, Play play)
    {
        GameServer server = new GameServer();
        // The second field is the score that results add to, the field before the nets is their
        // count, and the third pipe field of each net is its stock, as the Score and GetItem Count
        // asserts show.
        server.Storage.Users[id] = new UserData(id + ",499950,0,0,0,Nemo,5," + nets);
        // the ranking cache is static and lives in this process beside every test's server: read from this one's storage
        RankingDataSet.Refresh(server.Storage.ReadRanking(), server.Storage.ReadLevelUserCount());
        server.Start();
        try
        {
            using (GameRun game = new GameRun(id))
            {
                game.WaitScreen("nicknamebox/name");
                // In two-player runs controller 2 connects first, and Right then moves the menu
                // choice before Enter.
                if (players == 2) game.Send("Status=2,Connect");
                game.Cmd("Enter");
                if (players == 2) game.Cmd("Right");
                game.Cmd("Enter");
                game.WaitScreen("UI_GameStart/ok");
                game.Cmd("Enter");
                // Waits for the game object named after the player count, GameProcess/Player1 or
                // Player2.
                game.WaitScreen("GameProcess/Player" + players);
                play(game, server);
            }
        }
        finally { server.Stop(); }
    }

    // the digits of a number shown as textures, e.g. "player1/score_0" or "single_score/number"
    static int Number(GameRun game, string key)
    {
        // The last digit in each matched texture name is one digit, folded left to right: digits
        // 4, 2, 0 give (4*10+2)*10+0 = 420, and no match gives 0.
        return Regex.Matches(game.Screen(), Regex.Escape(key) + @"\d texture=[^\n]*(\d) pos").Aggregate(0, (n, m) => n * 10 + m.Groups[1].Value[0] - '0');
    }

    static string Net(GameRun game, int player)
    {
        // Returns the whole matched texture and position text, so the value changes when the net
        // moves or changes texture; it is empty when the net is not shown.
        return Regex.Match(game.Screen(), "Player" + player + " texture=(\\S+) pos=(\\S+)").Value;
    }

    const string CaughtFish = "Fish texture=Photos/Fish/(\\w+/Struggle|Effect/sparkle)";

    // the players' scores once the game is over, when every caught fish has scored
    static int[] FinalScores(GameRun game, int players)
    {
        // Waits up to five seconds, 50 x 100 ms, for struggling fish and sparkles to clear before
        // reading the scores.
        for (int i = 0; i < 50 && Regex.IsMatch(game.Screen(), CaughtFish); i++) System.Threading.Thread.Sleep(100);
        return Enumerable.Range(1, players).Select(p => Number(game, "player" + p + "/score_0")).ToArray();
    }

    // catches with every player until each has scored; tells whether a caught fish was seen struggling or flying
    static bool CatchUntilScored(GameRun game, int players)
    {
        bool seen = false;
        // At most 40 rounds, ending once every player's score is nonzero.
        for (int i = 0; i < 40 && Enumerable.Range(1, players).Any(p => Number(game, "player" + p + "/score_0") == 0); i++)
            for (int p = 1; p <= players; p++)
            {
                // Every fourth round moves instead of catching: i = 3 gives Move:-5:-10 and i = 7
                // gives Move:15:0, so the nets wander over the fish.
                game.Cmd(i % 4 == 3 ? "Move:" + (i % 8 - 4) * 5 + ":" + (i % 3 - 1) * 10 : "Catch", p);
                // A player holding Net04 switches to another net with ItemRight.
                if (Net(game, p).Contains("Net04")) game.Cmd("ItemRight", p);
                seen |= Regex.IsMatch(game.Screen(), CaughtFish);
            }
        System.Threading.Thread.Sleep(2500);
        return seen;
    }

    [Fact]
    public void OnePlayerCatchesChangesNetsUntilTimeOutThenTheResultAndReplay()
    {
        // Nets 1 and 2 start with nine each, and the others with none.
        Run(7001, "1|1|9|0|0,2|2|9|0|0,3|3|0|0|0,4|4|0|0|0,5|5|0|0|0", 1, (game, server) =>
        {
            string fish = string.Join(",", Regex.Matches(game.Screen(), @"Photos/Fish/\S+ pos=\S+").Select(m => m.Value));
            int time = Number(game, "time_00");
            string net = Net(game, 1);
            // The move must change player 1's net text, and the fish list must differ as well.
            game.Cmd("Move:20:-10");
            Assert.NotEqual(net, Net(game, 1));
            Assert.NotEqual(fish, string.Join(",", Regex.Matches(game.Screen(), @"Photos/Fish/\S+ pos=\S+").Select(m => m.Value)));

            Assert.True(CatchUntilScored(game, 1));
            Assert.True(Number(game, "player1/score_0") > 0, game.Log());
            // A catch sends a vibration to controller 1, seen in the log.
            Assert.Contains("FIFO>1,Vibration", game.Log());
            Assert.True(Number(game, "time_00") < time);
            game.Cmd("ItemRight");
            game.WaitScreen("Player1 texture=Photos/Item/Item02/Net");

            // A long allowance, since the game has to run out its clock.
            game.WaitScreen("warining_GameOverTimeout", 100);
            int score = FinalScores(game, 1)[0];
            game.Cmd("Enter");
            game.WaitScreen("UI_Result/button/replay");
            Assert.Equal(score, Number(game, "single_score/number"));
            // The total is the stored 499950 plus this game's score, and the server's storage must
            // hold the same total with level 1.
            Assert.Equal(499950 + score, Number(game, "total_score/number"));
            UserData user = server.Storage.Users[7001];
            Assert.Equal(new[] { 499950 + score, 1 }, new[] { user.Score, user.Level });
            // net 1 went back with its HP; a full one only when a fresh net was taken after the first broke
            Assert.True(user.GetItem(1).HP1 >= 1 && (user.GetItem(1).HP1 < 100 || user.GetItem(1).Count < 8), user.GetStructData());
            // With only this user stored, the ranking shows one user at level 1 and none at levels
            // 0 and 2 to 5.
            for (int l = 0; l <= 5; l++) Assert.Equal(l == 1 ? 1 : 0, Number(game, "ranking/level" + l + "/number"));

            game.Cmd("Enter");
            game.WaitScreen("UI_GameStart/ok");
            game.Cmd("Enter");
            game.WaitScreen("UI_Gaming/time_003");
            // A replay must start from a zero score; this polls for up to ten seconds.
            for (int i = 0; i < 50 && Number(game, "player1/score_0") != 0; i++) System.Threading.Thread.Sleep(200);
            Assert.Equal(0, Number(game, "player1/score_0"));
        });
    }

    [Fact]
    public void TwoPlayersScoreWithTheirOwnNetsAndTheResultAddsBoth()
    {
        Run(7002, "1|1|30|0|0,2|2|9|0|0,3|3|0|0|0,4|4|0|0|0,5|5|0|0|0", 2, (game, server) =>
        {
            string net1 = Net(game, 1), net2 = Net(game, 2);
            // Only player 2 moves, so only player 2's net text may change.
            game.Cmd("Move:0:20", 2);
            Assert.Equal(net1, Net(game, 1));
            Assert.NotEqual(net2, Net(game, 2));

            CatchUntilScored(game, 2);
            Assert.True(Number(game, "player1/score_0") > 0 && Number(game, "player2/score_0") > 0, game.Log());
            // Back from controller 2, then Enter from the default controller, ends the game early
            // as a user break.
            game.Cmd("Back", 2);
            game.Cmd("Enter");
            game.WaitScreen("warining_GameOverUserBreak");
            int[] scores = FinalScores(game, 2);
            game.Cmd("Enter");
            game.WaitScreen("UI_Result/button/replay");
            // The result's single score is the two players' scores added, and the stored score
            // gains both.
            Assert.Equal(scores[0] + scores[1], Number(game, "single_score/number"));
            Assert.Equal(499950 + scores[0] + scores[1], server.Storage.Users[7002].Score);
        });
    }

    [Fact]
    public void BackInAGameAsksCancelPlaysOnYesEndsWithTheResultAndMenuGoesBack()
    {
        Run(7003, "1|1|9|0|0,2|2|9|0|0,3|3|0|0|0,4|4|0|0|0,5|5|0|0|0", 1, (game, server) =>
        {
            game.Cmd("Back");
            game.WaitScreen("warining_UserBreak");
            // Right then Enter keeps playing: no message stays up and the net still moves.
            game.Cmd("Right");
            game.Cmd("Enter");
            Assert.DoesNotContain("UI_Message", game.Screen());
            string net = Net(game, 1);
            game.Cmd("Move:20:0");
            Assert.NotEqual(net, Net(game, 1));

            game.Cmd("Back");
            game.Cmd("Enter");
            game.WaitScreen("warining_GameOverUserBreak");
            game.Cmd("Enter");
            game.WaitScreen("UI_Result/button/menu");
            Assert.DoesNotContain("warining", game.Screen());
            // From the result, Right then Enter picks the menu button, which leaves the game
            // entirely.
            game.Cmd("Right");
            game.Cmd("Enter");
            game.WaitScreen("UI_MainMenu/button/start");
            Assert.DoesNotContain("GameProcess", game.Screen());
        });
    }

    [Fact]
    public void OutOfNetsAsksNoOpensTheShopYesEndsTheGame()
    {
        // With every net at zero, the game soon asks whether to end early; the 15 gives that
        // prompt longer to appear.
        Run(7004, "1|1|0|0|0,2|2|0|0|0,3|3|0|0|0,4|4|0|0|0,5|5|0|0|0", 1, (game, server) =>
        {
            game.WaitScreen("是否要提前结束游戏", 15);
            // Right then Enter declines and opens the shop; Back returns to the prompt, and there
            // Enter accepts.
            game.Cmd("Right");
            game.Cmd("Enter");
            game.WaitScreen("UI_Shop");
            game.Cmd("Back");
            game.WaitScreen("是否要提前结束游戏", 15);
            game.Cmd("Enter");
            game.WaitScreen("warining_GameOverUserBreak");
            game.Cmd("Enter");
            game.WaitScreen("UI_Result");
        });
    }

    [Fact]
    public void Net05SummonsTheSeahorseBossAndGivesWayToTheNextNet()
    {
        // Only net 2 (five) and net 5 (one) are in stock.
        Run(7005, "1|1|0|0|0,2|2|5|0|0,3|3|0|0|0,4|4|0|0|0,5|5|1|0|0", 1, (game, server) =>
        {
            // ItemRight switches to net 05, whose single use summons the boss and then gives way
            // to net 02.
            game.Cmd("ItemRight");
            game.WaitScreen("Player1 texture=Photos/Item/Item05/Net");
            Assert.DoesNotContain("SeahorseBoss", game.Screen());
            game.Cmd("Catch");
            game.WaitScreen("PlayerEffect1 texture=Photos/Item/Item05/Effect");
            game.WaitScreen("Photos/Fish/SeahorseBoss/Swim");
            game.WaitScreen("Player1 texture=Photos/Item/Item02/Net");
        });
    }
}
