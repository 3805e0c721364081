/*
 * Starts the host for a returning player and steps the Settings tab's MatchTime on once, to 90.
 * Checks that the GoogleAnalytics and Leanplum log lines both carry that change.
 */
using Xunit;

namespace MiniFootball.Tests
{
    public class AnalyticsTests
    {
        [Fact]
        public void ASettingsStepReachesGoogleAnalyticsAndLeanplumWithItsCategoryActionAndLabel()
        {
            var output = HostRun.Run(HostRun.ReturningPlayer(), HostRun.ToMenu, "tap Canvas/PanelMain/Tabs/Settings Press",
                "tap Canvas/PanelMain/Pages/Settings/MatchTime/Next Press");

            Assert.Contains("GoogleAnalytics: event category=Settings, action=Change Time, label=90, value=1", output);
            Assert.Contains("Leanplum.Track: Settings Action=Change Time, Label=90", output);
        }
    }
}
