/*
 * Checks PlayerData and ServerGameProcess directly, without a network. The first test covers how a
 * player's current net draws from UserData's stock and hands its leftover HP back. The second
 * covers how a game end writes the score, level, ranking and a single game log through the
 * GameStorage hooks. Each step sets fields, calls one method and compares a small array, so a
 * failing Assert.Equal shows every number at once.
 */
using System.Collections.Generic;
using Xunit;

// The rules a game rests on: PlayerData's net changes and hand-back, the server's game end.
public class PlayRuleTests
{
    [Fact]
    public void NetChangesKeepTheLeftHPAndTakeItBackBeforeANewNet()
    {
        // Net 1 has one in stock, net 2 three, and net 3 none.
        UserData u = new UserData("1,0,0,0,0,Nemo,3,1|1|1|0|0,2|2|3|0|0,3|3|0|0|0");
        PlayerData p = new PlayerData(1, u);
        // Taking net 1 at a full 100 HP uses up its only stock.
        Assert.Equal(new[] { 1, 100, 0 }, new[] { p.NowItemID, p.NowItemHP, u.GetItem(1).Count });

        p.NowItemHP = 30;
        p.ChangeNextItem();
        // Net 2 starts at 120 and its stock drops from 3 to 2, while net 1's leftover 30 is kept
        // in its HP1.
        Assert.Equal(new[] { 2, 120, 2, 30 }, new[] { p.NowItemID, p.NowItemHP, u.GetItem(2).Count, u.GetItem(1).HP1 });

        p.ChangePreviousItem();
        // Going back restores net 1's kept 30 and clears its HP1; net 2's 120 is kept in turn, and
        // no new stock is taken.
        Assert.Equal(new[] { 1, 30, 0, 120 }, new[] { p.NowItemID, p.NowItemHP, u.GetItem(1).HP1, u.GetItem(2).HP1 });

        // spent: the next net with stock, its kept HP first, no new net taken
        p.NowItemHP = 0;
        p.GetStatusStructData();
        p.ChangeNextItem();
        Assert.Equal(new[] { 2, 120, 2 }, new[] { p.NowItemID, p.NowItemHP, u.GetItem(2).Count });

        p.NowItemHP = 50;
        // BackItem puts the current net's HP back into that net's HP1.
        p.BackItem();
        Assert.Equal(50, u.GetItem(2).HP1);
    }

    [Fact]
    public void GameEndAddsTheScoreRefreshesLevelAndRankingAndLogsAPlayedGameOnce()
    {
        GameStorage storage = new GameStorage();
        storage.Users[42] = new UserData("42,499950,0,0,0,Nemo,2,1|1|9|0|0,2|2|9|0|0");
        RankingDataSet.Refresh(storage.ReadRanking(), storage.ReadLevelUserCount());
        ServerGameProcess s = new ServerGameProcess();
        s.Fishs.Init(new RANDOM());
        storage.SetHooks(s);
        List<string> sent = new List<string>();
        s.OnExportCommand = c => sent.AddRange(c.Split('\t'));
        int[] logged = null;
        int games = 0;
        // Counts the calls, so a second end or the stop can be seen to log nothing more.
        s.OnAddGameLog = u => { games++; logged = new[] { u.Log.Score, u.Log.GameMode, u.Log.GameOverType, u.Log.ItemCounts[1] }; return true; };
        s.AddUser(1, 42);
        s.ParseCommand("GameMode=1\tReady=1");
        s.Update();
        s.Players[1].Score = 100;
        s.Players[1].NowItemHP = 60;

        // A Break step ends the game; NextWorkTime set to 0 lets the next Update carry out the
        // end.
        s.ParseCommand("GameStep=" + (int)GameStep.Break);
        sent.Clear();
        s.NextWorkTime = 0;
        s.Update();

        UserData kept = storage.Users[42];
        // 499950 + 100 = 500050 at level 1, net 1's stock of 9 less the one taken is 8, and the 60
        // HP left is stored.
        Assert.Equal(new[] { 500050, 1, 8, 60 }, new[] { kept.Score, kept.Level, kept.GetItem(1).Count, kept.GetItem(1).HP1 });
        Assert.Contains("SetUser=" + kept.GetStructData(), sent);
        // One user at level 1 and none at the other levels.
        Assert.Contains("LevelCountList=0;1;0;0;0;0", sent);
        Assert.Contains(sent, c => c.StartsWith("RankingList=") && c.Contains(",42,Nemo,500050"));
        // Logged: score 100, mode 1, Break, and one of net 1 used.
        Assert.Equal(new[] { 100, 1, (int)GameOverType.Break, 1 }, logged);

        // a Break after the end, and the server's stop, end nothing more
        s.ParseCommand("GameStep=" + (int)GameStep.Break);
        s.Update();
        s.Stop();
        Assert.Equal(new[] { 500050, 1 }, new[] { storage.Users[42].Score, games });

        // a server stopped before any game logs none
        ServerGameProcess idle = new ServerGameProcess();
        storage.SetHooks(idle);
        idle.OnAddGameLog = u => { games++; return true; };
        idle.AddUser(1, 42);
        idle.Stop();
        Assert.Equal(1, games);
    }
}
