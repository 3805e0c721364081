/*
 * One fixture cell showing two names and either the score, PLAY for the next match, or VS for
 * later matches. A click goes to the next-match callback or to the result callback, depending on
 * the flag set in Initialize.
 */
using UnityEngine;

using UnityEngine.UI;
using Allemex.Minifootball.Model;
using System;

namespace Allemex.Minifootball.Menu.Part {
	public class PartFixturesMiniRow : MonoBehaviour {

		protected Match match;
		protected bool isNext;

		protected Action <Match> showNextMatch;
		protected Action <Match> showMatchResult;

		/// <summary>
		/// Plays the click sound even when the chosen callback is null.
		/// </summary>
		public void OnClick () {

			if (isNext) {
				ViewNextMatch ();
			} else {
				ViewMatchResult ();
			}
			SoundController.PlayButtonClick (ButtonType.Click);
		}

		/// <summary>
		/// isNext only changes the display when the match is unplayed. Child 2 holds three texts:
		/// home score, away score and the separator text.
		/// </summary>
		public virtual void Initialize (Match match, Action <Match> showNextMatch, Action <Match> showMatchResult, bool isCareer, bool isNext = false){

			this.match = match;
			this.isNext = isNext;
			this.showNextMatch = showNextMatch;
			this.showMatchResult = showMatchResult;
		
			// Player name
			transform.GetChild (0).GetChild (0).GetComponent <Text> ().text = match.HomePlayer.Name;
			transform.GetChild (1).GetChild (0).GetComponent <Text> ().text = match.AwayPlayer.Name;

			if (match.IsPlayed) {
				
				transform.GetChild (2).GetChild (0).GetComponent <Text> ().text = match.HomeScore + string.Empty;
				transform.GetChild (2).GetChild (1).GetComponent <Text> ().text = match.AwayScore + string.Empty;
				transform.GetChild (2).GetChild (2).GetComponent <Text> ().text = ":";
			} else {				
				
				// The next match gets a green background and PLAY in place of a score.
				if (isNext) {
					GetComponent <Image> ().color = new Color32 (45, 110, 41, 255);

					transform.GetChild (2).GetChild (0).GetComponent <Text> ().text = string.Empty;
					transform.GetChild (2).GetChild (1).GetComponent <Text> ().text =  string.Empty;
					transform.GetChild (2).GetChild (2).GetComponent <Text> ().text = "PLAY";

				} else {
					
					// Later unplayed matches cannot be clicked, so neither callback fires for
					// them.
					GetComponent <Button> ().interactable = false;
					
					transform.GetChild (2).GetChild (0).GetComponent <Text> ().text = string.Empty;
					transform.GetChild (2).GetChild (1).GetComponent <Text> ().text =  string.Empty;
					transform.GetChild (2).GetChild (2).GetComponent <Text> ().text = "VS";
				}
			}
		}

		/// <summary>
		/// Does nothing when no callback was supplied.
		/// </summary>
		protected void ViewNextMatch () {
			if (showNextMatch != null) {
				showNextMatch.Invoke (match);
			}
		}

		/// <summary>
		/// Does nothing when no callback was supplied.
		/// </summary>
		protected void ViewMatchResult () {
			if (showMatchResult != null) {
				showMatchResult.Invoke (match);
			}
		}
	}

}
