/*
 * Group-table row with the same layout as the full league row. Its figures come straight from the
 * player's stored Statistics, and the matches argument is ignored.
 */
using System;
using System.Collections.Generic;
using Allemex.Minifootball.Career;
using Allemex.Minifootball.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Allemex.Minifootball.Menu.Part {

	using Model = Allemex.Minifootball.Model;
	
	public class PartLeagueGroupRow : PartLeagueMiniRow {
		
		/// <summary>
		/// Like the full row, it sets its fields directly and does not call the base method.
		/// </summary>
		public override void Initialize (Player careerPlayer, int rowIndex, Action <Player> onClick, List<CareerMatch> matches, bool mark = false) {
			
			this.careerPlayer = careerPlayer;
			this.onClick = onClick;
			
			// Numbrt
			transform.GetChild (0).GetComponent <Text> ().text = string.Empty + (rowIndex + 1);
			
			// Player name
			transform.GetChild (1).transform.GetChild (0).GetComponent <Text> ().text = careerPlayer.Name;
		
			// And the statistics
			transform.GetChild (2).GetComponent <Text> ().text = string.Empty + careerPlayer.Statistics.Games;
			transform.GetChild (3).GetComponent <Text> ().text = string.Empty + careerPlayer.Statistics.Win;
			transform.GetChild (4).GetComponent <Text> ().text = string.Empty + careerPlayer.Statistics.Draw;
			// Losses are derived as games minus wins and draws, e.g. 5 games, 3 wins and 1 draw
			// leave 1 loss.
			transform.GetChild (5).GetComponent <Text> ().text = string.Empty + (careerPlayer.Statistics.Games - careerPlayer.Statistics.Win - careerPlayer.Statistics.Draw);
			transform.GetChild (6).GetComponent <Text> ().text = string.Empty + careerPlayer.Statistics.GoalsFor;
			transform.GetChild (7).GetComponent <Text> ().text = string.Empty + careerPlayer.Statistics.GoalsAgainst;
			transform.GetChild (8).GetComponent <Text> ().text = string.Empty + (careerPlayer.Statistics.GoalsFor - careerPlayer.Statistics.GoalsAgainst);
			// Points are 3 per win plus 1 per draw; 3 wins and 1 draw give 10.
			transform.GetChild (9).GetComponent <Text> ().text = string.Empty + (3 * careerPlayer.Statistics.Win + careerPlayer.Statistics.Draw);

			if (mark) {
				transform.GetChild (1).GetComponent <Image> ().color = Color.yellow;
			}
		}
		
	}

}
