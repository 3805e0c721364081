/*
 * Compact league row showing position, name and points. Points are tallied from the match list,
 * and the row reports clicks with its player.
 */
using UnityEngine;

using UnityEngine.UI;
using Allemex.Minifootball.Model;
using System;
using Allemex.Minifootball.Career;
using System.Collections.Generic;


namespace Allemex.Minifootball.Menu.Part {
	using Model = Allemex.Minifootball.Model;
	
	public class PartLeagueMiniRow : MonoBehaviour {

		protected Player careerPlayer;
		protected Action <Player> onClick;
		
		/// <summary>
		/// Only fires when a callback was set, and passes the stored player.
		/// </summary>
		public void OnClick () {
			if (onClick != null) {
				SoundController.PlayButtonClick (ButtonType.Enter);
				onClick.Invoke (careerPlayer);
			}
		}

		public virtual void Initialize (Player careerPlayer, int rowIndex, Action <Player> onClick, List<CareerMatch> matches, bool mark = false){
			this.careerPlayer = careerPlayer;
			this.onClick = onClick;
			
			// Numbrt
			transform.GetChild (0).GetComponent <Text> ().text = (rowIndex + 1) + string.Empty;
			
			// Player name
			transform.GetChild (1).GetComponent <Text> ().text = careerPlayer.Name;
			
			// And the statistics
			int points = 0;
			// Each match counts for the player on whichever side their Id appears; matches without
			// them are skipped. A 2:1 home win and a 1:1 away draw give 4 points.
			for (int i = 0; i < matches.Count; i++) {
				CareerMatch match = matches [i];
				
				if (match.HomePlayer.Id.Equals (careerPlayer.Id)) {
					if (match.HomeScore > match.AwayScore) {
						points += 3;
					} else if (match.HomeScore == match.AwayScore) {
						points ++;
					}
				} else if (match.AwayPlayer.Id.Equals (careerPlayer.Id)) {
					if (match.AwayScore > match.HomeScore) {
						points += 3;
					} else if (match.AwayScore == match.HomeScore) {
						points ++;
					}
				} 
			}
			transform.GetChild (2).GetComponent <Text> ().text = points + string.Empty;

			// The marked row turns all three texts yellow instead of tinting a background.
			if (mark) {
				transform.GetChild (0).GetComponent <Text> ().color = AppData.ColorYellow;
				transform.GetChild (1).GetComponent <Text> ().color = AppData.ColorYellow;
				transform.GetChild (2).GetComponent <Text> ().color = AppData.ColorYellow;
			}
		}		
		
	}

}
