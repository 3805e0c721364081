/*
 * Shows the matches of the week as rows of home and away flags and names, lets the user pick one
 * side of one row, and starts a match with that pick. Initialize fills one row for each non-null
 * match. SelectRow and then SelectCol record the choice, highlight it and enable the start button.
 * StartGame builds MatchData for Transistor and loads the game scene asynchronously.
 */
namespace Allemex.Minifootball.Menu.Panel
{
	using UnityEngine;
	using UnityEngine.UI;
	using System.Collections;
	using System.Collections.Generic;
	using Allemex.Minifootball.Career;
	using Allemex.Minifootball.Model;
	
	
	public class PanelMOTWController : PartialScene 
	{	
		public GameObject[] Rows;
		public Button buttonStartGame;
		
		public Scene LoadScene = Scene.Game;
		
		/// <summary>
		/// -1 means nothing is chosen yet; SelectRow must run before SelectCol, which indexes Rows
		/// with this value.
		/// </summary>
		private int selectedRow = -1;
		private int selectedCol = -1;
		
		protected override IEnumerator Initialize()
		{
			// Rows is indexed in step with MatchesOfTheWeek, so it needs at least as many entries;
			// rows for null matches are left as they were.
			for(int i = 0; i < AppData.Career.MatchesOfTheWeek.Length; ++i)
			{
				if(AppData.Career.MatchesOfTheWeek[i]!=null)
				{
					Rows[i].SetActive(true);
					// Flag sprites are loaded from Resources by the player Id under
					// Textures/Flags.
					Rows[i].transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = 
						Resources.Load<Sprite>("Textures/Flags/"+AppData.Career.MatchesOfTheWeek[i].HomePlayer.Id);
					Rows[i].transform.GetChild(0).GetChild(1).GetComponent<Text>().text = AppData.Career.MatchesOfTheWeek[i].HomePlayer.Name;
					
					Rows[i].transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = 
						Resources.Load<Sprite>("Textures/Flags/"+AppData.Career.MatchesOfTheWeek[i].AwayPlayer.Id);
					Rows[i].transform.GetChild(1).GetChild(1).GetComponent<Text>().text = AppData.Career.MatchesOfTheWeek[i].AwayPlayer.Name;
				}
			}
			yield break;
		}
		
		public void SelectRow(int index)
		{
			selectedRow = index;
		}
		
		public void SelectCol(int index)
		{
			selectedCol = index;
			// Every home and away cell is reset to the dark colour first, so only the newly chosen
			// cell stays highlighted.
			for(int row = 0; row < Rows.Length; ++row)
			{
				Rows[row].transform.GetChild(0).GetComponent<Image>().color = new Color32(51, 51, 59, 230);
				Rows[row].transform.GetChild(1).GetComponent<Image>().color = new Color32(51, 51, 59, 230);
			}
			Rows[selectedRow].transform.GetChild(selectedCol).GetComponent<Image>().color = new Color32(99, 99, 110, 255);
			buttonStartGame.interactable = true;
		}
		
		public void ButtonStart()
		{
			SoundController.PlayButtonClick(ButtonType.Enter);
			ActionStart();
		}
	
		private void ActionStart()
		{
			StartCoroutine(StartGame());
		}
		
		private IEnumerator StartGame()
		{
			LoadingController.ShowLoading("LoadingLabelGetRandomMatch");
			yield return null;
				
			Player homePlayer = AppData.Career.MatchesOfTheWeek[selectedRow].HomePlayer;
			Player awayPlayer = AppData.Career.MatchesOfTheWeek[selectedRow].AwayPlayer;
			
			// selectedCol 0 puts the home player in Player1; any other column swaps the sides, so
			// the chosen player is Player1.
			Transistor.Instance.InitializeMatchData( 
				new MatchData{ Player1 = (selectedCol == 0 ? homePlayer : awayPlayer),
					Player2 = (selectedCol == 0 ? awayPlayer : homePlayer),
					CurrentStageName = GameMode.Friendly.ToString(),
					GameMode = GameMode.MatchOfTheWeek,
					Time = AppData.GameData.Settings.CurrentMatchTime,
					StadiumIndexes = AppData.GameData.Settings.StadiumIndexes});
				
			AsyncOperation task = Application.LoadLevelAsync(LoadScene.ToString());
			while (!task.isDone) 
			{
					yield return null;
			}
				
		}
		
	}
}
