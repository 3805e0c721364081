using System.IO;
using Xunit;

namespace MiniFootball.Tests
{
    public class OnlineTests
    {
        [Fact]
        public void TheSpawnedPlayerMovesRightWhileTheRightAxisIsHeld()
        {
            var dir = HostRun.NewDataDir();
            File.WriteAllText(Path.Combine(dir, "PlayerPrefs.json"), "{\"favoriteteamkey\":\"[0,1]\"}");

            var output = HostRun.Run(dir, "wait 3", "tap Canvas/PanelCareerDialog/Back Press", "wait 0.5",
                "tap Canvas/PanelMain/Tabs/Online Press", "tap Canvas/PanelMain/Pages/Online/Multiplayer Press", "wait 0.5",
                "tap Canvas/PanelOnline/ButtonStart Press", "wait 2", "show", "key RightArrow 1", "show");

            Assert.Contains("OnStartServer", output);
            Assert.Contains("TestPlayer at (0.00, 0.00)", output);
            Assert.Contains("TestPlayer at (6.00, 0.00)", output);
        }
    }
}
