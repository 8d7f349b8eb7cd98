using System;
using Xunit;

// The game's start and what follows it, each through the game's own start on the stand-ins: the start, the nickname, the bonus, exit,
// the controller screen and a lost server.
public class StartJobsTests
{
    /// <summary>
    /// Users are stored by their ID before Start.
    /// </summary>
    static GameServer Serve(params UserData[] users)
    {
        GameServer server = new GameServer();
        foreach (UserData u in users) server.Storage.Users[u.ID] = u;
        server.Start();
        return server;
    }

    static UserData Named(int id, string name)
    {
        // Builds a user from text: the id comes first and the name sixth, followed by 5 and five
        // item entries with fields separated by '|'. Entries 1 and 2 have 9 in their third field.
        return new UserData(id + ",0,0,0,0," + name + ",5,1|1|9|0|0,2|2|9|0|0,3|3|0|0|0,4|4|0|0|0,5|5|0|0|0");
    }

    [Fact]
    public void StartGoesFromLogoAndLoadingThroughSignInToTheMainMenuWithTheNickname()
    {
        // The boot must pass the logo and loading screens, show the seeded nickname, request a
        // ticket and log login status 100.
        GameServer server = Serve(Named(6001, "Nemo"));
        try
        {
            using (GameRun game = new GameRun(6001))
            {
                game.WaitScreen("LogoProcess", 10);
                game.WaitScreen("LoadingProcess", 10);
                game.WaitScreen("UI_MainMenu/nicknamebox/name text=\"Nemo\"");
                game.WaitLog("FIFO>0,GetTicket");
                game.WaitLog("LoginStatus = 100");
            }
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void NicknameRefusesSymbolsLengthAndFilteredWordsThenSetsTheNameAndGivesTheNewPlayerBonus()
    {
        // No user is seeded, so user 6002 is unknown and the game asks for a nickname.
        GameServer server = Serve();
        try
        {
            using (GameRun game = new GameRun(6002))
            {
                game.WaitScreen("UI_Nickname");
                game.WaitLog("FIFO>1,PopTextInput");
                // Each refused name is paired with the message text the screen must show for it.
                // The first Enter submits the name and the second closes the message.
                string[][] refused = {
                    new[] { "菸+斗葉=.=", "特殊字元" },
                    new[] { "菸斗葉子今天天氣好好喔喔喔", "过长" },
                    new[] { "菸李登輝", "不雅文字" } };
                foreach (string[] name in refused)
                {
                    game.Send("Input=" + name[0]);
                    game.Cmd("Enter");
                    game.WaitScreen(name[1]);
                    game.Cmd("Enter");
                }
                game.Send("Input=Nemo");
                game.Cmd("Enter");
                // A valid name is confirmed before it is saved. Once confirmed, the new-player
                // bonus shows and then the main menu shows with the name.
                game.WaitScreen("确认是否取此昵称");
                game.Cmd("Enter");
                game.WaitScreen("warining_BonusEvent1");
                game.WaitScreen("UI_MainMenu/nicknamebox/name text=\"Nemo\"");
            }
            // After the run, the server holds the chosen name, and net 1 has a count of 19.
            Assert.Equal("Nemo", server.Storage.Users[6002].Name);
            Assert.Equal(19, server.Storage.Users[6002].GetItem(1).Count);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void TheFirstVisitOfANewDayGivesItsBonusPoints()
    {
        UserData user = Named(6003, "Dory");
        // The last bonus time is set to one day back, so this boot is the first visit of a new day
        // and the server stores 100 points.
        user.LastBonusTime = DateTime.Now.AddDays(-1);
        GameServer server = Serve(user);
        try
        {
            using (GameRun game = new GameRun(6003))
            {
                game.WaitScreen("warining_BonusEvent2");
            }
            Assert.Equal(100, server.Storage.Users[6003].Integration);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void BackOnTheMainMenuAsksAndCancelStaysWhileYesEndsTheProgram()
    {
        GameServer server = Serve(Named(6004, "Nemo"));
        try
        {
            using (GameRun game = new GameRun(6004))
            {
                game.WaitScreen("nicknamebox/name");
                // The first Back opens the exit question and the second one cancels it. The
                // program is still running after one second. Enter on the question ends it, and
                // the log holds CloseGame.
                game.Cmd("Back");
                game.WaitScreen("warining_ExitGame");
                game.Cmd("Back");
                Assert.DoesNotContain("warining_ExitGame", game.Screen());
                Assert.False(game.Exited(1));
                game.Cmd("Back");
                game.WaitScreen("warining_ExitGame");
                game.Cmd("Enter");
                Assert.True(game.Exited(10));
                Assert.Contains("FIFO>1,CloseGame", game.Log());
            }
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void TwoPlayersShowTheControllerScreenUntilControllerTwoConnectsAndCancelThereGoesBackToTheMenu()
    {
        GameServer server = Serve(Named(6005, "Nemo"));
        try
        {
            using (GameRun game = new GameRun(6005))
            {
                game.WaitScreen("nicknamebox/name");
                // The two rounds press the same keys. In round 0, Enter on the controller screen
                // goes back to the main menu without starting. In round 1 the screen stays until
                // controller 2 connects, which opens the game start.
                for (int round = 0; round < 2; round++)
                {
                    game.Cmd("Enter");
                    game.Cmd("Right");
                    game.Cmd("Enter");
                    game.WaitScreen("UI_Device/player texture=UITextures/2p");
                    if (round == 0)
                    {
                        game.Cmd("Enter");
                        game.WaitScreen("UI_MainMenu/button/start");
                        Assert.DoesNotContain("UI_Device", game.Screen());
                        Assert.DoesNotContain("UI_GameStart", game.Screen());
                    }
                }
                game.Send("Status=2,Connect");
                game.WaitScreen("UI_GameStart");
                Assert.DoesNotContain("UI_Device", game.Screen());
            }
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void WithNoServerTheErrorShowsAfterTheRetriesAndOkEndsTheProgram()
    {
        // No server is started here, so the error appears only after the retries, which is why the
        // wait allows 40 seconds.
        using (GameRun game = new GameRun(6006))
        {
            game.WaitScreen("warining_ServerDisconnect", 40);
            game.Cmd("Enter");
            Assert.True(game.Exited(10));
        }
    }

    [Fact]
    public void AServerLostInAGameSendsThePlayerBackToTheMainMenuWithItsMessageOnceItReconnects()
    {
        GameServer server = Serve(Named(6007, "Nemo"));
        try
        {
            using (GameRun game = new GameRun(6007))
            {
                game.WaitScreen("nicknamebox/name");
                game.Cmd("Enter");
                game.Cmd("Enter");
                game.WaitScreen("UI_GameStart");
                game.Cmd("Enter");
                game.WaitScreen("GameProcess/Player1");
                // The server is stopped during a game and started again 3 seconds later. The
                // message must then show over the main menu, with the game screen gone.
                server.Stop();
                System.Threading.Thread.Sleep(3000);
                server.Start();
                game.WaitScreen("warining_ServerDisconnect", 60);
                Assert.Contains("UI_MainMenu", game.Screen());
                Assert.DoesNotContain("GameProcess", game.Screen());
            }
        }
        finally { server.Stop(); }
    }
}
