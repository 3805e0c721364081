/*
 * Drives the game through text commands and checks the printed screens: the first start with its
 * intro movie and favourite-team choice, moving between a menu tile, the main menu and the exit
 * dialog, malformed commands, and a hint shown once per interval. Runs that share a data directory
 * see each other's kept prefs, so the order of runs within a test matters.
 */
using Xunit;

namespace MiniFootball.Tests
{
    public class MenuTests
    {
        [Fact]
        public void FirstStartPicksTheFavouriteAndASecondStartGoesStraightToTheMenu()
        {
            // Both runs use the same fresh directory, so the second start sees the favourite saved
            // by the first and skips the First scene.
            var dir = HostRun.NewDataDir();
            var first = HostRun.Run(dir, "wait 2", "show", "key RightArrow 0.1", "show",
                "tap Canvas/PanelFavouriteSelection/ButtonStart Press", "wait 2", "show");
            var second = HostRun.Run(dir, HostRun.ToMenu, "tap Canvas/PanelMain/Pages/Play/QuickPlay Press", "wait 0.5", "show");

            Assert.Contains("[Movie] Intro.mp4", first);
            Assert.Contains("Scene: First", first);
            Assert.Contains("PanelFavouriteSelection/Team/Team: Brazil", first);
            Assert.Contains("PanelFavouriteSelection/Team/Team: Germany", first);
            Assert.Contains("Scene: Menu", first);
            // The pick made with one step right (Brazil shown, then Germany) is kept under
            // favoriteteamkey, and the second run's quick play shows it as Germany at home.
            Assert.Equal("[0,1]", (string)HostRun.Prefs(dir)["favoriteteamkey"]);
            Assert.DoesNotContain("Scene: First", second);
            Assert.Contains("Canvas/PanelKickoff/Home/Team: Germany", second);
            Assert.DoesNotContain("Exception:", first + second);
        }

        [Fact]
        public void ATileOpensItsPanelEscapeComesBackAndTheExitDialogCancelsOrQuits()
        {
            var output = HostRun.Run(HostRun.ReturningPlayer(), HostRun.ToMenu,
                "tap Canvas/PanelMain/Pages/Play/QuickPlay Press", "wait 0.5", "show",
                "key Escape 0.1", "wait 0.5", "show",
                "key Escape 0.1", "wait 0.5", "show",
                "tap Dialog/PanelDialog/Cancel Press", "wait 0.5", "show",
                "key Escape 0.1", "wait 0.5", "tap Dialog/PanelDialog/Confirm Press", "show");
            // Each show prints a scene header, so splitting on it gives the text before the first
            // header plus one piece per screen.
            var screens = output.Split("Scene: ");

            // Five commands say show but only four headers appear: the show after Confirm prints
            // no scene, because the game has quit.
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

        // A wait or a key without a number of seconds is answered with the commands, a tap's argument of the wrong type
        // fails the call; the game goes on.
        [Fact]
        public void ACommandWithAMalformedValueIsRefusedAndTheGameGoesOn()
        {
            var (_, output) = HostRun.InProcess(HostRun.ReturningPlayer(), "wait soon", "key Escape long", "tap Canvas/PanelMain Swipe maybe", "show");

            // Splitting on the usage text and subtracting one counts how often it appears: the
            // wait and the key print it, and the tap with a wrong argument does not.
            Assert.Equal(2, output.Split("Commands: wait <seconds>").Length - 1);
            Assert.Contains("Canvas/PanelMain/Pages/Play/QuickPlay/Body/Title: QUICK PLAY", output);
        }

        [Fact]
        public void AHintIsShownOnceThenNotAgainWithinTheInterval()
        {
            var dir = HostRun.ReturningPlayer(",\"lhtk\":\"0\""); // the last hint was long ago
            // Each start is a new run on the same directory, so the hint's kept state carries from
            // one start to the next.
            string Start(params string[] more) => HostRun.Run(dir, "wait 3", "show", more);

            // The first start only queues the hint; the second shows it and confirms it, which
            // writes Hint_1; the two later starts fall within the interval and show none.
            var queued = Start();
            var shown = Start("tap HintDialog/PanelDialog/Confirm Press");
            var hint = HostRun.Prefs(dir)["Hint_1"];
            var next = Start() + Start();

            Assert.DoesNotContain("HintDialog/PanelDialog", queued);
            Assert.Contains("HintDialog/PanelDialog/Content: Play a quick match against the computer or a friend.", shown);
            Assert.Equal(2, (int)hint);
            Assert.DoesNotContain("HintDialog/PanelDialog", next);
            Assert.DoesNotContain("Exception:", queued + shown + next);
        }
    }
}
