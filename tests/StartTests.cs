using Xunit;

namespace MiniFootball.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheGameStartsAtPreLoaderAndLoadsTheNextScene()
        {
            var output = HostRun.Run(HostRun.NewDataDir(), "show", "wait 2", "show");

            Assert.Contains("Scene: PreLoader", output);
            Assert.Contains("Scene: First", output);
            Assert.DoesNotContain("Error:", output);
        }
    }
}
