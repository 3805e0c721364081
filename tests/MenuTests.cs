using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MiniFootball.Tests
{
    public class MenuTests
    {
        // A player who chose Germany (league 0, team 1) on an earlier start; more prefs when given.
        static string ReturningPlayer(string prefs = "")
        {
            var dir = HostRun.NewDataDir();
            File.WriteAllText(Path.Combine(dir, "PlayerPrefs.json"), "{\"favoriteteamkey\":\"[0,1]\"" + prefs + "}");
            return dir;
        }

        static JObject Prefs(string dir) => JObject.Parse(File.ReadAllText(Path.Combine(dir, "PlayerPrefs.json")));

        // On a start the career's qualification panel may open over the menu; its Back closes it.
        const string Settle = "tap Canvas/PanelCareerDialog/Back Press";

        [Fact]
        public void FirstStartPicksTheFavouriteAndASecondStartGoesStraightToTheMenu()
        {
            var dir = HostRun.NewDataDir();
            var first = HostRun.Run(dir, "wait 2", "show", "key RightArrow 0.1", "show",
                "tap Canvas/PanelFavouriteSelection/ButtonStart Press", "wait 2", "show");
            var second = HostRun.Run(dir, "wait 3", Settle, "wait 0.5", "tap Canvas/PanelMain/Pages/Play/QuickPlay Press", "wait 0.5", "show");

            Assert.Contains("[Movie] Intro.mp4", first);
            Assert.Contains("Scene: First", first);
            Assert.Contains("PanelFavouriteSelection/Team/Team: Brazil", first);
            Assert.Contains("PanelFavouriteSelection/Team/Team: Germany", first);
            Assert.Contains("Scene: Menu", first);
            Assert.Equal("[0,1]", (string)Prefs(dir)["favoriteteamkey"]);
            Assert.DoesNotContain("Scene: First", second);
            Assert.Contains("Canvas/PanelKickoff/Home/Team: Germany", second);
            Assert.DoesNotContain("Exception:", first + second);
        }

        [Fact]
        public void ATileOpensItsPanelEscapeComesBackAndTheExitDialogCancelsOrQuits()
        {
            var output = HostRun.Run(ReturningPlayer(), "wait 3", Settle, "wait 0.5",
                "tap Canvas/PanelMain/Pages/Play/QuickPlay Press", "wait 0.5", "show",
                "key Escape 0.1", "wait 0.5", "show",
                "key Escape 0.1", "wait 0.5", "show",
                "tap Dialog/PanelDialog/Cancel Press", "wait 0.5", "show",
                "key Escape 0.1", "wait 0.5", "tap Dialog/PanelDialog/Confirm Press", "show");
            var screens = output.Split("Scene: ");

            Assert.Equal(5, screens.Length);
            Assert.Contains("Canvas/PanelKickoff/Away/Team", screens[1]);
            Assert.DoesNotContain("PanelKickoff", screens[2]);
            Assert.Contains("Canvas/PanelMain/Pages/Play/QuickPlay/Body/Title: QUICK PLAY", screens[2]);
            Assert.Contains("Dialog/PanelDialog/Content: Do you really want to exit the game?", screens[3]);
            Assert.DoesNotContain("PanelMain/Pages", screens[3]);
            Assert.DoesNotContain("Dialog/PanelDialog", screens[4]);
            Assert.Contains("PanelMain/Pages", screens[4]);
            Assert.DoesNotContain("Exception:", output);
        }

        [Fact]
        public void AHintIsShownOnceThenNotAgainWithinTheInterval()
        {
            var dir = ReturningPlayer(",\"lhtk\":\"0\""); // the last hint was long ago
            string Start(params string[] more) => HostRun.Run(dir, new[] { "wait 3", "show" }.Concat(more).ToArray());

            var queued = Start();
            var shown = Start("tap HintDialog/PanelDialog/Confirm Press");
            var hint = Prefs(dir)["Hint_1"];
            var next = Start() + Start();

            Assert.DoesNotContain("HintDialog/PanelDialog", queued);
            Assert.Contains("HintDialog/PanelDialog/Content: Play a quick match against the computer or a friend.", shown);
            Assert.Equal(2, (int)hint);
            Assert.DoesNotContain("HintDialog/PanelDialog", next);
            Assert.DoesNotContain("Exception:", queued + shown + next);
        }
    }
}
