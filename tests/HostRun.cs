using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Allemex.Minifootball;
using MiniFootball.Host;
using Newtonsoft.Json.Linq;

namespace MiniFootball.Tests
{
    // Runs the host as a player would: a fresh process on a data folder, commands typed on its standard input;
    // or in this process, the game's statics reset first.
    static class HostRun
    {
        // The server's clock at noon (UTC), clear of the career's daily lock.
        public const string Noon = "--clock 12:00";

        // On a start the run's news (PanelCareerDialog) may open over the menu; its Back closes it.
        public const string Settle = "tap Canvas/PanelCareerDialog/Back Press";

        // A start up to the menu, that panel closed.
        public static readonly string[] ToMenu = { "wait 3", Settle, "wait 0.5" };

        // In the menu: matches of 30 s (the Settings tab's MatchTime two steps back).
        public static readonly string[] ShortMatches = { "tap Canvas/PanelMain/Tabs/Settings Press",
            "tap Canvas/PanelMain/Pages/Settings/MatchTime/Previous Press", "tap Canvas/PanelMain/Pages/Settings/MatchTime/Previous Press" };

        // From the menu, the Play tab's QuickPlay and the Kickoff panel's Start, up to the kick-off.
        public static readonly string[] QuickPlay = { "tap Canvas/PanelMain/Tabs/Play Press", "tap Canvas/PanelMain/Pages/Play/QuickPlay Press", "wait 0.5",
            "tap Canvas/PanelKickoff/ButtonStart Press", "wait 4.5" };

        // In a match: the opponent stands still; the ball goes into the away goal; the screen after it.
        public static string Goal(GameHost host)
        {
            // The opponent's controller is switched off so it can't reach the ball first; x = 102
            // is inside the away goal's trigger, as Shoot in MatchTests uses it.
            GameHost.Find("Player2").GetComponent<Allemex.Minifootball.Game.ActionController>().enabled = false;
            GameHost.Find("Ball").transform.position = new UnityEngine.Vector3(102, 3, 0);
            // The 0.1 s wait lets the trigger fire before the screen is read; the last wait lets
            // the match carry on after the goal.
            return Execute(host, "wait 0.1", "show", "wait 1.5");
        }

        public static string NewDataDir()
        {
            // Each call makes a new folder ("N" gives the GUID's 32 hex digits without hyphens),
            // so no two runs share prefs or a server store. The folder is not deleted afterwards.
            var dir = Path.Combine(Path.GetTempPath(), "mf-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        // A player who chose Germany (league 0, team 1) on an earlier start; more prefs when given.
        public static string ReturningPlayer(string prefs = "")
        {
            var dir = NewDataDir();
            // prefs is spliced in before the closing brace, so it must be empty or start with a
            // comma, e.g. ",\"lhtk\":\"0\"". The team key's value is itself a JSON string.
            File.WriteAllText(Path.Combine(dir, "PlayerPrefs.json"), "{\"favoriteteamkey\":\"[0,1]\"" + prefs + "}");
            return dir;
        }

        // A returning player with coins in the local wallet.
        public static string WithCoins(int coins) => ReturningPlayer(",\"localcreditkey\":\"{\\\"Coins\\\":" + coins + "}\"");

        public static JObject Prefs(string dir) => Read(dir, "PlayerPrefs.json");

        // The server stand-in's store.
        public static JObject Store(string dir) => Read(dir, "parse-server.json");

        static JObject Read(string dir, string file) => JObject.Parse(File.ReadAllText(Path.Combine(dir, file)));

        // Commands, each given alone or in arrays.
        public static string[] Steps(params object[] steps) => steps.SelectMany(s => s is object[] more ? Steps(more) : new[] { (string)s }).ToArray();

        /// <summary>
        /// Every run gets the noon clock unless RunWith is called with other options.
        /// </summary>
        public static string Run(string dataDir, params object[] commands) => RunWith(Noon, dataDir, commands);

        // With more of the host's options, e.g. "--device ID --clock 12:00".
        public static string RunWith(string options, string dataDir, params object[] commands)
        {
            var host = Path.Combine(AppContext.BaseDirectory, "MiniFootball.Host.dll");
            // options follow the data folder unquoted, as the host's command line takes them; the
            // two paths are quoted so spaces in them survive.
            var info = new ProcessStartInfo("dotnet", $"\"{host}\" --data \"{dataDir}\" {options}")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            using var process = Process.Start(info);
            // Output is read from the start, before any input is written, so a full output pipe
            // can't stall the host while commands are still going in.
            var output = process.StandardOutput.ReadToEndAsync();
            foreach (var command in Steps(commands)) process.StandardInput.WriteLine(command);
            // Closing the input gives the host end of input after the last command.
            process.StandardInput.Close();
            // 120000 ms is two minutes; a host still running then is killed, and the output read
            // so far is returned.
            if (!process.WaitForExit(120000)) process.Kill();
            return output.Result;
        }

        // The game's statics as a new process finds them: AppData's caches empty, no cross-scene singleton yet.
        public static void NewProcess()
        {
            var ads = SponsorPay.SponsorPayPluginMonoBehaviour.PluginInstance; // the ad plugin: no handlers, nothing requested
            // Value-type fields get their default, reference fields null.
            foreach (var field in ads.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                field.SetValue(ads, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            // Types with open generic parameters are skipped because their static fields can't be
            // set. Only writable fields named Instance that hold a UnityEngine.Object are cleared.
            foreach (var field in typeof(AppData).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
                if (field.Name == "Instance" && !field.IsInitOnly && typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType)) field.SetValue(null, null);
            // Only AppData's non-public statics are reset here. _gameData and
            // _qualificationDifficultyController get new objects, and every other field gets its
            // default.
            foreach (var field in typeof(AppData).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
                field.SetValue(null, field.Name == "_gameData" ? new GameSettings() : field.Name == "_qualificationDifficultyController"
                    ? new Allemex.Minifootball.ControllerModel.QualificationDifficultyController() : field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            typeof(Transistor).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null); // the last menu tab and tile
            typeof(Utils).GetField("lastUserId", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null); // the user logged in last
            // These public values are set outright, since the loop above reaches only non-public
            // fields.
            AppData.DefaultActiveTournament = GameMode.CopaAmerica;
            AppData.CurrentStandAloneGameMode = GameMode.VsAi;
        }

        // A start in this process (the test can reach into the game), up to the menu; the commands run in order.
        public static (GameHost host, string output) InProcess(string dir, params object[] commands)
        {
            // The statics are reset before the host is built, so the host starts on them as a new
            // process would.
            NewProcess();
            var host = new GameHost(dir);
            host.Start();
            return (host, Execute(host, ToMenu, commands));
        }

        /// <summary>
        /// Each command's output is appended in command order.
        /// </summary>
        public static string Execute(GameHost host, params object[] commands) => string.Concat(Steps(commands).Select(host.Execute));
    }
}
