/*
 * Lets the player spend skill points on four stats after a level-up, then saves the result.
 * Initialize fills the points label, level label and stat bars from AppData.Career.Player, and
 * hides two shared menu objects found by name; OnDisable shows them again. The plus and minus
 * buttons change one stat by one step, redraw that bar, raise CareerDataChanged and mark the panel
 * for saving. ButtonSave then either leaves at once or drives the career service save, offering
 * retry or cancel if it fails.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Allemex.Minifootball.Career;

	namespace Allemex.Minifootball.Menu.Panel
	{
		public class PanelLevelUpController : PartialScene
		{
			// UI elements
			public GameObject statsView;
			public Text points;
			public GameObject buttonContinue;
			public Text labelLevel;
			
			
			private GameObject ProfileBar;
			private GameObject GetMore;

			/// <summary>
			/// Set by every plus or minus click; it decides whether SavePlayerData calls the
			/// service or goes straight back.
			/// </summary>
			private bool needsSave = false;
			
			protected override IEnumerator Initialize()
			{
				float taskTime = Time.time;
				
				points.text = AppData.Strings.Labels["You"]+" "+AppData.Strings.Labels["Have"]+" "+AppData.Career.Player.SkillPoints+" "+AppData.Strings.Labels["Points"];
				labelLevel.text = ""+AppData.Career.Player.Level.Current;
				
				// Yields a frame once the work since taskTime exceeds
				// AppData.ROUTINE_TASK_TIME_LIMIT, so a slow setup is spread over several frames
				// instead of stalling one.
				if(Time.time-taskTime>AppData.ROUTINE_TASK_TIME_LIMIT){
					taskTime = Time.time;
					yield return null;
				}
				
				Utils.BuildPlayerStatsFromModel(statsView.transform, AppData.Career.Player.Stats);
				
				// GameObject.Find returns only active objects, so these stay null if the bars are
				// already hidden; OnDisable checks for that before showing them.
				ProfileBar = GameObject.Find("ProfileBar");
				GetMore = GameObject.Find("GetMore");
				
				ProfileBar.SetActive(false);
				GetMore.SetActive(false);
				
				if(Time.time-taskTime>AppData.ROUTINE_TASK_TIME_LIMIT){
					taskTime = Time.time;
					yield return null;
				}
				
				// Moving the panel to the last sibling makes it draw over the other UI children of
				// its parent.
				transform.SetAsLastSibling();
			}
			
			
			public override void OnDisable(){
				if(ProfileBar!=null){
					ProfileBar.SetActive(true);
				}
				if(GetMore!=null){
					GetMore.SetActive(true);
				}
				base.OnDisable();
			}
			
			/// <summary>
			/// statNumb is compared with StatsType values, and any value that is not Speed, Stamina
			/// or Jump falls through to Shoot. Nothing changes when the player has 0 skill points
			/// or the chosen stat is already at 100.
			/// </summary>
			private void IncreaseStats(int statNumb)
			{
				needsSave = true;
				if(NoMoreSkillPoints(AppData.Career.Player.SkillPoints)){
					return;
				}else if (statNumb == (int)StatsType.Speed){
					if(StatIsFull(AppData.Career.Player.Stats.Speed)){
						return;
					}else{
						AppData.Career.Player.Stats.Speed++;
						Utils.UpdateStat(statsView.transform, AppData.Career.Player.Stats.Speed, (int)StatsType.Speed);
					}
				}else if (statNumb == (int)StatsType.Stamina){
					if(StatIsFull(AppData.Career.Player.Stats.Stamina)){
						return;
					}else{
						AppData.Career.Player.Stats.Stamina++;
						Utils.UpdateStat(statsView.transform, AppData.Career.Player.Stats.Stamina, (int)StatsType.Stamina);
					}
				}else if (statNumb == (int)StatsType.Jump){
					if(StatIsFull(AppData.Career.Player.Stats.Jump)){
						return;
					}else{
						AppData.Career.Player.Stats.Jump++;
						Utils.UpdateStat(statsView.transform, AppData.Career.Player.Stats.Jump, (int)StatsType.Jump);
					}
				}else{
					if(StatIsFull(AppData.Career.Player.Stats.Shoot)){
						return;
					}else{
						AppData.Career.Player.Stats.Shoot++;
						Utils.UpdateStat(statsView.transform, AppData.Career.Player.Stats.Shoot, (int)StatsType.Shoot);
					}
				}
				// Rebuilds the same label text as Initialize; CareerDataChanged then lets
				// subscribers redraw from the changed player data.
				points.text = AppData.Strings.Labels["You"]+" "+AppData.Strings.Labels["Have"]+" "+AppData.Career.Player.SkillPoints+" "+AppData.Strings.Labels["Points"];
				AppData.Career.CareerDataChanged();
				AppData.Achievements.Unlock(AchievementType.UpgradeStats);
			}
			
			/// <summary>
			/// Mirrors IncreaseStats without the skill-point check: it only refuses to go below 0,
			/// and it unlocks no achievement.
			/// </summary>
			private void DecreaseStats(int statNumb){
				needsSave = true;
				if(statNumb == (int)StatsType.Speed){
					if(StatIsZero(AppData.Career.Player.Stats.Speed)){
						return;
					}else{
						AppData.Career.Player.Stats.Speed--;
						Utils.UpdateStat(statsView.transform, AppData.Career.Player.Stats.Speed, (int)StatsType.Speed);
					}
				}else if (statNumb == (int)StatsType.Stamina){
					if(StatIsZero(AppData.Career.Player.Stats.Stamina)){
						return;
					}else{
						AppData.Career.Player.Stats.Stamina--;
						Utils.UpdateStat(statsView.transform, AppData.Career.Player.Stats.Stamina, (int)StatsType.Stamina);
					}
				}else if (statNumb == (int)StatsType.Jump){
					if(StatIsZero(AppData.Career.Player.Stats.Jump)){
						return;
					}else{
						AppData.Career.Player.Stats.Jump--;
						Utils.UpdateStat(statsView.transform, AppData.Career.Player.Stats.Jump, (int)StatsType.Jump);
					}
				}else{
					if(StatIsZero(AppData.Career.Player.Stats.Shoot)){
						return;
					}else{
						AppData.Career.Player.Stats.Shoot--;
						Utils.UpdateStat(statsView.transform, AppData.Career.Player.Stats.Shoot, (int)StatsType.Shoot);
					}
				}
				
				points.text = AppData.Strings.Labels["You"]+" "+AppData.Strings.Labels["Have"]+" "+AppData.Career.Player.SkillPoints+" "+AppData.Strings.Labels["Points"];
				AppData.Career.CareerDataChanged();
				
			}
			
			public void ButoonPlus(int statNumb)
			{
				SoundController.PlayButtonClick(ButtonType.Click);
				IncreaseStats(statNumb);
			}
			
			public void ButoonMinus(int statNumb)
			{
				SoundController.PlayButtonClick(ButtonType.Click);
				DecreaseStats(statNumb);
				
			}
			
			
			private bool NoMoreSkillPoints(int skillPoints){
				if(skillPoints==0){
					return true;
				}else{
					return false;
				}
			}
			
			/// <summary>
			/// Tests equality with 100 rather than &gt;= 100, so a value above 100 reads as not
			/// full.
			/// </summary>
			private bool StatIsFull(int statScore){
				if(statScore==100){
					return true;
				}else{
					return false;
				}
			}
			
			private bool StatIsZero(int statScore){
				if(statScore==0){
					return true;
				}else{
					return false;
				}
			}
			
			public void ButtonSave()
			{
				ActionSave();
			}
			
			private void ActionSave(){
				StartCoroutine(SavePlayerData());
			}
			
			/// <summary>
			/// With no changes it calls ActionBack at once. Otherwise it shows the saving spinner
			/// and yields one frame so the spinner can appear. It then advances the service
			/// enumerator one step per frame, and Current after the last MoveNext holds the final
			/// Result.
			/// </summary>
			IEnumerator SavePlayerData(){
				if(needsSave){
					LoadingController.ShowLoading("LoadingLabelSaving");
					yield return null;
					
					IEnumerator<Result> saveCheck = AppData.CareerService.SaveUserPlayerAfterLevelUp(AppData.Career.Player);
					while(saveCheck.MoveNext()){
						yield return null;
					}
					
					// On failure the dialog offers Cancel, which leaves without saving, and Retry,
					// which restarts this whole coroutine through ActionSave.
					if(saveCheck.Current.Failed){
						LoadingController.HideLoading();
						DialogController.Instance.ShowDialog("DialogContentConnectionProblem", "ConnectionProblem",
								() => ProblemCancel(),
								() => ProblemRetry(),
								"Cancel", "Retry", true);
					}else{
						ActionBack();
					}
				}else{
					ActionBack();
				}
				
			}
			
			void ProblemCancel(){
				ActionBack();
			}
			
			void ProblemRetry(){
				ActionSave();
			}
		}
	}
