/*
 * Starts matches in this process, either as the Kickoff panel would or through the menu's
 * QuickPlay. Checks scoring, the end of a match, boosts, stamina, the opponent's controller and
 * giving up. Each test resets the game's statics first, then drives the host with commands and
 * reads the screen text it returns, or reaches into the scene's objects and AppData directly.
 * Difficulty changes on the shared AppData settings are put back in finally blocks, because later
 * tests in this process see the same settings.
 */
using System.Linq;
using Allemex.Minifootball;
using Allemex.Minifootball.Game;
using Allemex.Minifootball.Model;
using MiniFootball.Host;
using UnityEngine;
using Xunit;

namespace MiniFootball.Tests
{
    // Matches started as the Kickoff panel starts them (MatchData in Transistor, then the Game scene), in-process.
    public class MatchTests
    {
        public MatchTests() => HostRun.NewProcess(); // no career left behind by another in-process start

        /// <summary>
        /// Each start uses a fresh data folder and the first two teams of league 0. The stage is
        /// named after the mode unless one is given, and 4.5 s of waiting brings the match up to
        /// kick-off.
        /// </summary>
        static GameHost StartMatch(GameMode mode = GameMode.VsAi, int seconds = 30, string stage = null)
        {
            var host = new GameHost(HostRun.NewDataDir());
            host.Start();
            Transistor.Instance.InitializeMatchData(new MatchData
            {
                Player1 = AppData.Leagues[0].Teams[0],
                Player2 = AppData.Leagues[0].Teams[1],
                CurrentStageName = stage ?? mode.ToString(),
                GameMode = mode,
                Time = seconds,
                StadiumIndexes = new[] { 1, 2 },
            });
            EngineHost.LoadScene("Game");
            host.Execute("wait 4.5");
            return host;
        }

        // The ball put into a goal-line trigger (x > 0: the away goal).
        static string Shoot(GameHost host, float x)
        {
            // Moves the ball, then lets a tenth of a second pass before reading the screen, so the
            // goal's trigger has time to fire.
            GameHost.Find("Ball").transform.position = new Vector3(x, 3, 0);
            host.Execute("wait 0.1");
            return host.Execute("show");
        }

        /// <summary>
        /// Looked up anew on each use, so it follows the scene currently loaded.
        /// </summary>
        static ActionController Home => GameHost.Find("Player1").GetComponent<ActionController>();

        [Fact]
        public void AMatchPlaysToItsEndAndTheFinalSceneShowsTheResultAndKeepsTheStatistics()
        {
            int games = AppData.LocalStatistics.Games;
            var host = StartMatch(seconds: 5);
            // Holding right keeps the home player moving through the five seconds of play and the
            // three after the end.
            host.Execute("tap Player1 set_TouchRight true");
            var log = host.Execute("wait 8");
            var final = host.Execute("show");

            Assert.DoesNotContain("Exception", log);
            Assert.Contains("Scene: Final", final);
            Assert.Contains("Canvas/PanelResult/HomeName: " + AppData.Leagues[0].Teams[0].Name, final);
            Assert.Contains("Canvas/PanelResult/Statistics/Possession/Home: ", final);
            Assert.Equal(games + 1, AppData.LocalStatistics.Games);
            Assert.Contains("\"Games\":" + (games + 1), PlayerPrefs.GetString("localstatisticskey"));
            Assert.Equal("[6]", PlayerPrefs.GetString("playedstadiumindex"));
        }

        [Fact]
        public void TheBallInTheRightGoalRaisesTheHomeScoreOnceAndAHatTrickUnlocks()
        {
            var host = StartMatch();
            Assert.Contains("Canvas/Score: 1:0", Shoot(host, 102));
            // A second ball in the goal before the restart doesn't count.
            Assert.Contains("Canvas/Score: 1:0", Shoot(host, 103));
            host.Execute("wait 1.5");
            // 1.5 s after the goal the ball is back at the centre for the restart.
            Assert.Contains("Ball at (0.00", host.Execute("show"));

            Shoot(host, 102);
            host.Execute("wait 1.5");
            Assert.Contains("Canvas/Score: 3:0", Shoot(host, 102));
            // The three home goals unlock the achievement at index 3 of the catalog.
            Assert.True(AppData.Achievements.Catalog[3].IsUnlocked);
        }

        [Fact]
        public void ABoostFromTheCareersInventoryRaisesTheStatForItsDurationThenRestoresIt()
        {
            // Goes through the menu for a returning player, whose career inventory supplies the
            // boost buttons.
            var (host, _) = HostRun.InProcess(HostRun.ReturningPlayer(), HostRun.QuickPlay);
            float speed = Home.startSpeed;
            host.Execute("tap Canvas/BoostButtons/Speed Press");
            float boosted = Home.maxSpeed;
            host.Execute("tap Canvas/BoostButtons/Jump Press"); // another boost: the one in use stays off
            // A second Speed tap while the boost runs uses no second boost, as the count of 4
            // below shows.
            host.Execute("tap Canvas/BoostButtons/Speed Press");
            host.Execute("wait 5");
            Assert.Equal(boosted, Home.maxSpeed);
            var screen = host.Execute("wait 5.5") + host.Execute("show");

            Assert.True(boosted > speed);
            Assert.Equal(speed, Home.startSpeed);
            // Only lower than boosted, not equal to speed: stamina spent in the match also lowers
            // maxSpeed.
            Assert.True(Home.maxSpeed < boosted);
            Assert.Contains("Canvas/BoostButtons/Speed/Count: 4", screen);
            Assert.Equal(4, AppData.Career.Player.Inventory.Boost.Catalog.Count(b => b.Name == "Speed"));
        }

        [Fact]
        public void TheOpponentControllerFollowsTheModeAndTheDifficulty()
        {
            var settings = AppData.GameData.Settings;
            int kept = settings.GameDifficultyModeIndex;
            try
            {
                // In VsAi, difficulty 0 gives AiControllerDumb and difficulty 5 gives
                // AiControllerLegendary; VsPlayer gives a PlayerController and Friendly gives
                // AiControllerCareer.
                foreach (var (mode, difficulty, controller) in new[] {
                    (GameMode.VsAi, 0, typeof(AiControllerDumb)), (GameMode.VsAi, 5, typeof(AiControllerLegendary)),
                    (GameMode.VsPlayer, 0, typeof(PlayerController)), (GameMode.Friendly, 0, typeof(AiControllerCareer)) })
                {
                    settings.GameDifficultyModeIndex = difficulty;
                    StartMatch(mode);
                    Assert.Equal(controller, GameHost.Find("Player2").GetComponent<ActionController>().GetType());
                }
            }
            finally { settings.GameDifficultyModeIndex = kept; }
        }

        // The AI goes over or round the ball and attacks; it doesn't put the ball into its own goal.
        [Fact]
        public void ALegendaryOpponentBeatsAnIdleHomePlayer()
        {
            var settings = AppData.GameData.Settings;
            int kept = settings.GameDifficultyModeIndex;
            try
            {
                settings.GameDifficultyModeIndex = 5;
                // A fixed seed makes the AI's random choices repeat from run to run.
                UnityEngine.Random.InitState(1);
                var host = StartMatch(seconds: 30);
                // 45 s cover the kick-off, the 30 s of play and the way to the result panel.
                host.Execute("wait 45");
                var score = System.Text.RegularExpressions.Regex.Match(host.Execute("show"), @"PanelResult/Score: (\d+) : (\d+)");

                Assert.True(score.Success);
                Assert.True(int.Parse(score.Groups[2].Value) > int.Parse(score.Groups[1].Value), score.Value);
            }
            finally { settings.GameDifficultyModeIndex = kept; }
        }

        [Fact]
        public void APlayOffDrawGoesToAGoldenGoalAndAGroupMatchDoesNot()
        {
            // In a 2 s final, at 3 s the 0:0 draw goes on into Extra time, and the next goal ends
            // it 1:0.
            var host = StartMatch(GameMode.WorldCup, 2, "Final");
            host.Execute("wait 3");
            Assert.Contains("Canvas/TimerDown/Time: Extra", host.Execute("show"));
            Shoot(host, 102);
            host.Execute("wait 2.5");
            Assert.Contains("Canvas/PanelResult/Score: 1 : 0", host.Execute("show"));

            host = StartMatch(GameMode.WorldCup, 2, "Group Stage");
            // The group stage match ends 0:0 and reaches the Final scene without extra time.
            host.Execute("wait 5.1");
            Assert.Contains("Scene: Final", host.Execute("show"));
        }

        [Fact]
        public void GivingUpFromThePauseEndsTheMatchLostZeroThree()
        {
            var host = StartMatch();
            Shoot(host, 102);
            host.Execute("wait 1.5");
            host.Execute("tap Canvas/ButtonPause Press");
            var paused = host.Execute("show");
            host.Execute("wait 2");
            // Pausing freezes the match: two seconds later the screen reads the same.
            Assert.Equal(paused, host.Execute("show"));
            host.Execute("tap \"Main Camera\" OnApplicationPause true"); // the app goes to the background
            host.Execute("wait 2");
            Assert.Equal(paused, host.Execute("show"));
            host.Execute("tap Canvas/PanelPause/ButtonGiveUp Press");
            host.Execute("wait 2.5");
            var final = host.Execute("show");

            // Giving up loses 0:3 even though the home side was leading 1:0.
            Assert.Contains("Canvas/PanelResult/Score: 0 : 3", final);
            Assert.Contains("Canvas/PanelResult/Result: You Lose!", final);
        }

        // A touch of the ball in a jump pushes the player back at the push's own speed, not at his full speed.
        [Fact]
        public void APlayerWhoTouchesTheBallInAJumpIsPushedBackSlowerThanHeRuns()
        {
            var host = StartMatch();
            GameHost.Find("Player2").GetComponent<ActionController>().enabled = false;
            host.Execute("wait 2");
            var body = GameHost.Find("Player1").GetComponent<Rigidbody2D>();
            host.Execute("tap Player1 set_TouchJump true");
            host.Execute("tap Player1 set_TouchJump false");
            // Right after the jump, the ball is put 2.4 units to the player's right, so he touches
            // it in the air.
            GameHost.Find("Ball").transform.position = body.transform.position + new Vector3(2.4f, 0, 0);
            host.Execute("wait 0.05");

            // A negative x velocity means he is pushed back. Keeping it between 1 and maxSpeed - 1
            // means he still moves, but slower than his full speed.
            Assert.InRange(-body.velocity.x, 1, Home.maxSpeed - 1);
        }

        [Fact]
        public void StaminaRunsDownAndLowersTheStats()
        {
            var host = StartMatch(seconds: 10);
            host.Execute("wait 5");
            var home = Home;
            // Stats scale from MinStatsPercent at stamina 0 up to the full start value at 100;
            // e.g. with MinStatsPercent 0.5 and stamina 80, 0.5 + 0.5 × 0.8 = 0.9 of the start
            // values.
            float coefficient = AppData.GameData.GameParams.MinStatsPercent + (1 - AppData.GameData.GameParams.MinStatsPercent) * home.currentStamina / 100;

            Assert.True(home.currentStamina < 100);
            Assert.Equal(home.startSpeed * coefficient, home.maxSpeed, 3);
            Assert.Equal(home.startJump * coefficient, home.jump, 3);
            Assert.True(home.shoot < home.startShoot);
        }
    }
}
