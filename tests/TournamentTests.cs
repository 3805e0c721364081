/*
 * These tests run the cup menus in an in-process game host, tapping the same paths a player taps.
 * They then read the cup's saved state back from PlayerPrefs by its key and compare it with the
 * text the screen shows. Tests that reuse one data folder start the same cup a second time to
 * check that progress is kept or that a finished cup is replaced. The last three tests build Stage
 * and Group objects directly to check promotion order, play-off pairing and simulated score
 * bounds.
 */
using System.Collections.Generic;
using System.Linq;
using Allemex.Minifootball;
using Allemex.Minifootball.Model;
using MiniFootball.Host;
using UnityEngine;
using Xunit;
using Cup = Allemex.Minifootball.Tournament.Tournament;

namespace MiniFootball.Tests
{
    public class TournamentTests
    {
        // From the menu, as a player does: matches of 30 s, the Play tab's AllTournaments, then the cup's tile.
        static GameHost StartCup(string dir, GameMode mode) => HostRun.InProcess(dir, HostRun.ShortMatches, "tap Canvas/PanelMain/Tabs/Play Press", "tap Canvas/PanelMain/Pages/Play/AllTournaments Press", "wait 1",
            $"tap Canvas/PanelTournaments/{mode} Press", "wait 2").host;

        // The cup's Play; the home team scores that many goals past a still opponent (none: it gives up, 0:3); at the end
        // the Final scene's Next goes back to the cup. Returns the cup's screen.
        static string Play(GameHost host, int goals)
        {
            // Each call starts from the cup's screen, so Play can be called again and again on one
            // host to play a cup match by match.
            host.Execute("tap Canvas/ButtonPlay Press");
            host.Execute("wait 4.5");
            for (int i = 0; i < goals; i++) HostRun.Goal(host);
            // A scoring run waits 35 s, longer than the 30 s ShortMatches length, so the match
            // ends on time. With no goals it gives up through the pause panel instead, which the
            // Play comment says counts as a 0:3 loss.
            HostRun.Execute(host, goals > 0 ? new[] { "wait 35" } : new[] { "tap Canvas/ButtonPause Press", "tap Canvas/PanelPause/ButtonGiveUp Press" }, "wait 2.5", "tap Canvas/ButtonNext Press", "wait 2");
            return host.Execute("show");
        }

        /// <summary>
        /// Deserializes the whole tournament stored under the given key, so the tests check
        /// persisted state and not only what is on screen.
        /// </summary>
        static Cup Saved(string key) => PlayerPrefs.GetString(key).ToObject<Cup>();

        [Fact]
        public void ACupStartedFromItsTileDrawsFullGroupsWithThePlayersTeam()
        {
            var dir = HostRun.ReturningPlayer();
            var screen = StartCup(dir, GameMode.WorldCup).Execute("show");
            var cup = Saved("tournamentworldcup");
            var next = PlayerPrefs.GetString("tournamentworldcupshort").ToObject<Match>();

            Assert.Equal("Germany", cup.UserTeamId);
            // 32 distinct ids across the first stage's groups means every slot is filled and no
            // team is drawn twice.
            Assert.Equal(32, cup.GetGroupsOfStage(0).SelectMany(g => g.Teams).Select(t => t.Id).Distinct().Count());
            Assert.Contains("Team/Name: Germany", screen);
            // The short key holds the user's next match, and the label is built from its two team
            // names.
            Assert.Contains("LabelNextMatch: Group Stage: " + next.HomePlayer.Name + " VS " + next.AwayPlayer.Name, screen);
            Assert.Contains("Germany", new[] { next.HomePlayer.Id, next.AwayPlayer.Id });
            // The last-active list ends with the cup started most recently.
            Assert.Equal(GameMode.WorldCup, PlayerPrefs.GetString("tournamentlastactive").ToObject<List<GameMode>>().Last());
            // A second cup in the same folder is saved under its own key with its own user team.
            StartCup(dir, GameMode.CopaAmerica);
            Assert.Equal("Brazil", Saved("tournamentcopaamericacup").UserTeamId);
        }

        [Fact]
        public void APlayedMatchAndTheSimulatedRoundCompleteTheRoundAndOrderTheTable()
        {
            var dir = HostRun.ReturningPlayer();
            var screen = Play(StartCup(dir, GameMode.Euro), 2);
            var cup = Saved("tournamenteuropeancup");
            // Single fails unless exactly one stage-0 match of the user's team is played after one
            // Play.
            var mine = cup.getMatchesByTeamIdAndStage(0, cup.UserTeamId).Single(m => m.IsPlayed);
            // Reads the Points values in the order the table shows them.
            var points = System.Text.RegularExpressions.Regex.Matches(screen, @"Points: (\d+)").Select(m => int.Parse(m.Groups[1].Value)).ToList();

            // Every group team has one game, so the other matches of the round were simulated
            // along with the user's.
            Assert.All(cup.GetGroupsOfStage(0).SelectMany(g => g.Teams), t => Assert.Equal(1, t.Statistics.Games));
            // The expected score depends on whether the user's team played at home or away.
            Assert.Equal(mine.HomePlayer.Id == cup.UserTeamId ? "2:0" : "0:2", mine.HomeScore + ":" + mine.AwayScore);
            Assert.Equal(points.OrderByDescending(p => p), points);
            Assert.Equal(4, points.Count);
            var next = PlayerPrefs.GetString("tournamenteuropeancupshort");
            StartCup(dir, GameMode.Euro);
            // Starting the same cup again resumes it, because the saved next match is unchanged.
            Assert.Equal(next, PlayerPrefs.GetString("tournamenteuropeancupshort"));
        }

        [Fact]
        public void WinningThroughToTheFinalAddsTheTrophyAndUnlocksTheCupsAchievement()
        {
            var host = StartCup(HostRun.ReturningPlayer(), GameMode.CopaAmerica);
            int before = AppData.Trophies.Catalog[(int)TrophieItem.CopaAmerica].Number;
            string screen = "";
            // Six matches, each won 3:0, carry the user's team through to the end of the cup.
            for (int i = 0; i < 6; i++) screen = Play(host, 3);
            var cup = Saved("tournamentcopaamericacup");

            // The Play button is hidden once the cup has no match left.
            Assert.False(GameHost.Find("Canvas/ButtonPlay").activeSelf);
            Assert.Equal(cup.UserTeamId, cup.GetChampion().Id);
            Assert.Contains("ChampionName: " + cup.GetChampion().Name, screen);
            Assert.Equal(before + 1, PlayerPrefs.GetString("trophieskey").ToObject<Trophies>().Catalog[(int)TrophieItem.CopaAmerica].Number);
            Assert.True(PlayerPrefs.GetString("achievmentskey").ToObject<Achievements>().Catalog[(int)AchievementItem.WinCopaAmerica].IsUnlocked);
            Assert.True(PlayerPrefs.GetString("tournamentcopaamericacupshort").ToObject<Match>().IsPlayed);
        }

        [Fact]
        public void LosingAKnockOutMatchEndsTheCupAndItsTileStartsANewOne()
        {
            var dir = HostRun.ReturningPlayer();
            var host = StartCup(dir, GameMode.Euro);
            // Three wins and then a give-up; per the test name, the fourth match is a knock-out
            // one.
            for (int i = 0; i < 3; i++) Play(host, 3);
            var screen = Play(host, 0);
            var cup = Saved("tournamenteuropeancup");

            Assert.False(GameHost.Find("Canvas/ButtonPlay").activeSelf);
            Assert.Contains("LabelNextMatch: Final Result: ", screen);
            Assert.True(cup.IsFinished);
            Assert.NotEqual(cup.UserTeamId, cup.GetChampion().Id);
            StartCup(dir, GameMode.Euro);
            // Stage 0 shows that the tile drew a new cup instead of reopening the finished one.
            Assert.Equal(0, Saved("tournamenteuropeancup").CurrentStage);
        }

        /// <summary>
        /// All four stats take one value, so a single number sets a team's strength.
        /// </summary>
        static Player Team(string id, int stat = 0, int win = 0, int goals = 0) =>
            new Player { Id = id, Stats = new Stats { Speed = stat, Shoot = stat, Jump = stat, Stamina = stat }, Statistics = new Statistics { Win = win, GoalsFor = goals } };

        [Fact]
        public void NextStageTeamsAreTheWinnersThenTheRunnersUpThenTheBestPlacedExtraTeams()
        {
            // team "gk": group g, k-th by points; goal difference g breaks the tie between the third-placed
            var stage = new Stage { Groups = Enumerable.Range(0, 3).Select(g => new Group { Teams = Enumerable.Range(0, 4).Select(k => Team("" + g + k, win: 3 - k, goals: g)).Reverse().ToArray() }).ToArray() };
            // Eight places from three groups means 3 winners, 3 runners-up and 2 thirds. The
            // thirds 02, 12 and 22 have goal difference 0, 1 and 2, so 22 and then 12 go through.
            var next = stage.GetNextStageTeams(8);

            Assert.Equal(new[] { "00", "10", "20", "01", "11", "21", "22", "12" }, next.Select(t => t.Id));
            // Teams go into the next stage with their Score reset to 0.
            Assert.All(next, t => Assert.Equal(0, t.Statistics.Score));
        }

        [Fact]
        public void TheFirstPlayOffRoundPairsEachWinnerWithTheRunnerUpOfTheNeighbourGroup()
        {
            // Ids are W0 to W7 followed by R0 to R7, so teams[i + 8] is the runner-up of group i.
            var teams = Enumerable.Range(0, 16).Select(i => Team((i < 8 ? "W" : "R") + i % 8)).ToArray();
            var stage = new Stage { Groups = Enumerable.Range(0, 8).Select(_ => new Group { Teams = new Player[2] }).ToArray() };
            var task = stage.GenerateFirstPlayOffStageGroups(teams);
            // The method returns an enumerator, and draining it runs the whole draw.
            while (task.MoveNext()) { }

            // Groups 0 and 1 swap runners-up, then groups 2 and 3, and so on.
            Assert.Equal(new[] { "W0-R1", "W1-R0", "W2-R3", "W3-R2", "W4-R5", "W5-R4", "W6-R7", "W7-R6" },
                stage.Groups.Select(g => g.Teams[0].Id + "-" + g.Teams[1].Id));
        }

        [Fact]
        public void SimulatedScoresStayWithinTheMaxScoreLimitsAndAFarStrongerTeamWins()
        {
            // Scores are random, so the bounds are checked over 300 runs.
            for (int n = 0; n < 300; n++)
            {
                // A new group each run keeps statistics from building up across runs.
                var group = new Group { Teams = new[] { Team("a", 50), Team("b", 52), Team("c"), Team("d", 99) } };
                group.SimulateMatches(null, false);
                foreach (var m in group.matches[0])
                {
                    int low = System.Math.Min(m.HomeScore, m.AwayScore), diff = System.Math.Abs(m.HomeScore - m.AwayScore);
                    // A draw limits both scores to DrawMaxScore. Otherwise the loser's score is
                    // limited to GroupLooserMaxScore and the margin to GroupWinnerMaxScoreOffSet.
                    Assert.True(diff == 0 ? low <= AppData.DrawMaxScore : low <= AppData.GroupLooserMaxScore && diff <= AppData.GroupWinnerMaxScoreOffSet);
                }
                Assert.All(group.Teams, t => Assert.Equal(1, t.Statistics.Games));
                var playOff = new Group { Teams = new[] { Team("weak"), Team("strong", 99) } };
                playOff.SimulateMatches(null, true);
                var final = playOff.matches[0][0];
                // The stronger team is second in Teams and plays away, so it must win by 1 up to
                // PlayOffWinnerMaxScoreOffSet.
                Assert.InRange(final.AwayScore - final.HomeScore, 1, AppData.PlayOffWinnerMaxScoreOffSet);
                Assert.InRange(final.HomeScore, 0, AppData.PlayOffLooserMaxScore);
            }
        }
    }
}
