using MiniFootball.Host;
using UnityEngine;
using Xunit;

namespace MiniFootball.Tests
{
    public class OnlineTests
    {
        [Fact]
        public void TheSpawnedPlayerMovesRightWhileTheRightAxisIsHeld()
        {
            var host = new GameHost(HostRun.NewDataDir());
            host.Start();
            EngineHost.LoadScene("GameMultiPlayer");
            var before = host.Execute("show");
            var log = host.Execute("key RightArrow 1");
            var after = host.Execute("show");
            System.Console.WriteLine(before + log + after);
            Assert.Contains("TestPlayer at (0.00, 0.00)", before);
            Assert.Contains("TestPlayer at (6.00, 0.00)", after);
        }
    }
}
