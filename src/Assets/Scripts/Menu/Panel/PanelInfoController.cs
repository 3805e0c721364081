/*
 * Shows a player's record, model and stats, and offers a button to challenge them or to play a
 * challenge they sent. SetInfo supplies the player; its long form also takes the callbacks and
 * sets the button state by scanning the career player's challenge lists. Initialize then writes
 * the labels and builds the model. OnButtonChallangeClick checks the coin balance and either opens
 * a new challenge or completes a pending one, using the challangeMatchIndex set by SetInfo.
 */
namespace Allemex.Minifootball.Menu.Panel
{
    using System;
    using System.Collections;
    using Career;
    using Model;
    using UnityEngine;
    using UnityEngine.UI;
    
    public class PanelInfoController : PartialScene
    {
        protected Player player;

        public Transform playerModel;

        public StatViewController playerStatsView;

        public Text labelGame;

        public Text labelWin;

        public Text labelDraw;

        public Text labelLose;

        public Text labelName;

        public Text labelGoalF;

        public Text labelGoalA;

        
        public Text labelButton;

        /// <summary>
        /// Index into the career player's AwayChallangeMatches of a pending challenge from this
        /// player, or -1 when none was found.
        /// </summary>
        int challangeMatchIndex;

        protected Action<ChallangeMatch> ChallangeAndPlay;

        protected Action<ChallangeMatch> AcceptChallangeAndPlay;

        Action back;

        bool isGroup;

        /// <summary>
        /// Short form: sets only the player and the flag, and leaves the button and callbacks as
        /// they were.
        /// </summary>
        public void SetInfo(Player player, bool isGroup)
        {
            this.player = player;
            this.isGroup = isGroup;
        }

        public void SetInfo(Player player, Action<ChallangeMatch> ChallangeAndPlay, Action<ChallangeMatch> AcceptChallangeAndPlay, Action back = null)
        {
            this.player = player;
            // Viewing oneself swaps in the career player object and hides the button, which is the
            // label's parent.
            if(player.Id.Equals(AppData.Career.Player.Id))
            {
                this.player = AppData.Career.Player;
                labelButton.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                this.ChallangeAndPlay = ChallangeAndPlay;
                this.AcceptChallangeAndPlay = AcceptChallangeAndPlay;
                this.back = back;
                labelButton.transform.parent.gameObject.SetActive(true);
                labelButton.text = AppData.Strings.Labels["Challenge"].ToUpper();
                // Reset on each call so an index found for a previously viewed player is not
                // reused.
                challangeMatchIndex = -1;

                // Until the challenges have loaded, the button stays hidden.
                if (AppData.CareerService.TaskGetChallengesDone)
                {
                    for (int i = 0; i < AppData.Career.Player.AwayChallangeMatches.Count; i++)
                    {
                        ChallangeMatch match = AppData.Career.Player.AwayChallangeMatches[i];
                        // An unfinished challenge this player sent turns the button into Play. If
                        // several match, the index of the last one is kept.
                        if (!match.IsFinished && match.HomePlayer.Id == player.Id)
                        {
                            labelButton.text = AppData.Strings.Labels["Play"].ToUpper();
                            challangeMatchIndex = i;
                        }
                    }

                    for (int i = 0; i < AppData.Career.Player.HomeChallangeMatches.Count; i++)
                    {
                        ChallangeMatch match = AppData.Career.Player.HomeChallangeMatches[i];
                        print(player.Id + " " + match.AwayPlayer.Id + " " + match.IsFinished);
                        // An unfinished challenge already sent to this player hides the button,
                        // even if the loop above set it to Play.
                        if (match.AwayPlayer.Id == player.Id && !match.IsFinished)
                        {
                            print("Fuck This Shit");
                            labelButton.transform.parent.gameObject.SetActive(false);
                        }
                    }
                }
                else
                {
                    labelButton.transform.parent.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Both branches fill the same labels, and numbers become text by concatenation with an
        /// empty string. The routine finishes in the same frame it starts.
        /// </summary>
        protected override IEnumerator Initialize()
        {
            if (!isGroup)
            {
                this.labelGame.text = this.player.Statistics.Games + (string.Empty);
                this.labelWin.text = this.player.Statistics.Win + (string.Empty);
                this.labelDraw.text = this.player.Statistics.Draw + (string.Empty);
                this.labelLose.text = this.player.Statistics.Lose + (string.Empty);

                this.labelName.text = this.player.Name;
                this.labelGoalF.text = this.player.Statistics.GoalsFor + (string.Empty);
                this.labelGoalA.text = this.player.Statistics.GoalsAgainst + (string.Empty);
            }
            else
            {
                this.labelGame.text = this.player.Statistics.Games + (string.Empty);
                this.labelWin.text = this.player.Statistics.Win + (string.Empty);
                this.labelDraw.text = this.player.Statistics.Draw + (string.Empty);
                this.labelLose.text = this.player.Statistics.Lose + (string.Empty);

                this.labelName.text = this.player.Name;
                this.labelGoalF.text = this.player.Statistics.GoalsFor + (string.Empty);
                this.labelGoalA.text = this.player.Statistics.GoalsAgainst + (string.Empty);
            }

            // Requires player.Inventory with its Face and Boot items set.
            Utils.BuildPlayerViewFromModel(this.playerModel, player.Inventory);

            this.playerStatsView.RefreshView(player.Stats, player.Inventory.Face.CurrentItemAddres, player.Inventory.Boot.CurrentItemAddres);


            yield break; ;
        }

        public void OnButtonChallangeClick()
        {
            SoundController.PlayButtonClick(ButtonType.Click);
            print(AppData.CurrentMoneyAmmount + " "+AppData.GameData.GameParams.CoinsOnChallenge);
            // Below the challenge cost only a dialog is shown, and no coins are touched here.
            if (AppData.CurrentMoneyAmmount < AppData.GameData.GameParams.CoinsOnChallenge)
            {
                DialogController.Instance.ShowDialog("NotHaveEnoughMoney", "Sorry", null, null, true);
            }
            else
            {
                ChallangeMatch match;
                // -1 means there is no pending challenge from this player, so a new one is created
                // with the career player at home.
                if (this.challangeMatchIndex == -1)
                {
                    match = new ChallangeMatch();
                    match.HomePlayer = AppData.Career.Player;
                    // Throws InvalidCastException unless the viewed player is a CareerPlayer.
                    match.AwayPlayer = (CareerPlayer)player;
                    // The home leg is prefilled as played, with a 0 to 3 score and empty
                    // summaries.
                    match.HomeMatch = new CareerMatch()
                    {
                        HomePlayer = match.HomePlayer,
                        AwayPlayer = match.AwayPlayer,
                        IsPlayed = true,
                        HomeScore = 0,
                        AwayScore = 3,
                        HomeSumarry = new Sumarry(),
                        AwaySumarry = new Sumarry(),
                        Category = MatchCategory.Challange
                    };

                    match.IsFinished = false;
                    Analytics.LogEvent("Player", "Challenge Opponent", string.Empty);
                    // Requires the long SetInfo with non-null callbacks, since the call has no
                    // null check.
                    this.ChallangeAndPlay(match);
                }
                else
                {
                    // Accepting builds the away leg with the sides swapped, so the viewed player
                    // is at home, and marks the whole challenge finished before the callback.
                    match = AppData.Career.Player.AwayChallangeMatches[this.challangeMatchIndex];
                    match.AwayMatch = new CareerMatch()
                    {
                        HomePlayer = match.AwayPlayer,
                        AwayPlayer = match.HomePlayer,
                        IsPlayed = true,
                        HomeScore = 0,
                        AwayScore = 3,
                        HomeSumarry = new Sumarry(),
                        AwaySumarry = new Sumarry(),
                        Category = MatchCategory.Challange
                    };

                    match.IsFinished = true;
                    Analytics.LogEvent("Player", "Challenge Accept", string.Empty);
                    this.AcceptChallangeAndPlay(match);
                }
            }
        }  
    }
}
