/*
 * Tab that lists the career player's sent and received challenges; the accept callback comes from
 * SetActions.
 */
namespace Allemex.Minifootball.Menu
{
    using Model;
    using Panel;
    using Part;
    using System;
    using System.Collections;

    class PanelChallangeFriend : PartialScene
    {
        public PartChallange partChallangeSent;

        private Action<ChallangeMatch> AcceptChallangeAndPlay;

        public void SetActions(Action<ChallangeMatch> AcceptChallangeAndPlay)
        {
            this.AcceptChallangeAndPlay = AcceptChallangeAndPlay;
        }

        protected override IEnumerator Initialize()
        {
            // The lists and the callback are read when initialization runs, so SetActions must be
            // called first.
            yield return StartCoroutine(partChallangeSent.Initilize(AppData.Career.Player.HomeChallangeMatches, AppData.Career.Player.AwayChallangeMatches, AcceptChallangeAndPlay, true));
        }
    }
}
