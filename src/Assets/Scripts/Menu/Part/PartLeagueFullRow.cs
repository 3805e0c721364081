/*
 * Full league-table row that overrides the mini row. It gets a player's league-only statistics
 * from Utils.GetOnlyLeagueStatistic over the given matches and fills children 0 to 9 with
 * position, name and table columns.
 */
using UnityEngine;

using UnityEngine.UI;
using Allemex.Minifootball.Model;
using System;
using Allemex.Minifootball.Career;
using System.Collections.Generic;


namespace Allemex.Minifootball.Menu.Part {
	using Model = Allemex.Minifootball.Model;
	
	public class PartLeagueFullRow : PartLeagueMiniRow {
		
		public override void Initialize (Player careerPlayer, int rowIndex, Action <Player> onClick, List<CareerMatch> matches, bool mark = false) {
			
			this.careerPlayer = careerPlayer;
			this.onClick = onClick;
			
			// The override stores the player and callback itself instead of calling the base
			// method, which would overwrite the texts with its own layout.
			Statistics stat = Utils.GetOnlyLeagueStatistic (careerPlayer.Id, matches);
			
			// Numbrt
			transform.GetChild (0).GetComponent <Text> ().text = string.Empty + (rowIndex + 1);
			
			// Player name
			transform.GetChild (1).transform.GetChild (0).GetComponent <Text> ().text = careerPlayer.Name;
		
			// And the statistics
			transform.GetChild (2).GetComponent <Text> ().text = string.Empty + stat.Games;
			transform.GetChild (3).GetComponent <Text> ().text = string.Empty + stat.Win;
			transform.GetChild (4).GetComponent <Text> ().text = string.Empty + stat.Draw;
			// Losses are derived, not stored. For example, 10 games with 6 wins and 2 draws gives
			// 2 losses.
			transform.GetChild (5).GetComponent <Text> ().text = string.Empty + (stat.Games - stat.Win - stat.Draw);
			transform.GetChild (6).GetComponent <Text> ().text = string.Empty + stat.GoalsFor;
			transform.GetChild (7).GetComponent <Text> ().text = string.Empty + stat.GoalsAgainst;
			transform.GetChild (8).GetComponent <Text> ().text = string.Empty + (stat.GoalsFor - stat.GoalsAgainst);
			// Points are 3 per win and 1 per draw; 6 wins and 2 draws give 20.
			transform.GetChild (9).GetComponent <Text> ().text = string.Empty + (3 * stat.Win + stat.Draw);

			// Highlights the viewer's own row by tinting the name cell's Image, not the text.
			if (mark) {
				transform.GetChild (1).GetComponent <Image> ().color = Color.yellow;
			}
		}
		
	}

}
