/*
 * Shows the two teams of an upcoming match and starts it. SetMatch must be called first, since
 * Initialize reads match and mode to fill both team views. StartMatch records league and
 * qualification matches before play, hands MatchData to Transistor and loads the game scene
 * asynchronously.
 */
namespace Allemex.Minifootball.Menu.Panel
{
	using UnityEngine;
	using UnityEngine.UI;
	using System.Collections;
	using System.Collections.Generic;
	using Allemex.Minifootball.Model;
	using Allemex.Minifootball.Career;
	
	
	public class PanelNextMatchController : PartialScene {
		
		public TeamViewController HomeSelection;
		public TeamViewController AwaySelection;
		
		private Match match;
		private GameMode mode;
		
		protected override IEnumerator Initialize()
		{
			
			// These three modes require a CareerMatch; the cast throws if another Match type was
			// passed to SetMatch.
			if(mode == GameMode.League ||  mode == GameMode.Qualification || mode == GameMode.Friendly){
				HomeSelection.InitializeTeams(((CareerMatch)match).HomePlayer, mode);
				AwaySelection.InitializeTeams(((CareerMatch)match).AwayPlayer, mode);
				
			}else{
				HomeSelection.InitializeTeams(match.HomePlayer, mode);
				AwaySelection.InitializeTeams(match.AwayPlayer, mode);
			}
			
			// Waits for each team view to finish refreshing, home before away.
			yield return StartCoroutine(HomeSelection.RefreshView());
			yield return StartCoroutine(AwaySelection.RefreshView());
		}

		/// <summary>
		/// mode defaults to Friendly when omitted.
		/// </summary>
		public void SetMatch(Match match, GameMode mode = GameMode.Friendly)
		{
			this.match = match;
			this.mode = mode;
		}
		
		public void StartGame(){
			ActionStartGame();
		}
		
		private void ActionStartGame(){
			StartCoroutine(StartMatch());
		}
		
		
		IEnumerator StartMatch(){
			
			LoadingController.ShowLoading("Loading");
            yield return null;
			
			// Before the game loads, league and qualification matches are marked played with empty
			// summaries and a 0 to 3 score. They are tagged with the league and run, or with the
			// qualification category, and saved to PlayerPrefs under lastmatchcareerkey, and the
			// career is flagged out of date. Friendly matches skip this step.
			if(mode == GameMode.League ||  mode == GameMode.Qualification){
				((CareerMatch)match).Data = null;
				match.IsPlayed = true;
				match.HomeSumarry = new Sumarry();
				match.AwaySumarry = new Sumarry();
				match.HomeScore = 0;
				match.AwayScore = 3;
				if(mode == GameMode.League){
					((CareerMatch)match).LeagueId = AppData.Career.League.Id;
					((CareerMatch)match).Run = AppData.Career.ServerStatus.Run;
					((CareerMatch)match).Category = MatchCategory.League;
				}else{
					((CareerMatch)match).Category = MatchCategory.Qualification;
				}
				PlayerPrefs.SetString("lastmatchcareerkey", match.ToString());
				AppData.Career.IsUptodate = false;
			}
			
			
			Transistor.Instance.InitializeMatchData(
				new MatchData{	Player1 =  match.HomePlayer, 
								Player2 = match.AwayPlayer, 
								CurrentStageName = mode.ToString(),
								GameMode = mode,
								Time = AppData.GameData.Settings.CareerMatchTime,
								StadiumIndexes = AppData.GameData.Settings.StadiumIndexes
				});
				
			AsyncOperation task = Application.LoadLevelAsync(Scene.Game.ToString());
			while (!task.isDone) {
					yield return null;
			}
			
		}
	}
}
