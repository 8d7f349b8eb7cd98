/*
 * Checks the game's data classes and the server's command handling in-process, with no network.
 * NewServer builds a ServerGameProcess with a fish set, storage hooks and one user, and it gathers
 * every exported command into a shared list. Run clears that list, parses one command line, runs
 * one Update and returns the gathered commands joined by tabs. Some tests round-trip UserData,
 * PlayerData and FishData through their text form. Other tests send BuyItem or UseItem and check
 * both the reply text and the changed objects. Run must be given the same list that NewServer was
 * given, or it sees no output.
 */
using System.Collections;
using System.Collections.Generic;
using Xunit;

namespace SwimFish.Tests.Data
{
    public class DataTests
    {
        /// <summary>
        /// The export hook splits each exported batch on tabs, so each list entry holds one
        /// command. User 1 is added with 42, the same number the BuyItem commands later send as
        /// their first field.
        /// </summary>
        static ServerGameProcess NewServer(List<string> sent)
        {
            var s = new ServerGameProcess();
            s.Fishs.Init(new RANDOM());
            new GameStorage().SetHooks(s);
            s.OnExportCommand = c => sent.AddRange(c.Split('\t'));
            s.AddUser(1, 42);
            return s;
        }

        static string Run(ServerGameProcess s, List<string> sent, string cmd)
        {
            sent.Clear();
            s.ParseCommand(cmd);
            // NextWorkTime is zeroed before Update, so the command just parsed is handled within
            // this call and its replies are already in the list when it returns.
            s.NextWorkTime = 0;
            s.Update();
            return string.Join("\t", sent);
        }

        [Fact]
        public void UserAndFishReadBackThroughClientParsing()
        {
            var sent = new List<string>();
            var s = NewServer(sent);
            s.Users[1].Items[0].HP1 = 40;
            // Rebuilds a user from the server user's text, and the two must produce the same text.
            // Item 1 comes back with 9 items. MaxHP is checked against ItemDataSet's entry for id
            // 1, not against anything set on this user.
            var user = new UserData(s.Users[1].GetStructData());
            Assert.Equal(s.Users[1].GetStructData(), user.GetStructData());
            Assert.Equal(9, user.GetItem(1).ItemCount);
            Assert.Equal(40, user.GetItem(1).HP1);
            Assert.Equal(ItemDataSet.GetItem(1).MaxHP, user.GetItem(1).MaxHP);

            // a player with no nets writes six fields
            var player = new PlayerData();
            // The round trip keeps the ID of 2 and the score of 70 and gives an empty Items array,
            // with length 0 rather than null.
            player.SetData(new PlayerData { ID = 2, Score = 70 }.GetStructData());
            Assert.Equal(new[] { 2, 70, 0 }, new[] { player.ID, player.Score, player.Items.Length });

            // a backup follows a changed net list
            user.Backup();
            // The net list is cut to two before the second Backup. Both BackupUser and OldUser
            // must then hold two nets, so neither keeps the earlier, longer list.
            user.Items = new[] { user.Items[0], user.Items[1] };
            user.Backup();
            Assert.Equal(new[] { 2, 2 }, new[] { user.BackupUser.Items.Length, user.OldUser.Items.Length });

            // Fish type 3 is created at time 500. Its text must rebuild the name, score, size, end
            // time and path points.
            FishData f = s.Fishs.CreateFish(3, 500);
            var back = new FishData(f.GetStructData());
            Assert.Equal(f.ID, back.ID);
            Assert.Equal("Turtle", back.Name);
            Assert.Equal(f.Score, back.Score);
            Assert.Equal(f.Size, back.Size);
            Assert.Equal(f.Path.EndTime, back.Path.EndTime);
            Assert.Equal(f.Path.PathPoints, back.Path.PathPoints);
            // The position is also compared at the midpoint of the path, so the path between the
            // points is rebuilt too, not only its ends.
            int mid = (f.Path.StartTime + f.Path.EndTime) / 2;
            Assert.Equal(f.Path.GetNowPostion(mid), back.Path.GetNowPostion(mid));
        }

        [Fact]
        public void CheckAndRemoveFishKeepLiveFishFirst()
        {
            var set = new FishDataSet();
            set.Init(new RANDOM());
            // a and c start at time 0, while late and d start at 1000000. end is one past the
            // later end of a and c, so exactly those two have run out by then.
            FishData a = set.CreateFish(0, 0), late = set.CreateFish(1, 1000000), c = set.CreateFish(2, 0), d = set.CreateFish(4, 1000000);
            int end = System.Math.Max(a.Path.EndTime, c.Path.EndTime) + 1;

            // Check returns the expired IDs separated by commas and moves the live fish to the
            // front in their old order. Here late and d go to slots 0 and 1, and slot 2 is left
            // null.
            string[] ids = set.Check(end).Split(',');
            Assert.Equal(2, ids.Length);
            Assert.Contains(a.ID, ids);
            Assert.Contains(c.ID, ids);
            Assert.Equal(new[] { late, d, null }, new[] { set.Fishs[0], set.Fishs[1], set.Fishs[2] });

            // RemoveFish only deactivates late: d stays in slot 1. The next Check drops late
            // without listing it (it returns an empty string) and moves d to slot 0, which leaves
            // a count of 1.
            set.RemoveFish(late);
            Assert.False(late.IsActive);
            Assert.Same(d, set.Fishs[1]);
            Assert.Equal(string.Empty, set.Check(end));
            Assert.Equal(1, set.Count);
            Assert.Equal(new[] { d, null }, new[] { set.Fishs[0], set.Fishs[1] });

            // After Clear, one random fish is made for each slot and none of them is the boss
            // type. Once every slot is filled, CreateRandomFish returns null.
            set.Clear();
            for (int i = 0; i < set.Fishs.Length; i++)
                Assert.NotEqual("SeahorseBoss", set.CreateRandomFish(0).Name);
            Assert.Null(set.CreateRandomFish(0));
        }

        [Fact]
        public void PathFromPathAreaSetStartsInFirstAreaAndEndsInLast()
        {
            var set = new FishDataSet();
            set.Init(new RANDOM());
            // Turtle's third path name gives a list of areas. A fish built from base 3 walks that
            // list starting at time 1000.
            ArrayList areas = set.GetFishPathArea(set.GetFishData("Turtle").MovePathNames[2]);
            var f = new FishData(set.GetFishData(3));
            f.SetPathByList(1000, areas);

            PathArea first = (PathArea)areas[0], last = (PathArea)areas[areas.Count - 1];
            PathPostion start = f.Path.GetNowPostion(0), end = f.Path.GetNowPostion(f.Path.EndTime);
            // Positions are divided by 10 because path points are ten times area units (area 30,40
            // becomes point 300,400 in the next test). Asked at time 0, before the start at 1000,
            // the position still lies in the first area.
            Assert.InRange(start.x / 10, first.x, first.x + first.width - 1);
            Assert.InRange(start.y / 10, first.y, first.y + first.height - 1);
            Assert.InRange(end.x / 10, last.x, last.x + last.width - 1);
            Assert.InRange(end.y / 10, last.y, last.y + last.height - 1);
            Assert.Equal(f.Path.EndTime, 1000 + f.Path.TotalTime);
        }

        [Fact]
        public void EachLegTakesItsAreaSpeed()
        {
            // speed: area units a second; way 2: relative to the previous point
            var f = new FishData(new FishBaseData());
            // Each area is given its name, way, x, y, width, height and speed, and the 1×1 areas
            // make each point exact. Leg two runs from 0,0 to 30,40: that is 50 units at 25 a
            // second, so 2000 ms. Leg three uses way 2, so it is 0,-40 from 30,40, giving 30,0: 40
            // units at 10 a second, so 4000 ms. Each point holds its own leg's time, so EndTime is
            // 100 + 2000 + 4000 = 6100.
            f.SetPathByList(100, new ArrayList { new PathArea("1", 1, 0, 0, 1, 1, 0), new PathArea("2", 1, 30, 40, 1, 1, 25), new PathArea("3", 2, 0, -40, 1, 1, 10) });
            Assert.Equal(new[] { new PathPoint(0, 0, 0), new PathPoint(300, 400, 2000), new PathPoint(300, 0, 4000) }, f.Path.PathPoints);
            Assert.Equal(6100, f.Path.EndTime);

            // With world coordinates the points are not scaled: 300,400 is 500 units away, which
            // at speed 250 takes 2000 ms from start 0.
            f.SetPathByListAtWorld(0, new ArrayList { new PathArea("1", 1, 0, 0, 0, 0, 0), new PathArea("2", 1, 300, 400, 0, 0, 250) });
            Assert.Equal(2000, f.Path.EndTime);
        }

        /// <summary>
        /// Answer 0 means the buy goes through. Any other answer is the ShopStatus code expected
        /// for that row's item, count, money and points. Money and points are also set on
        /// BackupUser, so both copies start out the same.
        /// </summary>
        [Theory]
        [InlineData(3, 2, 100, 0, 0)]
        [InlineData(3, 1, 0, 1000, 1)]
        [InlineData(1, 1, 1000, 0, 2)]
        [InlineData(9, 1, 1000, 1000, 3)]
        [InlineData(1, 11, 0, 10000, 4)]
        public void BuyItemAnswers(int itemID, int count, int money, int integration, int answer)
        {
            var sent = new List<string>();
            var s = NewServer(sent);
            UserData u = s.Users[1];
            u.Money = u.BackupUser.Money = money;
            u.Integration = u.BackupUser.Integration = integration;
            // The user may not own this item, so a missing item counts as 0 held.
            int before = u.GetItem(itemID) == null ? 0 : u.GetItem(itemID).Count;

            string output = Run(s, sent, "BuyItem=42," + itemID + "," + count);

            if (answer == 0)
            {
                Assert.DoesNotContain("ShopStatus", output);
                Assert.Equal(before + count, u.GetItem(itemID).Count);
                // The only row that succeeds buys two of item 3 and costs 20 in total, so 100
                // becomes 80.
                Assert.Equal(money - 20, u.Money);
                Assert.Contains("SetUser=" + u.GetStructData(), output);
            }
            else
            {
                Assert.Contains("ShopStatus=" + answer, output);
                // Item 9 is not checked, because the user has no such item to read a count from.
                if (itemID != 9) Assert.Equal(before, u.GetItem(itemID).Count);
            }
        }

        /// <summary>
        /// Player 1 is made from user 1. Net 1 is given size 20, a fixed catch rate and a
        /// consumption of 5. Fish 0 gets score 100 and a consumption of 10, and it swims in world
        /// units from 1000,1000 to 2000,1000 at speed 100. That is 1000 units, which takes 10000 ms
        /// from time 0.
        /// </summary>
        static FishData NetOverFish(ServerGameProcess s, int catchRate)
        {
            s.Players[1] = new PlayerData(1, s.Users[1]);
            ItemData net = s.Users[1].GetItem(1);
            net.Size = 20;
            net.MinCatchRate = net.MaxCatchRate = catchRate;
            net.ConsumeHPMix = net.ConsumeHPMax = 5;
            FishData f = s.Fishs.CreateFish(0, 0);
            f.FishBase = new FishBaseData { ID = 0, Score = 100, CatchRate = 0, ConsumeHPMix = 10, ConsumeHPMax = 10 };
            f.Size = 20;
            f.SetPathByListAtWorld(0, new ArrayList { new PathArea("1", 1, 1000, 1000, 0, 0, 0), new PathArea("2", 1, 2000, 1000, 0, 0, 100) });
            return f;
        }

        [Fact]
        public void UseItemCatchesTheFishUnderTheNet()
        {
            var sent = new List<string>();
            var s = NewServer(sent);
            FishData f = NetOverFish(s, 50);

            // The net lands right on the fish's starting point with a catch rate of 50. The player
            // gets the fish's 100 points, and the net's HP drops by the fish's 10 plus the net's
            // 5, which gives 85.
            string output = Run(s, sent, "UseItem=0,1,1000,1000");

            Assert.Contains("CatchFish=1=" + f.ID, output);
            Assert.Equal(100, s.Players[1].Score);
            Assert.False(f.IsActive);
            Assert.Equal(100 - 10 - 5, s.Players[1].NowItemHP);
        }

        [Fact]
        public void UseItemFailedRollMakesTheFishFleeFaster()
        {
            var sent = new List<string>();
            var s = NewServer(sent);
            FishData f = NetOverFish(s, 0);

            // at the edge of the net: overlap just above 0, no catch chance
            string output = Run(s, sent, "UseItem=0,1,1139,1000");

            // Even with no catch, the net still loses the same 15 HP. The fish stays active in
            // slot 0 and its new path is sent out with UpdateFish.
            Assert.DoesNotContain("CatchFish", output);
            Assert.Contains("UpdateFish=" + f.GetStructData(), output);
            // The rebuilt path reaches x 2000 at 3300 ms, where the old path took 10000 ms, and
            // its TotalTime equals its EndTime.
            Assert.Equal(2000, f.Path.GetNowPostion(3300).x);
            Assert.Equal(new[] { 3300, 3300 }, new[] { f.Path.TotalTime, f.Path.EndTime });
            Assert.Same(f, s.Fishs.Fishs[0]);
            Assert.Equal(100 - 10 - 5, s.Players[1].NowItemHP);
        }

        [Fact]
        public void NetCommandsForAnEmptyOrUnknownPlayerAreLeftAndTheBatchGoesOn()
        {
            var sent = new List<string>();
            var s = NewServer(sent);
            // Each net command is sent for 0 and for 3, where no player was set up. Because
            // GetUserData at the end of the same batch still answers with SetUser, the earlier
            // commands did not stop the batch.
            foreach (string cmd in new[] { "UseItem", "ChangeNextItem", "ChangePreviousItem" })
                Assert.Contains("SetUser=", Run(s, sent, cmd + "=0,1,1000,1000\t" + cmd + "=0,3,1000,1000\tGetUserData"));
        }
    }
}
