using System.IO;
using System.Linq;
using System.Reflection;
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
        const string Settle = "tap Canvas/PanelCareerDialog/Back Press";
        const string Page = "tap Canvas/PanelMain/Pages/Settings/";

        // A player who chose Germany on an earlier start.
        static string ReturningPlayer()
        {
            var dir = HostRun.NewDataDir();
            File.WriteAllText(Path.Combine(dir, "PlayerPrefs.json"), "{\"favoriteteamkey\":\"[0,1]\"}");
            return dir;
        }

        // The game's statics as a new process finds them: AppData's caches empty, no cross-scene singleton yet.
        internal static void NewProcess()
        {
            var ads = SponsorPay.SponsorPayPluginMonoBehaviour.PluginInstance; // the ad plugin: no handlers, nothing requested
            foreach (var field in ads.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                field.SetValue(ads, field.FieldType.IsValueType ? System.Activator.CreateInstance(field.FieldType) : null);
            foreach (var field in typeof(AppData).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
                if (field.Name == "Instance" && !field.IsInitOnly && typeof(Object).IsAssignableFrom(field.FieldType)) field.SetValue(null, null);
            foreach (var field in typeof(AppData).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
                field.SetValue(null, field.Name == "_gameData" ? new GameSettings() : field.Name == "_qualificationDifficultyController"
                    ? new Allemex.Minifootball.ControllerModel.QualificationDifficultyController() : field.FieldType.IsValueType ? System.Activator.CreateInstance(field.FieldType) : null);
            AppData.DefaultActiveTournament = GameMode.CopaAmerica;
            AppData.CurrentStandAloneGameMode = GameMode.VsAi;
        }

        // A start in this process (the test moves the ball), up to the menu; the commands run in order.
        internal static (GameHost host, string output) Start(string dir, params string[] commands)
        {
            NewProcess();
            var host = new GameHost(dir);
            host.Start();
            return (host, Run(host, new[] { "wait 3", Settle, "wait 0.5" }.Concat(commands).ToArray()));
        }

        static string Run(GameHost host, params string[] commands) => string.Concat(commands.Select(host.Execute));

        static readonly string[] ShortMatches = { "tap Canvas/PanelMain/Tabs/Settings Press", Page + "MatchTime/Previous Press", Page + "MatchTime/Previous Press" };
        static readonly string[] QuickPlay = { "tap Canvas/PanelMain/Tabs/Play Press", "tap Canvas/PanelMain/Pages/Play/QuickPlay Press", "wait 0.5",
            "tap Canvas/PanelKickoff/ButtonStart Press", "wait 4.5" };

        // The opponent stands still; the ball goes into the away goal; the screen after it.
        static string Goal(GameHost host)
        {
            GameHost.Find("Player2").GetComponent<ActionController>().enabled = false;
            GameHost.Find("Ball").transform.position = new Vector3(102, 3, 0);
            return Run(host, "wait 0.1", "show", "wait 1.5");
        }

        [Fact]
        public void AGoalInAFirstMatchUnlocksItsAchievementOnceShowsThePopupAndPaysTheAwardOnce()
        {
            var (host, output) = Start(ReturningPlayer(), ShortMatches.Concat(QuickPlay).ToArray());
            var goal = Goal(host);
            output += goal + Goal(host) + Run(host, "wait 35");
            var final = host.Execute("show");
            int coins = AppData.LocalWallet.Coins;
            var claimed = host.Execute("tap Achievements/PopupBig/Ok Press") + host.Execute("show");
            int paid = AppData.LocalWallet.Coins - coins;
            for (int i = 0; i < 5 && GameHost.Find("Achievements/PopupBig").activeSelf; i++) host.Execute("tap Achievements/PopupBig/Ok Press");

            Assert.Contains("Achievements/PopupSmall/Description: Score your first goal. Reward: 50 coins.", goal);
            Assert.Single(Regex.Matches(output + final, "Achievment Unlock, action=First Goal"));
            Assert.Contains("Scene: Final", final);
            Assert.Contains("Achievements/PopupBig/Description: Score your first goal. Reward: 50 coins.", final);
            Assert.Equal(50, paid);
            Assert.DoesNotContain("PopupBig/Description: Score your first goal", claimed);
            Assert.Equal(AppData.Achievements.Catalog.Where(a => a.IsUnlocked).Sum(a => a.Award), AppData.LocalWallet.Coins);
            Assert.Contains("{\"Coins\":" + AppData.LocalWallet.Coins + "}", PlayerPrefs.GetString("localcreditkey"));
            Assert.DoesNotContain("Exception", output + final + claimed);
        }

        [Fact]
        public void TheLanguageChosenReloadsTheMenuInItAndIsKept()
        {
            var dir = ReturningPlayer();
            var chosen = HostRun.Run(dir, "wait 3", Settle, "wait 0.5", "tap Canvas/PanelMain/Tabs/Settings Press", Page + "Language Press", "wait 0.5",
                "tap Canvas/PanelLanguage/ka_ge Press", "tap Canvas/PanelLanguage/Confirm Press", "wait 3", "show");
            var restarted = HostRun.Run(dir, "wait 3", Settle, "wait 0.5", "show", Page + "Language/Next Press", "wait 3", "show").Split("Scene: Menu");

            Assert.Contains("Settings/Language/Text: ქართული", chosen);
            Assert.Contains("CareerLeagueTable/Body/Qualify/Text: შესარჩევი", chosen);
            Assert.Contains("Settings/Sound/Value: ეფექტები და მუსიკა", restarted[1]);
            Assert.Contains("CareerLeagueTable/Body/Qualify/Text: Qualification", restarted[2]);
            Assert.Contains("Settings/Language/Text: English", restarted[2]);
        }

        [Fact]
        public void SettingsChangedAreKeptAfterARestartAndReachTheNextMatch()
        {
            var dir = ReturningPlayer();
            HostRun.Run(dir, new[] { "wait 3", Settle, "wait 0.5" }.Concat(ShortMatches).Concat(new[] {
                Page + "Difficulty/Previous Press", Page + "Radar/Next Press", Page + "Sound/Previous Press", Page + "CustomizeStadium Press", "wait 0.5",
                "tap Canvas/PanelStadium/Stadium OnItemClick 6", "tap Canvas/PanelStadium/Tabs/Ball Press", "wait 0.5", "tap Canvas/PanelStadium/Ball OnItemClick 2" }).ToArray());
            var (host, menu) = Start(dir, "show");
            bool music = SoundController.Instance.sourceMusic.isPlaying;
            Run(host, QuickPlay);

            Assert.Contains("Settings/MatchTime/Value: 30 Seconds", menu);
            Assert.Contains("Settings/Difficulty/Value: Legendary", menu);
            Assert.Contains("Settings/Sound/Value: Off", menu);
            Assert.False(music);
            Assert.Equal(30, Transistor.Instance.MatchData.Time);
            Assert.IsType<AiControllerLegendary>(GameHost.Find("Player2").GetComponent<ActionController>());
            Assert.Null(GameHost.Find("Canvas/Radar"));
            Assert.Equal("Matchball_3", GameHost.Find("Ball").GetComponent<SpriteRenderer>().sprite.name);
            Assert.Equal("[6]", PlayerPrefs.GetString("playedstadiumindex"));
        }

        [Fact]
        public void StatisticsAfterAWinShowOneGameAndOneWin()
        {
            var (host, _) = Start(ReturningPlayer(), ShortMatches.Concat(QuickPlay).ToArray());
            Goal(host);
            var screen = Run(host, "wait 35", "tap Canvas/ButtonBack Press", "wait 3", Settle, "wait 0.5", "tap Canvas/ProfileBar Press", "wait 1",
                Settle, "wait 0.5", "tap Canvas/PanelProfile/Statistics Press", "wait 1", "show");

            Assert.Contains("Statistics/Games/Value: 1", screen);
            Assert.Contains("Statistics/Wins/Value: 1", screen);
            Assert.Contains("Statistics/Loose/Value: 0", screen);
            Assert.Contains("Statistics/GoalsF/Value: 1", screen);
            Assert.Contains("Statistics/Trophies/Viewport/Content/Item(Clone)/Title: World Cup", screen);
        }

        [Fact]
        public void SettingsStepThroughTheirValuesAndWrapBothWays()
        {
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
            NewProcess();
            PlayerPrefs.SetString("achievmentskey", "{\"Catalog\":[{\"Id\":\"Gone\",\"IsUnlocked\":true},{\"Id\":\"FirstGoal\"},{\"Id\":\"Hattric\",\"IsUnlocked\":true}]}");
            var merged = AppData.Achievements;
            NewProcess();
            PlayerPrefs.SetString("achievmentskey", "{\"Catalog\":[");
            var fresh = AppData.Achievements;

            Assert.Equal(43, merged.AchievementsNumber);
            Assert.Equal(new[] { "Hattric" }, merged.Catalog.Where(a => a.IsUnlocked).Select(a => a.Id));
            Assert.Equal(43, fresh.AchievementsNumber);
            Assert.Equal(0, fresh.UnlockedAchievmentsNumber);
            Assert.False(PlayerPrefs.HasKey("achievmentskey"));
        }

        [Fact]
        public void HintsTrophiesAndAchievementsKeepToTheirOwnKeys()
        {
            EngineHost.Configure(HostRun.NewDataDir());
            NewProcess();
            AppData.Achievements.Unlock(3);
            AppData.Trophies.Unlock(0);
            var hints = new HintModelController(new HintData());
            hints.SetPreferencesManager(PreferencesManager.Instance);
            hints.SetHint(Hint.Profile);
            NewProcess();

            Assert.Equal(new[] { "Hattric" }, AppData.Achievements.Catalog.Where(a => a.IsUnlocked).Select(a => a.Id));
            Assert.Equal(1, AppData.Trophies.Catalog[0].Number);
            Assert.True(hints.HintIsAvailable());
            Assert.Equal(Hint.Profile, hints.CurrentHint);
        }
    }
}
