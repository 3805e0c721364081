/*
 * Hosts a multiplayer game from the online tab and checks that the spawned TestPlayer starts at
 * the origin and is at x = 6, y unchanged, after the right arrow is held for one second.
 */
using Xunit;

namespace MiniFootball.Tests
{
    public class OnlineTests
    {
        [Fact]
        public void TheSpawnedPlayerMovesRightWhileTheRightAxisIsHeld()
        {
            var output = HostRun.Run(HostRun.ReturningPlayer(), HostRun.ToMenu,
                "tap Canvas/PanelMain/Tabs/Online Press", "tap Canvas/PanelMain/Pages/Online/Multiplayer Press", "wait 0.5",
                "tap Canvas/PanelOnline/ButtonStart Press", "wait 2", "show", "key RightArrow 1", "show");

            Assert.Contains("OnStartServer", output);
            Assert.Contains("TestPlayer at (0.00, 0.00)", output);
            Assert.Contains("TestPlayer at (6.00, 0.00)", output);
        }
    }
}
