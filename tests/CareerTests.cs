using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Allemex.Minifootball;
using Allemex.Minifootball.Career;
using Allemex.Minifootball.Model;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace MiniFootball.Tests
{
    public class CareerTests
    {
        // The seeded professional's device; a device's id comes from the data folder unless --device gives one.
        const string Pro = "--device seeded-pro-device ";

        // From the menu, past the run's news (shown there once after the career loads), to the Career scene.
        static readonly string[] Open = { "wait 3", "show", HostRun.Settle, "wait 1", "show",
            "tap Canvas/PanelMain/Pages/Career/CareerLeagueTable Press", "wait 3" };

        static readonly string[] Play = { "tap Canvas/PanelQualification/Play Press", "wait 2", "tap Canvas/PanelPrematch/ButtonStart Press", "wait 3" };

        // The rows of a class in the server stand-in's store.
        static IEnumerable<JObject> Rows(string dir, string cls)
            => HostRun.Store(dir)["classes"][cls].Children<JProperty>().Select(p => (JObject)p.Value);

        // The server's row of the device's own player (not the seeded professional's).
        static JObject Player(string dir)
        {
            // Single throws unless exactly one user other than the seeded professional exists, so
            // a run that made a second account fails here.
            var user = Rows(dir, "_User").Single(u => (string)u["username"] != "seeded-pro-device");
            return Rows(dir, "Player").Single(p => (string)p["objectId"] == (string)user["Player"]["objectId"]);
        }

        [Fact]
        public void ANewPlayersCareerLoadsIntoQualification()
        {
            var dir = HostRun.ReturningPlayer();
            var screens = HostRun.Run(dir, Open, "show").Split("Scene: Career");
            // Inventory is kept on the row as a JSON string, so it is parsed before its boost
            // catalog is read.
            var boosts = JObject.Parse((string)Player(dir)["Inventory"])["Boost"]["Catalog"].Select(b => (string)b["Name"]);

            Assert.Contains("Canvas/PanelCareerDialog/Content: Welcome to your career!", screens[0]);
            Assert.Contains("Canvas/PanelQualification/Score: 0 / 15", screens[1]);
            // A new career starts with five of each of the four boosts, twenty in all; sorting
            // makes the comparison independent of the catalog's order.
            Assert.Equal(new[] { "Jump", "Shoot", "Speed", "Stamina" }.SelectMany(b => Enumerable.Repeat(b, 5)), boosts.OrderBy(b => b));
            Assert.DoesNotContain("Exception:", string.Join("", screens));
        }

        // The result reaches the server once it can be reached again (the dialog's Retry loads the career anew); its XP
        // makes a player one point short of level 1 level up, and the skill point spent is saved.
        [Fact]
        public void ACareerMatchResultIsSavedWithItsXpWhenTheServerIsBackAndANewLevelSpendsItsPoint()
        {
            var dir = HostRun.ReturningPlayer();
            HostRun.Run(dir, Open);
            // The first run created the player's row; setting Xp to 49 in the file before the
            // second run makes that the starting value there.
            var store = HostRun.Store(dir);
            store["classes"]["Player"][(string)Player(dir)["objectId"]]["Xp"] = 49;
            File.WriteAllText(Path.Combine(dir, "parse-server.json"), store.ToString());
            // The match is played out. The server goes off before Next, so the result can't be
            // saved and a dialog opens. The server is back on before that dialog's Cancel button,
            // which reads Retry, is tapped. The level-up panel then gets its one point on Speed.
            var output = HostRun.Run(dir, Open, Play, "wait 75", "show", "server off", "tap Canvas/ButtonNext Press", "wait 3", "show",
                "server on", "tap Dialog/PanelDialog/Cancel Press", "wait 3", "show", "tap Canvas/PanelLevelUp/Skills/Speed/Plus Press",
                "tap Canvas/PanelLevelUp/Continue Press", "wait 1", "show");
            // The XP the stage screen shows is added to the 49, e.g. +12 xp gives 61 expected both
            // on the profile bar and in the row.
            var xp = 49 + int.Parse(Regex.Match(output, @"Stage: \+(\d+) xp").Groups[1].Value);
            var score = Regex.Match(output, @"PanelResult/Score: (\d+) : (\d+)").Groups;
            var match = Rows(dir, "Match").Single(m => (string)m["LeagueId"] == "Qualification");
            var player = Player(dir);
            var screens = output.Split("Scene: ");

            Assert.Contains("Dialog/PanelDialog/Cancel/Text: Retry", screens[^3]);
            Assert.Contains("Canvas/PanelLevelUp/Points: You Have 1 Points", screens[^2]);
            Assert.Contains("Canvas/ProfileBar/XP: " + xp + "/150 XP", screens[^1]);
            Assert.Equal((xp, 1, 1, "{\"Speed\":1,\"Stamina\":0,\"Jump\":0,\"Shoot\":0}"), ((int)player["Xp"], (int)player["Level"], (int)player["Games"], (string)player["Stats"]));
            Assert.Equal((score[1].Value, score[2].Value, "Qualification"), ((string)match["HomeScore"], (string)match["AwayScore"], (string)match["Category"]));
            Assert.DoesNotContain("Exception:", output);
        }

        [Fact]
        public void TheProfessionalsLeagueTableOrdersByPointsAndTheTreeCountsAnotherLeaguesOwn()
        {
            // Runs as the seeded professional: its League tab, back to Home, then the tree's Top
            // and Mid buttons to a league's info panel.
            var output = HostRun.RunWith(Pro + HostRun.Noon, HostRun.ReturningPlayer(), Open,
                "tap Canvas/PanelCareerHome/Tabs/League Press", "wait 1", "show", "tap Canvas/PanelCareerHome/Tabs/Home Press", "wait 1",
                "tap Canvas/PanelCareerHome/Home/Tree Press", "wait 3", "tap Canvas/PanelCareerTree/Top/Button Press", "wait 1",
                "tap Canvas/PanelCareerTree/Mid/Button Press", "wait 3", "show");
            var table = output.Split("Scene: ")[^2];
            var master = output.Split("Scene: ").Last();
            var points = Regex.Matches(table, @"Row\(Clone\)/Points: (\d+)").Select(m => int.Parse(m.Groups[1].Value)).ToList();
            // Scores of the career tile's rows anywhere in the output; exactly five are expected,
            // equal to the top five of the full table.
            var tile = Regex.Matches(output, @"CareerLeagueTable/Body/Table/Row\d/Score: (\d+)").Select(m => int.Parse(m.Groups[1].Value));

            Assert.Contains("promoted to league A.1", output);
            Assert.Equal(20, points.Count);
            Assert.Equal(points.OrderByDescending(p => p), points);
            Assert.Equal(points.Take(5), tile);
            // The row's lines are joined by newlines; removing carriage returns lets this two-line
            // match hold on either line ending.
            Assert.Contains("Name/Text: ProStriker\n  Canvas/PanelCareerHome/League/Table/Content/Row(Clone)/Games: 4", table.Replace("\r", ""));
            Assert.Contains("Canvas/PanelLeagueInfo/League/Name: Master League", master);
            Assert.Contains("Name: Bicycle_Kick\n  Canvas/PanelLeagueInfo/League/Content/Row(Clone)/Points: 3", master.Replace("\r", ""));
            Assert.DoesNotContain("Exception:", output);
        }

        // Before kick-off the match is kept as lost 0:3: a player who quits during it has lost it on the next start, where
        // the new player logs in again with a password of its own (not the built-in one of the seeded professional's).
        [Fact]
        public void AMatchQuitBeforeItsEndCountsAsLost0To3()
        {
            var dir = HostRun.ReturningPlayer();
            // The commands stop five seconds into the match, so this run ends without the match
            // finishing.
            HostRun.Run(dir, Open, Play, "wait 5");
            var kept = JObject.Parse((string)HostRun.Prefs(dir)["lastmatchcareerkey"]);
            var output = HostRun.Run(dir, Open, "show");
            int Sum(string side) => kept[side]["Stats"].Children<JProperty>().Sum(p => (int)p.Value);
            var passwords = Rows(dir, "_User").Select(u => (string)u["_hashed_password"]);

            Assert.Equal((0, 3), ((int)kept["HomeScore"], (int)kept["AwayScore"]));
            Assert.Contains("Canvas/PanelQualification/Score: 0 / 15", output);
            Assert.Equal((1, 0), ((int)Player(dir)["Games"], (int)Player(dir)["Win"]));
            // Integer division: e.g. away stats summing 12 and home 4 give 3 + 8/4 + 1 = 6 XP. A
            // difference of -4 gives 3 + (-1) + 1 = 3, the same 3 that XpOnResult gives below for
            // Qualification (0, 3, -4).
            Assert.Equal(3 + (Sum("AwayPlayer") - Sum("HomePlayer")) / 4 + 1, (int)Player(dir)["Xp"]);
            Assert.DoesNotContain("lastmatchcareerkey", File.ReadAllText(Path.Combine(dir, "PlayerPrefs.json")));
            Assert.Equal(2, passwords.Distinct().Count());
        }

        // The run's time runs out while the career is open: the relegation panel takes over.
        [Fact]
        public void TheSeasonLocksWhenTheTimeLeftRunsOut()
        {
            // The clock starts a minute before 21:00 for the professional. Open's seven seconds of
            // waits leave under a minute on the timer, and 70 more seconds pass the end.
            var output = HostRun.RunWith(Pro + "--clock 20:59:00", HostRun.ReturningPlayer(), Open, "show", "wait 70", "show");
            var screens = output.Split("Scene: ");

            Assert.Matches(@"PanelCareerHome/Home/TimeLeft: 00:00:[0-5]\d", screens[^2]);
            Assert.Contains("Canvas/PanelRelegation/Text: The last teams of the league are relegated", screens[^1]);
            Assert.DoesNotContain("PanelCareerHome", screens[^1]);
        }

        [Fact]
        public void XpGrowsWithTheResultTheCategoryAndTheOpponentsLevel()
        {
            EngineHost.Configure(HostRun.NewDataDir());
            var service = new CareerService();

            // In League a win, a draw and a loss give 21, 11 and 6 with the third argument at 0;
            // Friendly gives half of each, rounded up (11, 6, 3).
            Assert.Equal(new[] { 21, 11, 6 }, new[] { (2, 1), (1, 1), (0, 1) }.Select(r => service.XpOnResult(r.Item1, r.Item2, 0, MatchCategory.League)));
            Assert.Equal(new[] { 11, 6, 3 }, new[] { (3, 0), (0, 0), (0, 2) }.Select(r => service.XpOnResult(r.Item1, r.Item2, 0, MatchCategory.Friendly)));
            // With Qualification the third argument shifts the XP: a 1:0 win with 6 gives 19, a
            // 2:2 draw with 7 gives 10, and a 0:3 loss with -4 gives 3.
            Assert.Equal(new[] { 19, 10, 3 }, new[] { (1, 0, 6), (2, 2, 7), (0, 3, -4) }.Select(r => service.XpOnResult(r.Item1, r.Item2, r.Item3, MatchCategory.Qualification)));
            Assert.Equal(21, service.XpOnResult(1, 0, 0, MatchCategory.Challange));
        }

        // The run ends at the relegation time of each day and stays locked for ten minutes, or while the server works.
        [Fact]
        public void TheCareerIsLockedTenMinutesFromTheRelegationTime()
        {
            bool Locked(string now, bool working = false)
            {
                // TimeEnd lies on a different day from TimeNow; the expected results follow its
                // time of day, 21:00, alone.
                var status = new Status { TimeNow = DateTime.Parse("2026-03-02T" + now), Working = working };
                status.TimeEnd = new DateTime(2016, 1, 1, 21, 0, 0);
                return status.IsLocked;
            }

            Assert.Equal(new[] { false, true, true, false }, new[] { "20:59:59", "21:00:01", "21:09:59", "21:10:01" }.Select(t => Locked(t)));
            Assert.True(Locked("12:00:00", true));
        }

        // Each player's list of home matches takes every other player once; the played ones keep their slot.
        [Fact]
        public void FixturesMeetEveryOpponentOnceAndKeepThePlayedMatches()
        {
            EngineHost.Configure(HostRun.NewDataDir());
            // For positions at the start, middle and end of a league of 20, the list holds each of
            // the other 19 indexes exactly once.
            foreach (var pos in new[] { 0, 7, 19 })
                Assert.Equal(Enumerable.Range(0, 20).Where(i => i != pos), Utils.GetMatchListByIndex(pos, 20).OrderBy(i => i));

            var career = new Career();
            var players = career.League.Players;
            for (int i = 0; i < players.Length; i++) players[i].Id = "p" + i;
            career.Player = players[3];
            var opponents = Utils.GetMatchListByIndex(3, 20);
            var home = new CareerMatch { HomePlayer = players[3], AwayPlayer = players[opponents[5]], HomeScore = 2, IsPlayed = true };
            var away = new CareerMatch { HomePlayer = players[opponents[2]], AwayPlayer = players[3], IsPlayed = true };
            career.League.Matches = new List<CareerMatch> { away, home };
            // The merge returns player 3's 19 home matches in the order of opponents. The played
            // home match takes slot 5 as the same object, while the away match leaves slot 2
            // unplayed.
            var mine = Utils.MergeAndSetPlayersMatches(career, opponents, 3);

            Assert.Same(home, mine[5]);
            Assert.Equal(new[] { 5 }, Enumerable.Range(0, 19).Where(i => mine[i].IsPlayed));
            Assert.Equal(opponents.Select(i => players[i]), mine.Select(m => m.AwayPlayer));
            Assert.All(mine, m => Assert.Same(players[3], m.HomePlayer));
        }
    }
}
