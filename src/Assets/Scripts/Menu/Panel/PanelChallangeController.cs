/*
 * Holds the challenge screen's two callbacks, one for opening a player's profile and one for
 * accepting a challenge, and hands the accept callback to the friend tab at initialization.
 */
namespace Allemex.Minifootball.Menu.Panel
{
    using System;
    using System.Collections;
    using Model;
    using Tile;

    public class PanelChallangeController : PartialScene
    {
        private Action<Player> showPlayerInfo;
        private Action<ChallangeMatch> acceptChallangeAndPlay;

        public void SetActions(Action<Player> showPlayerInfo, Action<ChallangeMatch> acceptChallangeAndPlay)
        {
            this.showPlayerInfo = showPlayerInfo;
            this.acceptChallangeAndPlay = acceptChallangeAndPlay;
        }

        /// <summary>
        /// Both entry points copy currentTab into tabToActivate before invoking the stored
        /// callback; a callback left null is skipped.
        /// </summary>
        public void AcceptChallangeAndPlay(ChallangeMatch match)
        {
            tabToActivate = currentTab;
            if (this.acceptChallangeAndPlay != null)
            {
                this.acceptChallangeAndPlay(match);
            }
        }

        public void ShowPlayerInfo(Player player)
        {
            Analytics.LogEvent("Player", "Show Opponent Profile", string.Empty);

            tabToActivate = currentTab;
            if (this.showPlayerInfo != null)
            {
                this.showPlayerInfo(player);
            }
        }

        /// <summary>
        /// tabs[0] must be a PanelChallangeFriend. It gets the callback before base initialization,
        /// because its own Initialize reads that field when it runs.
        /// </summary>
        protected override IEnumerator Initialize()
        {
            (tabs[0] as PanelChallangeFriend).SetActions(AcceptChallangeAndPlay);

            yield return StartCoroutine(base.Initialize());
        }
    }
}
