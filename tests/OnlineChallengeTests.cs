/*
 * Plays the online features end to end: finding players by name or league, two-leg challenges with
 * coin stakes, results and claims that survive a server cut-off, expiry of unanswered challenges,
 * and the matches of the week. Step arrays are built from shared prefixes (ToMenu, ToChallenges,
 * ToFind) and from helpers that type, search and play a leg, and each run's output is read back
 * through Score and Wallet. Two devices share one server by passing the same --server file with
 * different --device ids, and CutOffAt switches the server off partway through a run so that the
 * next start must recover. The last two tests call the aggregate and league-name helpers directly.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Allemex.Minifootball;
using Allemex.Minifootball.Career;
using Allemex.Minifootball.Model;
using MiniFootball.Host;
using Newtonsoft.Json.Linq;
using Parse;
using UnityEngine;
using Xunit;

namespace MiniFootball.Tests
{
    // Finding players, challenges over two legs (two devices on one server) and the match of the week.
    public class OnlineChallengeTests
    {
        /// <summary>
        /// Row names a result row; every search that taps it is narrowed down to one player.
        /// </summary>
        const string Find = "Canvas/PanelChallenge/Find/";
        const string Row = Find + "Results/Body/Content/Row(Clone)";

        static readonly string[] ToChallenges = HostRun.Steps(HostRun.ToMenu,
            "tap Canvas/PanelMain/Tabs/Online Press", "tap Canvas/PanelMain/Pages/Online/Challenge Press", "wait 1");

        static readonly string[] ToFind = HostRun.Steps(ToChallenges, "tap Canvas/PanelChallenge/Tabs/Find Press", "wait 0.5");

        /// <summary>
        /// Sets the field's text, then deactivates the field so the edit ends as it would when a
        /// player leaves it.
        /// </summary>
        static string[] Type(string field, string text) => new[] { $"tap {Find}{field} set_text \"{text}\"", $"tap {Find}{field} DeactivateInputField" };

        /// <summary>
        /// Types the name, presses Search and waits a second for the results.
        /// </summary>
        static string[] Search(string name) => HostRun.Steps(Type("Name", name), $"tap {Find}Search Press", "wait 1");

        // The challenge of the player found by name, and its leg given up at once (0:3) or played out; then Next.
        static string[] Challenge(string name, bool giveUp) => HostRun.Steps(Search(name), $"tap {Row} Press", "wait 1", "show",
            "tap Canvas/PanelPlayerInfo/Challenge Press", "wait 5",
            giveUp ? new[] { "tap Canvas/ButtonPause Press", "tap Canvas/PanelPause/ButtonGiveUp Press" } : new[] { "wait 70" },
            "wait 3", "show", "tap Canvas/ButtonNext Press", "wait 3");

        /// <summary>
        /// Reads the first result score on the screen, e.g. "PanelResult/Score: 2 : 1" gives (2,
        /// 1); a screen without one makes int.Parse throw on the empty group.
        /// </summary>
        static (int, int) Score(string screen)
        {
            var m = Regex.Match(screen, @"PanelResult/Score: (\d+) : (\d+)");
            return (int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value));
        }

        /// <summary>
        /// Takes the wallet as last printed, allowing a minus sign; an output with no wallet value
        /// makes Last throw.
        /// </summary>
        static string Wallet(string output) => Regex.Matches(output, @"GetMore/Value: (-?\d+)\$").Last().Groups[1].Value;

        [Fact]
        public void ANameSearchListsTheMatchingPlayersAndOneOpensButAChallengeNeedsTheStake()
        {
            // With 99 coins the player falls short of the stake, so Challenge opens the
            // not-enough-coins dialog instead of a match.
            var output = HostRun.Run(HostRun.WithCoins(99), ToFind, Search("ER"), "show", Search("kaiser"),
                $"tap {Row} Press", "wait 1", "show", "tap Canvas/PanelPlayerInfo/Challenge Press", "wait 1", "show");
            var screens = output.Split("Scene: ");

            // "ER" matches anywhere in a name, whatever the case: Kaiser_5, Libero, Sweeper and
            // Winger contain "er", and Maestro does not.
            foreach (var name in new[] { "Kaiser_5", "Libero", "Sweeper", "Winger" })
                Assert.Contains("Row(Clone)/Name/Text: " + name, screens[1]);
            Assert.DoesNotContain("Maestro", screens[1]);
            Assert.Contains("Canvas/PanelPlayerInfo/Name: Kaiser_5", screens[2]);
            Assert.Contains("Canvas/PanelPlayerInfo/Stats/Speed/Value: 7", screens[2]);
            Assert.Contains("Canvas/PanelPlayerInfo/Game: 260", screens[2]);
            Assert.Contains("Canvas/PanelPlayerInfo/Challenge/Text: CHALLENGE", screens[2]);
            Assert.Contains("Dialog/PanelDialog/Content: You do not have enough coins.", screens[3]);
            // Four pieces: the text before the first screen, the results, the profile and the
            // dialog; the wallet stays at 99.
            Assert.Equal(4, screens.Length);
            Assert.Equal("99", Wallet(output));
        }

        [Fact]
        public void ALeagueSearchListsItsPlayersAnUnknownLeagueFindsNoneAndAMalformedNameIsRefused()
        {
            var output = HostRun.Run(HostRun.WithCoins(0), ToFind, Type("LeagueRank", "a"), Type("LeagueNumber", "2"),
                $"tap {Find}Search Press", "wait 1", "show", $"tap {Find}MasterLeague Press", "wait 1", "show",
                Type("LeagueNumber", "3"), $"tap {Find}Search Press", "wait 1", "show",
                Type("LeagueRank", "7"), $"tap {Find}Search Press", "wait 1", "show",
                Type("LeagueRank", "masterleague"), Type("LeagueNumber", ""), $"tap {Find}Search Press", "wait 1", "show");
            // One screen per search: rank a with number 2, the MasterLeague button, number 3, rank
            // 7, and rank masterleague with the number emptied.
            var screens = output.Split("Scene: ");

            Assert.Contains("Row(Clone)/Name/Text: Volley", screens[1]);
            Assert.Contains("Row(Clone)/Name/Text: Header", screens[1]);
            Assert.DoesNotContain("Maestro", screens[1]);
            Assert.Contains("Row(Clone)/Name/Text: Maestro", screens[2]);
            Assert.DoesNotContain("Row(Clone)", screens[3]);
            // This search is refused: no rows, and an invalidName exception in the output.
            Assert.Contains("Exception: invalidName", screens[3]);
            Assert.DoesNotContain("Row(Clone)", screens[4]);
            // Typing masterleague as the rank with an empty number finds Maestro, just as the
            // button does.
            Assert.Contains("Row(Clone)/Name/Text: Maestro", screens[5]);
        }

        [Fact]
        public void AChallengePlayedOverBothLegsPaysTheAggregatesWinnerTwiceTheStake()
        {
            var server = Path.Combine(HostRun.NewDataDir(), "server.json");
            // Both devices share one server file and a noon clock; pro adds the seeded
            // professional's device id, so its runs play as that player.
            string shared = $"{HostRun.Noon} --server \"{server}\"", pro = shared + " --device seeded-pro-device";
            var challenger = HostRun.WithCoins(100);

            // The challenger stakes all 100 coins on ProStriker (the seeded professional) and plays the home leg.
            var homeLeg = HostRun.RunWith(shared, challenger, ToFind, Challenge("prostriker", false), "show");
            // The home leg's score, with the challenger as the home side.
            var (home, away) = Score(homeLeg);
            var name = Regex.Match(homeLeg, @"ProfileBar/Name: (\S+)").Groups[1].Value;
            // ProStriker sees it, takes it up from the challenger's profile and gives the away leg up (0:3).
            var awayLeg = HostRun.RunWith(pro, HostRun.WithCoins(0), ToChallenges, "show", "tap Canvas/PanelChallenge/Tabs/Find Press",
                "wait 0.5", Challenge(name, true), "show");
            // Back on the challenger's device, the finished challenge is settled.
            var settled = HostRun.RunWith(shared, challenger, ToChallenges, "show");

            Assert.Equal("0", Wallet(homeLeg));
            Assert.Contains($"Content/Row(Clone)/Match/HomeName: {name}", awayLeg);
            Assert.Contains($"Match/Aggregate: Aggregate {home} : {away}", awayLeg);
            Assert.Contains("Canvas/PanelPlayerInfo/Challenge/Text: PLAY", awayLeg);
            Assert.Contains("PanelResult/Score: 0 : 3", awayLeg);
            // The professional's wallet before the profile opens moves by 100 either way. The away
            // leg's 0:3 goes to the challenger, so the aggregate is (home + 3) : away; a 2:1 home
            // leg gives 5:1 and leaves the professional 100 down, and only away > home + 3 leaves
            // it 100 up.
            Assert.Equal(int.Parse(Wallet(awayLeg.Split("PanelPlayerInfo")[0])) + (away > home + 3 ? 100 : -100), int.Parse(Wallet(awayLeg)));
            Assert.Contains($"Match/Aggregate: {home + 3} : {away}", settled);
            // The challenger staked all 100 coins, so winning the aggregate pays 200 and losing
            // leaves 0.
            Assert.Equal(home + 3 > away ? "200" : "0", Wallet(settled));
        }

        // Frames run until the log has shown the line, then the server is cut off for a while; the next start is a new process.
        static void CutOffAt(GameHost host, string line)
        {
            var log = string.Empty;
            // Runs at most 600 frames of 0.01 s, six seconds of game time; if the line never
            // shows, the cut-off still happens after them.
            for (int frame = 0; frame < 600 && !log.Contains(line); frame++) log += host.Execute("wait 0.01");
            HostRun.Execute(host, "server off", "wait 3", "server on");
            // Resets the client so the next run starts with a fresh one.
            ParseClient.Reset();
        }

        // The server is cut off as the career loads after the leg, just before the leg's result goes up: the result
        // stays on the device and goes with the next start, so the challenge (and its stake) is not lost.
        [Fact]
        public void ALegsResultWhoseUploadFailedGoesWithTheNextStart()
        {
            var dir = HostRun.WithCoins(100);
            // Pins the client clock to noon UTC of today for this in-process host.
            ParseClient.Clock = () => DateTime.UtcNow.Date.AddHours(12);
            // ToFind is passed without its ToMenu prefix, followed by the kaiser challenge given
            // up at once.
            var (host, _) = HostRun.InProcess(dir, ToFind.Skip(HostRun.ToMenu.Length).ToArray(), Search("kaiser"), $"tap {Row} Press", "wait 1",
                "tap Canvas/PanelPlayerInfo/Challenge Press", "wait 5", "tap Canvas/ButtonPause Press", "tap Canvas/PanelPause/ButtonGiveUp Press",
                "wait 3", "tap Canvas/ButtonNext Press");
            CutOffAt(host, "RoutineSaveLastMatch Ended");
            var next = HostRun.Run(dir, ToChallenges, "show");

            // The leg's row on the challenges page shows that the result reached the server at the
            // next start.
            Assert.Contains("Content/Row(Clone)/Match/AwayName: Kaiser_5", next);
        }

        // The seeded professional's challenge, finished and won at home (2:1, then 3:0 away), waits for its claim. The
        // server is cut off once the challenges are read: the claim can't be saved and pays nothing; the next start pays it.
        [Fact]
        public void AWonChallengesClaimThatCouldNotBeSavedIsPaidOnceOnTheNextStart()
        {
            var dir = HostRun.WithCoins(0);
            string pro = HostRun.Noon + " --device seeded-pro-device";
            // The professional's wallet after a three-second start, the base the payout is
            // compared with.
            var before = int.Parse(Wallet(HostRun.RunWith(pro, dir, "wait 3", "show")));
            var store = HostRun.Store(dir);
            // Rewrites the seeded challenge into a finished one with both legs: the home match is
            // copied in as the away match under its own objectId, and the two players are set to
            // fixed ids.
            var challenge = store["classes"]["Challanges"]["chl0000001"];
            challenge["HomePlayer"]["objectId"] = "plA1000001";
            challenge["AwayPlayer"]["objectId"] = "plA2000001";
            challenge["AwayMatch"] = challenge["HomeMatch"].DeepClone();
            challenge["AwayMatch"]["objectId"] = "mtA1000008";
            challenge["IsFinished"] = true;
            // The edited store is written back before the host below starts, so that start reads
            // it.
            File.WriteAllText(Path.Combine(dir, "parse-server.json"), store.ToString());
            ParseClient.Clock = () => DateTime.UtcNow.Date.AddHours(12);
            HostRun.NewProcess();
            // Started directly rather than through a run, so CutOffAt can cut the server while
            // this start is still reading challenges.
            var host = new GameHost(dir) { DeviceId = "seeded-pro-device" };
            host.Start();
            CutOffAt(host, "SynChallenges started");
            var settled = HostRun.RunWith(pro, dir, ToChallenges, "show");

            Assert.Contains("Match/Aggregate: 5 : 1", settled);
            // The claim is paid once: 200 over the wallet before, not 400.
            Assert.Equal(before + 200, int.Parse(Wallet(settled)));
        }

        [Fact]
        public void AChallengeUnansweredForAWeekIsRemovedAndItsStakeReturnedOnce()
        {
            var dir = HostRun.WithCoins(100);
            // Sets the clock eight days on, at noon, a day past the week.
            string later = "--clock " + DateTime.UtcNow.AddDays(8).ToString("yyyy-MM-dd") + "T12:00";
            var sent = HostRun.Run(dir, ToFind, Challenge("kaiser", true), "show");
            var refunded = HostRun.RunWith(later, dir, ToChallenges, "show");
            // A second start on the later clock checks that the refund is not paid again.
            var again = HostRun.RunWith(later, dir, ToChallenges, "show");

            Assert.Equal("0", Wallet(sent));
            Assert.Equal("100", Wallet(refunded));
            Assert.DoesNotContain("Row(Clone)", refunded);
            // One challenge is left in the store; the one sent here is gone.
            Assert.Single(HostRun.Store(dir)["classes"]["Challanges"]);
            Assert.Equal("100", Wallet(again));
        }

        [Fact]
        public void TheWeeksMatchesAreShownKeptForLaterAndOneStartsAMatchOfTheWeekGame()
        {
            var dir = HostRun.WithCoins(0);
            var output = HostRun.Run(dir, HostRun.ToMenu,
                "tap Canvas/PanelMain/Tabs/Play Press", "wait 1", "show", "tap Canvas/PanelMain/Pages/Play/MatchesOfTheWeek Press",
                "wait 1", "show", "tap Canvas/PanelMOTW/Row2/Away Press", "tap Canvas/PanelMOTW/ButtonStart Press", "wait 3", "show");
            // Starts with the server off, yet the Play tab still shows the week matches from the
            // run before.
            var offline = HostRun.Run(dir, "server off", "wait 3", "tap Canvas/PanelMain/Tabs/Play Press", "wait 1", "show");
            var screens = output.Split("Scene: ");

            Assert.Contains("Pages/Play/MatchesOfTheWeek/Body/Row1/HomeName: Brazil", screens[1]);
            Assert.Contains("Pages/Play/MatchesOfTheWeek/Body/Row2/AwayName: Spain", screens[1]);
            Assert.Contains("Canvas/PanelMOTW/Row1/Away/Name: Georgia", screens[2]);
            Assert.Contains("Canvas/PanelMOTW/Row2/Home/Name: Argentina", screens[2]);
            Assert.StartsWith("Game", screens[3]);
            // Choosing Row2's away side, Spain, puts Spa on the game's Home label and Argentina's
            // Arg on Away.
            Assert.Contains("Canvas/Home: Spa", screens[3]);
            Assert.Contains("Canvas/Away: Arg", screens[3]);
            Assert.Contains("MatchesOfTheWeek/Body/Row1/HomeName: Brazil", offline);
        }

        // A week match whose home team the game doesn't know is dropped: the other one shows, or with none left the
        // last ones shown.
        [Fact]
        public void AWeekMatchWithAnUnknownHomeTeamIsDroppedAndTheRestShows()
        {
            var dir = HostRun.ReturningPlayer();
            var store = Path.Combine(dir, "parse-server.json");
            // Points the engine at the directory and fetches the config, so the store file exists
            // before Week edits it.
            EngineHost.Configure(dir);
            ParseClient.Reset();
            ParseConfig.GetAsync(); // the server's store, seeded (the stand-in answers at once)
            string Week(params string[] homeAway)
            {
                var file = JObject.Parse(File.ReadAllText(store));
                var week = new JObject(); // the newest first
                for (int i = 0; i < homeAway.Length / 2; i++)
                    week["wk" + i] = new JObject { ["objectId"] = "wk" + i, ["HomePlayer"] = homeAway[2 * i], ["AwayPlayer"] = homeAway[2 * i + 1], ["createdAt"] = $"2016-01-0{9 - i}T12:00:00.000Z" };
                file["classes"]["WeekMatches"] = week;
                File.WriteAllText(store, file.ToString());
                // Resets the client so the next run reads the edited file.
                ParseClient.Reset();
                return HostRun.InProcess(dir, "tap Canvas/PanelMain/Tabs/Play Press", "wait 1", "show").output;
            }

            // The unknown home team comes first, then last, then alone. The first two weeks show
            // only Brazil v Georgia; the third has nothing left, so the Brazil v Georgia shown by
            // the previous call stays, which depends on the calls running in this order.
            foreach (var week in new[] { Week("Nowhere", "Spain", "Brazil", "Georgia"), Week("Brazil", "Georgia", "Nowhere", "Spain"), Week("Nowhere", "Spain") })
            {
                Assert.Contains("MatchesOfTheWeek/Body/Row1/HomeName: Brazil", week);
                Assert.Contains("MatchesOfTheWeek/Body/Row1/AwayName: Georgia", week);
                Assert.DoesNotContain("MatchesOfTheWeek/Body/Row2", week);
                Assert.DoesNotContain("Exception:", week);
            }
        }

        [Fact]
        public void TheAggregateAddsEachSidesGoalsOverBothLegsAndCountsTheAwayLegAsPlayed()
        {
            EngineHost.Configure(HostRun.NewDataDir());
            // The away leg's sides swap, so with a 2:1 home leg and the flag true with 3:1, the
            // aggregate is home 2 + 1 = 3 and away 1 + 3 = 4.
            var finished = new ChallangeMatch("Home", "Away", 2, 1, true, 3, 1);
            var unplayed = new ChallangeMatch("Home", "Away", 2, 1, false, 0, 0);
            var pending = new ChallangeMatch("Home", "Away", 2, 1, false, 0, 0);
            // Kept before the away leg with the 0:3 that stands if the player quits, then read back and played 4:0.
            pending.AwayMatch = new CareerMatch { HomeScore = 0, AwayScore = 3 };
            // Once AwayMatch is set, its 0:3 counts for the home side: 2 + 3 = 5.
            Assert.Equal(5, pending.Aggregate.HomeScore);
            // A round trip through the text form keeps AwayMatch, so the played leg can overwrite
            // its 0:3.
            var played = Utils.ToObject<ChallangeMatch>(pending.ToString());
            played.AwayMatch.HomeScore = 4;
            played.AwayMatch.AwayScore = 0;

            Assert.Equal((3, 4), (finished.Aggregate.HomeScore, finished.Aggregate.AwayScore));
            Assert.Equal((0, 0), (unplayed.Aggregate.HomeScore, unplayed.Aggregate.AwayScore));
            // A 4:0 away leg gives home 2 + 0 = 2 and away 1 + 4 = 5; the unplayed match without
            // an AwayMatch stays 0:0 despite its 2:1.
            Assert.Equal((2, 5), (played.Aggregate.HomeScore, played.Aggregate.AwayScore));
        }

        [Fact]
        public void LeagueNamesAndTheTreesIndexesTurnIntoEachOtherAndAMalformedNameThrows()
        {
            // Case and a trailing dot are ignored for masterleague, which is index 1.
            Assert.Equal(1, Utils.LeagueNameIntoNumber("masterleague"));
            Assert.Equal(1, Utils.LeagueNameIntoNumber("MASTERLEAGUE."));
            // Every index from 1 to 15 round-trips through its name.
            for (int index = 1; index < 16; index++)
                Assert.Equal(index, Utils.LeagueNameIntoNumber(Utils.LeagueNumberIntoName(index)));
            Assert.Equal(4, Utils.LeagueNameIntoNumber("A.3"));
            // A name without a number and a number that is not numeric throw different exceptions.
            Assert.Throws<IndexOutOfRangeException>(() => Utils.LeagueNameIntoNumber("A"));
            Assert.Throws<FormatException>(() => Utils.LeagueNameIntoNumber("A.x"));
        }
    }
}
