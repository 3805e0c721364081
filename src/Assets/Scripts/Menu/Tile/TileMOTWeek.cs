/*
 * Fills a menu tile with up to two featured matches of the week. A coroutine fetches the week's
 * match pairs from the career service, or falls back to the last saved list or a built-in pair of
 * matches. It then swaps each id-only player for the matching team from the first two leagues and
 * drops matches whose teams cannot be found. Finally it writes team names into the row labels,
 * builds each team's kit view, shows one or two rows, and saves the list on the career model and
 * in preferences under the key the fallbacks read on the next load.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using Allemex.Minifootball.Model;
using Allemex.Minifootball.Career;
using System.Linq;
using Parse;

namespace Allemex.Minifootball.Menu.Tile
{
	public class TileMOTWeek : TileController {

		/// <summary>
		/// Containers under which each team's kit view is built; row 1 shows the first match and
		/// row 2 the second.
		/// </summary>
		public GameObject Row1HomeTeam;
		public GameObject Row1AwayTeam;

		public GameObject Row2HomeTeam;
		public GameObject Row2AwayTeam;
		
		/// <summary>
		/// Row roots toggled once loading finishes; row 2 is hidden when only one match is left to
		/// show.
		/// </summary>
		public GameObject Row1;
		public GameObject Row2;

		public Text labelRow1Player1, labelRow1Player2;
		public Text labelRow2Player1, labelRow2Player2;

		#region implemented abstract members of TileController
		
		/// <summary>
		/// Loading runs as a coroutine so the service wait and the kit building are spread over
		/// frames instead of blocking one.
		/// </summary>
		public override void LoadTile () {
			StartCoroutine(LoadData());
		}

		private IEnumerator LoadData () {
			ShowLoading();

			// One frame passes after the loading indicator is shown, so it can be drawn before the
			// heavier work starts.
			yield return null;

			// The title is the body's first child; its text is the localized label keyed by the
			// tile value, upper-cased.
			Body.transform.GetChild(0).GetComponent<Text>().text = AppData.Strings.Labels[tile.ToString()].ToUpper();

			Match[] matches = null;

			// The returned enumerator is stepped once per frame until it ends; its last Current
			// carries Failed and Response.
			var taskMatches = AppData.CareerService.GetWeekMatches();
			while (taskMatches.MoveNext()) yield return null;
			var resMatches = taskMatches.Current;

			// On failure the previously saved list is used if present, otherwise the built-in
			// defaults.
			if (resMatches.Failed) {
				if (PreferencesManager.Instance.HasKey("matchoftheweek")) {
					matches = PreferencesManager.Instance.GetString("matchoftheweek", string.Empty).ToObject<Match[]>();
				} else {
					matches = MatchesFromDefault();
				}
			} else {
				if (resMatches.Response == null || resMatches.Response.Count() == 0) {
					matches = MatchesFromDefault();
				} else {
					// Parse rows give only player ids; the branches below replace them with full
					// team objects.
					matches = MatchesFromParseResult(resMatches.Response.ToArray());
				}
			}

			// Each id is looked up in league 0 first, then league 1. For example, a home id found
			// only in league 1 takes that league's team. An id found in neither league leaves its
			// player null and sets the match to null, so the filter below drops it. The ?. on the
			// away lookup keeps it from throwing once the match was nulled; that lookup then
			// matches nothing.
			if (matches.Length == 1) {
				var h1 = AppData.Leagues[0].Teams.Where(l => l.Id.Equals(matches[0].HomePlayer.Id));
				Player p1;

				if (h1.Count() > 0) {
					p1 = h1.First();
				} else {
					var h2 = AppData.Leagues[1].Teams.Where(l => l.Id.Equals(matches[0].HomePlayer.Id));
					if (h2.Count() > 0) {
						p1 = h2.First();
					} else {
						p1 = null;
						matches[0] = null;
					}
				}
				
				var a1 = AppData.Leagues[0].Teams.Where(l => l.Id.Equals(matches[0]?.AwayPlayer.Id));
				Player p2;
				
				if (a1.Count() > 0) {
					p2 = a1.First();
				} else {
					var a2 = AppData.Leagues[1].Teams.Where(l => l.Id.Equals(matches[0]?.AwayPlayer.Id));
					if (a2.Count() > 0) {
						p2 = a2.First();
					} else {
						p2 = null;
						matches[0] = null;
					}
				}
				if (p1 == null || p2 == null) {
					matches[0] = null;
				} else {
					matches[0].HomePlayer = p1;
					matches[0].AwayPlayer = p2;
				}				
			} else if (matches.Length == 2) {
				var h1 = AppData.Leagues[0].Teams.Where(l => l.Id.Equals(matches[0].HomePlayer.Id));
				Player p1;
				
				if (h1.Count() > 0) {
					p1 = h1.First();
				} else {
					var h2 = AppData.Leagues[1].Teams.Where(l => l.Id.Equals(matches[0].HomePlayer.Id));
					if (h2.Count() > 0) {
						p1 = h2.First();
					} else {
						p1 = null;
						matches[0] = null;
					}
				}
				
				var a1 = AppData.Leagues[0].Teams.Where(l => l.Id.Equals(matches[0]?.AwayPlayer.Id));
				Player p2;
				
				if (a1.Count() > 0) {
					p2 = a1.First();
				} else {
					var a2 = AppData.Leagues[1].Teams.Where(l => l.Id.Equals(matches[0]?.AwayPlayer.Id));
					if (a2.Count() > 0) {
						p2 = a2.First();
					} else {
						p2 = null;
						matches[0] = null;
					}
				}

				var h3 = AppData.Leagues[0].Teams.Where(l => l.Id.Equals(matches[1].HomePlayer.Id));
				Player p3;
				
				if (h3.Count() > 0) {
					p3 = h3.First();
				} else {
					var h4 = AppData.Leagues[1].Teams.Where(l => l.Id.Equals(matches[1].HomePlayer.Id));
					if (h4.Count() > 0) {
						p3 = h4.First();
					} else {
						p3 = null;
						matches[1] = null;
					}
				}
				
				var a3 = AppData.Leagues[0].Teams.Where(l => l.Id.Equals(matches[1]?.AwayPlayer.Id));
				Player p4;
				
				if (a3.Count() > 0) {
					p4 = a3.First();
				} else {
					var a4 = AppData.Leagues[1].Teams.Where(l => l.Id.Equals(matches[1]?.AwayPlayer.Id));
					if (a4.Count() > 0) {
						p4 = a4.First();
					} else {
						p4 = null;
						matches[1] = null;
					}
				}
				if (p1 == null || p2 == null) {
					matches[0] = null;
				} else {
					matches[0].HomePlayer = p1;
					matches[0].AwayPlayer = p2;
				}
				if (p3 == null || p4 == null) {
					matches[1] = null;
				} else {
					matches[1].HomePlayer = p3;
					matches[1].AwayPlayer = p4;
				}				
			} else {
				var h1 = AppData.Leagues[0].Teams.Where(l => l.Id.Equals(matches[0].HomePlayer.Id));
				Player p1;
				
				if (h1.Count() > 0) {
					p1 = h1.First();
				} else {
					var h2 = AppData.Leagues[1].Teams.Where(l => l.Id.Equals(matches[0].HomePlayer.Id));
					if (h2.Count() > 0) {
						p1 = h2.First();
					} else {
						p1 = null;
					}
				}
				
				var a1 = AppData.Leagues[0].Teams.Where(l => l.Id.Equals(matches[0].AwayPlayer.Id));
				Player p2;
				
				if (a1.Count() > 0) {
					p2 = a1.First();
				} else {
					var a2 = AppData.Leagues[1].Teams.Where(l => l.Id.Equals(matches[0].AwayPlayer.Id));
					if (a2.Count() > 0) {
						p2 = a2.First();
					} else {
						p2 = null;
					}
				}
				
				var h3 = AppData.Leagues[0].Teams.Where(l => l.Id.Equals(matches[1].HomePlayer.Id));
				Player p3;
				
				if (h3.Count() > 0) {
					p3 = h3.First();
				} else {
					var h4 = AppData.Leagues[1].Teams.Where(l => l.Id.Equals(matches[1].HomePlayer.Id));
					if (h4.Count() > 0) {
						p3 = h4.First();
					} else {
						p3 = null;
					}
				}
				
				var a3 = AppData.Leagues[0].Teams.Where(l => l.Id.Equals(matches[1].AwayPlayer.Id));
				Player p4;
				
				if (a3.Count() > 0) {
					p4 = a3.First();
				} else {
					var a4 = AppData.Leagues[1].Teams.Where(l => l.Id.Equals(matches[1].AwayPlayer.Id));
					if (a4.Count() > 0) {
						p4 = a4.First();
					} else {
						p4 = null;
					}
				}
				
				var h5 = AppData.Leagues[0].Teams.Where(l => l.Id.Equals(matches[2].HomePlayer.Id));
				Player p5;
				
				if (h5.Count() > 0) {
					p5 = h5.First();
				} else {
					var h6 = AppData.Leagues[1].Teams.Where(l => l.Id.Equals(matches[2].HomePlayer.Id));
					if (h6.Count() > 0) {
						p5 = h6.First();
					} else {
						p5 = null;
					}
				}
				
				var a5 = AppData.Leagues[0].Teams.Where(l => l.Id.Equals(matches[2].AwayPlayer.Id));
				Player p6;
				
				if (a5.Count() > 0) {
					p6 = a5.First();
				} else {
					var a6 = AppData.Leagues[1].Teams.Where(l => l.Id.Equals(matches[2].AwayPlayer.Id));
					if (a6.Count() > 0) {
						p6 = a6.First();
					} else {
						p6 = null;
					}
				}


				// A match survives only if both of its teams were found; otherwise its slot is
				// nulled for the filter.
				if (p1 == null || p2 == null) {
					matches[0] = null;
				} else {
					matches[0].HomePlayer = p1;
					matches[0].AwayPlayer = p2;
				}
				if (p3 == null || p4 == null) {
					matches[1] = null;
				} else {
					matches[1].HomePlayer = p3;
					matches[1].AwayPlayer = p4;
				}

				if (p5 == null || p6 == null) {
					matches[2] = null;
				} else {
					matches[2].HomePlayer = p5;
					matches[2].AwayPlayer = p6;
				}
			}

			// Removes every match nulled above, so the count can shrink from 2 to 1 or to 0.
			matches = matches.Where(l => l != null).ToArray();

			// If nothing survived, the saved list or the defaults are used as they are, with no
			// second lookup pass.
			if (matches.Length == 0) {
				if (PreferencesManager.Instance.HasKey("matchoftheweek")) {
					matches = PreferencesManager.Instance.GetString("matchoftheweek", string.Empty).ToObject<Match[]>();
				} else {
					matches = MatchesFromDefault();
				}
			} 

			// Time-slicing: after each kit build, if more than ROUTINE_TASK_TIME_LIMIT seconds
			// passed since the last yield, the coroutine waits a frame and restarts the clock.
			float taskTime = Time.time;

			if (matches.Length == 1) {

				labelRow1Player1.text = matches[0].HomePlayer.Name;
				labelRow1Player2.text = matches[0].AwayPlayer.Name;

				Utils.BuildProfilePlayerViewFromModelOnlyKitsUI(Row1HomeTeam.transform, matches[0].HomePlayer.Inventory);
				if (Time.time - taskTime > AppData.ROUTINE_TASK_TIME_LIMIT) {
					taskTime = Time.time;
					yield return null;
				}
				Utils.BuildProfilePlayerViewFromModelOnlyKitsUI(Row1AwayTeam.transform, matches[0].AwayPlayer.Inventory);
				if (Time.time - taskTime > AppData.ROUTINE_TASK_TIME_LIMIT) {
					taskTime = Time.time;
					yield return null;
				}
				
				Row1.SetActive(true);
				Row2.SetActive(false);
			} else {
				labelRow1Player1.text = matches[0].HomePlayer.Name;
				labelRow1Player2.text = matches[0].AwayPlayer.Name;
				
				labelRow2Player1.text = matches[1].HomePlayer.Name;
				labelRow2Player2.text = matches[1].AwayPlayer.Name;
				
				Utils.BuildProfilePlayerViewFromModelOnlyKitsUI(Row1HomeTeam.transform, matches[0].HomePlayer.Inventory);
				if (Time.time - taskTime > AppData.ROUTINE_TASK_TIME_LIMIT) {
					taskTime = Time.time;
					yield return null;
				}
				Utils.BuildProfilePlayerViewFromModelOnlyKitsUI(Row1AwayTeam.transform, matches[0].AwayPlayer.Inventory);
				if (Time.time - taskTime > AppData.ROUTINE_TASK_TIME_LIMIT) {
					taskTime = Time.time;
					yield return null;
				}
				
				Utils.BuildProfilePlayerViewFromModelOnlyKitsUI(Row2HomeTeam.transform, matches[1].HomePlayer.Inventory);
				if (Time.time - taskTime > AppData.ROUTINE_TASK_TIME_LIMIT) {
					taskTime = Time.time;
					yield return null;
				}
				Utils.BuildProfilePlayerViewFromModelOnlyKitsUI(Row2AwayTeam.transform, matches[1].AwayPlayer.Inventory);
				if (Time.time - taskTime > AppData.ROUTINE_TASK_TIME_LIMIT) {
					taskTime = Time.time;
					yield return null;
				}
				
				Row1.SetActive(true);
				Row2.SetActive(true);
			}

			loaded = true;

			HideLoading(true);

			// The stored list becomes the source for the failure and empty fallbacks on the next
			// load.
			AppData.Career.MatchesOfTheWeek = matches;
			PreferencesManager.Instance.SetString("matchoftheweek", AppData.Career.MatchesOfTheWeek.ToJson());
			if (Time.time - taskTime > AppData.ROUTINE_TASK_TIME_LIMIT) {
				taskTime = Time.time;
				yield return null;
			}
		}

		/// <summary>
		/// Builds one Match per Parse row, with Player objects that carry only the Id read from the
		/// home and away columns. Names and inventories come later from the league lookup in
		/// LoadData.
		/// </summary>
		private Match[] MatchesFromParseResult (ParseObject[] matcheList) {
			Match[] result = new Match[matcheList.Length];
			for (int i = 0; i < matcheList.Length; i++) {
				result[i] = new Match{HomePlayer = new Player() {Id = matcheList[i].Get<string>(TableWeekMatches.HomePlayer.ToString())}, AwayPlayer = new Player() {Id = matcheList[i].Get<string>(TableWeekMatches.AwayPlayer.ToString())}};
			}
			return result;
		}

		/// <summary>
		/// Fixed two-match fallback taken from league 0; First throws if any of these ids is
		/// missing from that league.
		/// </summary>
		private Match[] MatchesFromDefault () {

			Match[] result = new Match[] { 
				new Match{HomePlayer = AppData.Leagues[0].Teams.First(l => l.Id.Equals("Argentina")), AwayPlayer = AppData.Leagues[0].Teams.First(l => l.Id.Equals("Brazil"))},
				new Match{HomePlayer = AppData.Leagues[0].Teams.First(l => l.Id.Equals("Spain")), AwayPlayer = AppData.Leagues[0].Teams.First(l => l.Id.Equals("Georgia"))}
			};

			return result;
		}

		#endregion
		
	}
}
