/*
 * Checks achievements, language, settings, statistics and the saved catalogues, partly through the
 * command host and partly by calling the game's static data directly. Tests that read AppData,
 * PlayerPrefs or scene objects after a run use InProcess so those objects are still reachable, and
 * HostRun.NewProcess is called between saving and reading so the reads test what was kept.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Allemex.Minifootball;
using Allemex.Minifootball.Controller.Common;
using Allemex.Minifootball.Game;
using MiniFootball.Host;
using UnityEngine;
using Xunit;

namespace MiniFootball.Tests
{
    // Achievements, settings and language, statistics.
    public class SettingsTests
    {
        const string Page = "tap Canvas/PanelMain/Pages/Settings/";

        [Fact]
        public void AGoalInAFirstMatchUnlocksItsAchievementOnceShowsThePopupAndPaysTheAwardOnce()
        {
            // Short matches and quick play: two goals are scored, and waiting 35 seconds runs out
            // the 30-second match to the Final scene.
            var (host, output) = HostRun.InProcess(HostRun.ReturningPlayer(), HostRun.ShortMatches, HostRun.QuickPlay);
            var goal = HostRun.Goal(host);
            output += goal + HostRun.Goal(host) + host.Execute("wait 35");
            var final = host.Execute("show");
            // Coins just before the big popup's Ok, so paid is what that tap alone added.
            int coins = AppData.LocalWallet.Coins;
            var claimed = host.Execute("tap Achievements/PopupBig/Ok Press") + host.Execute("show");
            int paid = AppData.LocalWallet.Coins - coins;
            // Dismisses any further big popups, at most five taps, so the wallet check below sees
            // every unlock.
            for (int i = 0; i < 5 && GameHost.Find("Achievements/PopupBig").activeSelf; i++) host.Execute("tap Achievements/PopupBig/Ok Press");

            Assert.Contains("Achievements/PopupSmall/Description: Score your first goal. Reward: 50 coins.", goal);
            // Two goals are scored, yet the First Goal unlock is logged only once.
            Assert.Single(Regex.Matches(output + final, "Achievment Unlock, action=First Goal"));
            Assert.Contains("Scene: Final", final);
            Assert.Contains("Achievements/PopupBig/Description: Score your first goal. Reward: 50 coins.", final);
            Assert.Equal(50, paid);
            Assert.DoesNotContain("PopupBig/Description: Score your first goal", claimed);
            // The wallet holds exactly the awards of all unlocked achievements, and the same sum
            // is saved in localcreditkey.
            Assert.Equal(AppData.Achievements.Catalog.Where(a => a.IsUnlocked).Sum(a => a.Award), AppData.LocalWallet.Coins);
            Assert.Contains("{\"Coins\":" + AppData.LocalWallet.Coins + "}", PlayerPrefs.GetString("localcreditkey"));
            Assert.DoesNotContain("Exception", output + final + claimed);
        }

        [Fact]
        public void TheLanguageChosenReloadsTheMenuInItAndIsKept()
        {
            var dir = HostRun.ReturningPlayer();
            var chosen = HostRun.Run(dir, HostRun.ToMenu, "tap Canvas/PanelMain/Tabs/Settings Press", Page + "Language Press", "wait 0.5",
                "tap Canvas/PanelLanguage/ka_ge Press", "tap Canvas/PanelLanguage/Confirm Press", "wait 3", "show");
            // The second start still opens in the chosen language, and its Next steps the language
            // on; splitting on the menu header gives one piece per menu show.
            var restarted = HostRun.Run(dir, HostRun.ToMenu, "show", Page + "Language/Next Press", "wait 3", "show").Split("Scene: Menu");

            Assert.Contains("Settings/Language/Text: ქართული", chosen);
            Assert.Contains("CareerLeagueTable/Body/Qualify/Text: შესარჩევი", chosen);
            Assert.Contains("Settings/Sound/Value: ეფექტები და მუსიკა", restarted[1]);
            // After Next the menu is reloaded in English.
            Assert.Contains("CareerLeagueTable/Body/Qualify/Text: Qualification", restarted[2]);
            Assert.Contains("Settings/Language/Text: English", restarted[2]);
        }

        [Fact]
        public void SettingsChangedAreKeptAfterARestartAndReachTheNextMatchAndItsReplay()
        {
            var dir = HostRun.ReturningPlayer();
            // Steps difficulty one back, radar one on and sound one back, and picks stadium item 6
            // and ball item 2; this run ends, so only the kept settings reach the next start.
            HostRun.Run(dir, HostRun.ToMenu, HostRun.ShortMatches,
                Page + "Difficulty/Previous Press", Page + "Radar/Next Press", Page + "Sound/Previous Press", Page + "CustomizeStadium Press", "wait 0.5",
                "tap Canvas/PanelStadium/Stadium OnItemClick 6", "tap Canvas/PanelStadium/Tabs/Ball Press", "wait 0.5", "tap Canvas/PanelStadium/Ball OnItemClick 2");
            var (host, menu) = HostRun.InProcess(dir, "show");
            // Read before quick play, while the menu's sound setting applies.
            bool music = SoundController.Instance.sourceMusic.isPlaying;
            HostRun.Execute(host, HostRun.QuickPlay);

            Assert.Contains("Settings/MatchTime/Value: 30 Seconds", menu);
            Assert.Contains("Settings/Difficulty/Value: Legendary", menu);
            Assert.Contains("Settings/Sound/Value: Off", menu);
            Assert.False(music);
            Assert.Equal(30, Transistor.Instance.MatchData.Time);
            Assert.IsType<AiControllerLegendary>(GameHost.Find("Player2").GetComponent<ActionController>());
            // Radar stepped once from its default leaves no radar in the match.
            Assert.Null(GameHost.Find("Canvas/Radar"));
            Assert.Equal("Matchball_3", GameHost.Find("Ball").GetComponent<SpriteRenderer>().sprite.name);
            Assert.Equal("[6]", PlayerPrefs.GetString("playedstadiumindex"));
            Assert.Equal("Field_1", GameHost.Find("StadiumNew/Field/Tile0").GetComponent<SpriteRenderer>().sprite?.name);
            Assert.Equal("Sky_2", GameHost.Find("StadiumNew/Sky").GetComponent<SpriteRenderer>().sprite?.name);
            // 35 seconds outlasts the 30-second match, and Restart replays it with the same
            // Legendary difficulty.
            var replay = HostRun.Execute(host, "wait 35", "tap Canvas/ButtonRestart Press", "wait 1", "show");
            Assert.Contains("Scene: Game", replay);
            Assert.Equal(Difficulty.Legendary, Transistor.Instance.MatchData.Difficulty);
        }

        [Fact]
        public void StatisticsAfterAWinShowOneGameAndOneWin()
        {
            var (host, _) = HostRun.InProcess(HostRun.ReturningPlayer(), HostRun.ShortMatches, HostRun.QuickPlay);
            HostRun.Goal(host);
            var screen = HostRun.Execute(host, "wait 35", "tap Canvas/ButtonBack Press", HostRun.ToMenu, "tap Canvas/ProfileBar Press", "wait 1",
                HostRun.Settle, "wait 0.5", "tap Canvas/PanelProfile/Statistics Press", "wait 1", "show");

            Assert.Contains("Statistics/Games/Value: 1", screen);
            Assert.Contains("Statistics/Wins/Value: 1", screen);
            Assert.Contains("Statistics/Loose/Value: 0", screen);
            Assert.Contains("Statistics/GoalsF/Value: 1", screen);
            Assert.Contains("Statistics/Trophies/Viewport/Content/Item(Clone)/Title: World Cup", screen);
        }

        [Fact]
        public void SettingsStepThroughTheirValuesAndWrapBothWays()
        {
            // From index 0 (30 seconds), one step back wraps to the last value, 180, and one step
            // forward wraps back to 30. One step back from the default difficulty is Legendary,
            // two language steps come back to en_us, and four sound steps end on Fx.
            var settings = new Settings { MatchTimeIndex = 0 };
            settings.ChangeMatchTime(false);
            int last = settings.CurrentMatchTime;
            settings.ChangeMatchTime(true);
            settings.ChangeDifficultyMode(false);
            settings.ChangeLanguage(true);
            settings.ChangeLanguage(true);
            for (int i = 0; i < 4; i++) settings.ChangeSoundMode(true);

            Assert.Equal(180, last);
            Assert.Equal(30, settings.CurrentMatchTime);
            Assert.Equal(Difficulty.Legendary, settings.CurrentDifficultyMode);
            Assert.Equal(Language.en_us, settings.Language);
            Assert.Equal(SoundMode.Fx, settings.CurrentSoundMode);
        }

        [Fact]
        public void KeptUnlocksMergeIntoTheCatalogueAndABrokenSaveFallsBackToIt()
        {
            EngineHost.Configure(HostRun.NewDataDir());
            HostRun.NewProcess();
            // A kept catalogue with an Id the game doesn't have (Gone), a locked FirstGoal and an
            // unlocked Hattric.
            PlayerPrefs.SetString("achievmentskey", "{\"Catalog\":[{\"Id\":\"Gone\",\"IsUnlocked\":true},{\"Id\":\"FirstGoal\"},{\"Id\":\"Hattric\",\"IsUnlocked\":true}]}");
            var merged = AppData.Achievements;
            HostRun.NewProcess();
            // Truncated JSON.
            PlayerPrefs.SetString("achievmentskey", "{\"Catalog\":[");
            var fresh = AppData.Achievements;

            // The merge keeps the game's 43 entries: Gone is dropped and only Hattric is unlocked.
            Assert.Equal(43, merged.AchievementsNumber);
            Assert.Equal(new[] { "Hattric" }, merged.Catalog.Where(a => a.IsUnlocked).Select(a => a.Id));
            // The broken save gives the full catalogue with nothing unlocked, and its key is
            // deleted.
            Assert.Equal(43, fresh.AchievementsNumber);
            Assert.Equal(0, fresh.UnlockedAchievmentsNumber);
            Assert.False(PlayerPrefs.HasKey("achievmentskey"));
        }

        [Fact]
        public void HintsTrophiesAndAchievementsKeepToTheirOwnKeys()
        {
            EngineHost.Configure(HostRun.NewDataDir());
            HostRun.NewProcess();
            // Each store writes its own key, and after the restart each reads back its own value:
            // index 3 is Hattric, trophy 0 counts 1, and the Profile hint stays current.
            AppData.Achievements.Unlock(3);
            AppData.Trophies.Unlock(0);
            var hints = new HintModelController(new HintData());
            hints.SetPreferencesManager(PreferencesManager.Instance);
            hints.SetHint(Hint.Profile);
            HostRun.NewProcess();

            Assert.Equal(new[] { "Hattric" }, AppData.Achievements.Catalog.Where(a => a.IsUnlocked).Select(a => a.Id));
            Assert.Equal(1, AppData.Trophies.Catalog[0].Number);
            Assert.True(hints.HintIsAvailable());
            Assert.Equal(Hint.Profile, hints.CurrentHint);
        }
    }
}
