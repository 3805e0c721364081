/*
 * Fills one challenge list row from a ChallangeMatch and lets the player accept it. Initialize
 * stores the match and the accept callback, then writes names, leg score and aggregate into fixed
 * child slots of the row. What it shows depends on whether the viewer is the home side and whether
 * the challenge is finished. For a finished challenge, SetCoinPanelColor colours the coin panel by
 * outcome. PlayGame is the button handler: it checks the coin balance, fills in the away leg,
 * marks the challenge finished and passes it to the stored callback.
 */
using UnityEngine;

using UnityEngine.UI;
using Allemex.Minifootball.Model;
using System;
using Allemex.Minifootball.Career;
using Parse;

namespace Allemex.Minifootball.Menu.Part {
	using Model = Allemex.Minifootball.Model;

	public class PartChallangeRow : MonoBehaviour {

		protected ChallangeMatch match;

		protected Action <ChallangeMatch> AcceptChallangeAndPlay;

		/// <summary>
		/// Layout the code relies on: child 0 holds the home name at index 1, the away name at
		/// index 4, side indicators under index 0, the leg score under index 2 and the aggregate at
		/// index 3; child 1 is the coin panel. Reordering children in the prefab breaks every
		/// lookup here.
		/// </summary>
		public virtual void Initialize (ChallangeMatch match, Action <ChallangeMatch> AcceptChallangeAndPlay, bool isHome){
			
			this.match = match;
			this.AcceptChallangeAndPlay = AcceptChallangeAndPlay;
			
			transform.GetChild (0).transform.GetChild (1).GetComponent <Text> ().text = match.HomePlayer.Name;
			transform.GetChild (0).transform.GetChild (4).GetComponent <Text> ().text = match.AwayPlayer.Name;
		
			// Exactly one of the two indicators under child 0/0 is switched on, so the row shows
			// which side the viewer plays.
			if (isHome) {
				transform.GetChild (0).transform.GetChild (0).transform.GetChild (0).gameObject.SetActive (true);
				transform.GetChild (0).transform.GetChild (0).transform.GetChild (1).gameObject.SetActive (false);


				if (match.IsFinished) {
					transform.GetChild (0).transform.GetChild (2).transform.GetChild (0).GetComponent <Text> ().text = match.HomeMatch.HomeScore + "  :  " + match.HomeMatch.AwayScore;

					transform.GetChild (0).transform.GetChild (3).GetComponent <Text> ().text = match.Aggregate.HomeScore + " : " + match.Aggregate.AwayScore;
					// The home viewer's own score is the aggregate home score, so it is passed
					// first as "my" score.
					SetCoinPanelColor (match.Aggregate.HomeScore, match.Aggregate.AwayScore, 
						transform.GetChild (1).GetComponent <Image> (), 
						transform.GetChild (1).transform.GetChild (0).GetComponent <Text> ());
				} else {					
					transform.GetChild (0).transform.GetChild (2).transform.GetChild (0).GetComponent <Text> ().text = match.HomeMatch.HomeScore + "  :  " + match.HomeMatch.AwayScore;
					transform.GetChild (0).transform.GetChild (3).GetComponent <Text> ().text = AppData.Strings.Labels ["Aggregate"] + " ? : ?";

					transform.GetChild (1).transform.GetChild (0).GetComponent <Text> ().text = AppData.Strings.Labels ["Pending"];

					print (AppData.Strings.Labels ["Aggregate"] + " ? : ?");
				}

			} else {

				transform.GetChild (0).transform.GetChild (0).transform.GetChild (0).gameObject.SetActive (false);
				transform.GetChild (0).transform.GetChild (0).transform.GetChild (1).gameObject.SetActive (true);

				if (match.IsFinished) {
					transform.GetChild (0).transform.GetChild (2).transform.GetChild (0).GetComponent <Text> ().text = match.AwayMatch.AwayScore + "  :  " + match.AwayMatch.HomeScore;

					transform.GetChild (0).transform.GetChild (3).GetComponent <Text> ().text = AppData.Strings.Labels ["Aggregate"] + " " + match.Aggregate.HomeScore + " : " + match.Aggregate.AwayScore; 

					// For the away viewer the aggregate arguments are swapped, so the away score
					// counts as "my" score when choosing win or loss.
					SetCoinPanelColor (match.Aggregate.AwayScore, match.Aggregate.HomeScore, 
						transform.GetChild (1).GetComponent <Image> (), 
						transform.GetChild (1).transform.GetChild (0).GetComponent <Text> ());
					print ("AwayMatchIsFinished");
				} else {
					// The away viewer has not played the second leg yet, so its leg score is shown
					// as unknown and the aggregate label carries the first-leg result.
					transform.GetChild (0).transform.GetChild (2).transform.GetChild (0).GetComponent <Text> ().text = "?" + "  :  " + "?";
					transform.GetChild (0).transform.GetChild (3).GetComponent <Text> ().text = AppData.Strings.Labels ["Aggregate"] + " " + match.HomeMatch.HomeScore + " : " + match.HomeMatch.AwayScore;

					transform.GetChild (1).transform.GetChild (1).gameObject.SetActive (true);
				}

			}
		}

		/// <summary>
		/// Picks the panel colour and coin text from the viewer's point of view: green and plus
		/// CoinsOnChallenge for a win, red and minus for a loss, black and zero for a draw. With
		/// CoinsOnChallenge 50, a 3:1 aggregate shows 50 and a 1:3 aggregate shows -50, each
		/// followed by the Coins label.
		/// </summary>
		void SetCoinPanelColor (int aggrMyScore, int aggrHisScore, Image image, Text labelCoin) {
			if (aggrMyScore > aggrHisScore) {
				image.color = new Color32 (45, 110, 44, 255);
				labelCoin.text = string.Empty + AppData.GameData.GameParams.CoinsOnChallenge + " " + AppData.Strings.Labels ["Coins"];
			} else if (aggrMyScore < aggrHisScore) {
				image.color = new Color32 (151, 27, 35, 255);
				labelCoin.text = "-" + AppData.GameData.GameParams.CoinsOnChallenge + " " + AppData.Strings.Labels ["Coins"];
			} else {
				image.color = new Color32 (0, 0, 0, 255);
				labelCoin.text = "0" + " " + AppData.Strings.Labels ["Coins"];
			}
		}

		/// <summary>
		/// Button handler. It shows a dialog when the balance is below the challenge stake. With
		/// enough coins but no callback it does nothing.
		/// </summary>
		public void PlayGame (){

			if (AppData.CurrentMoneyAmmount < AppData.GameData.GameParams.CoinsOnChallenge){

				DialogController.Instance.ShowDialog ("NotHaveEnoughMoney", "Sorry", null, null, true);

			} else if (AcceptChallangeAndPlay != null) {

				// The away leg is built with home and away players swapped, because the challenged
				// side hosts the second leg.
				match.AwayMatch = new CareerMatch () {
					HomePlayer = match.AwayPlayer,
					AwayPlayer = match.HomePlayer,
					IsPlayed = true,
					HomeScore = 0,
					AwayScore = 3,
					HomeSumarry = new Sumarry (),
					AwaySumarry = new Sumarry (),
					Category = MatchCategory.Challange
				};	
				// The challenge is marked finished before the callback runs, so the receiver sees
				// a completed challenge.
				match.IsFinished = true;
				AcceptChallangeAndPlay (match);
			}
		}
	}

}
