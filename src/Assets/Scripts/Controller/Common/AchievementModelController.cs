/*
 * Keeps a queue of unlocked achievements, and the front entry is the one shown to the player. An
 * unlock appends to the queue, logs and reports it, then picks a panel or popup by the current
 * scene. Claiming pays the front entry's award and drops it, then shows the next one; once the
 * queue is empty it closes the big popup and asks for a sync. The three controllers must be set
 * through their setters before unlocks or claims arrive.
 */
using System;
using System.Collections.Generic;
using Allemex.Minifootball.Model;
namespace Allemex.Minifootball.Controller.Common {
        public class AchievementModelController {
                private IAchievementSyncController _syncController;
                private IAchievementPopupController _popupController;
                private IAchievementAwardController _awardController;
                private readonly List<Achievement> _achievementsList;
                private string _achievementsId;
                /// <summary>
                /// The event delegates start as empty lambdas, so they can be invoked even when
                /// nobody has assigned a handler.
                /// </summary>
                public Action<string, string, string> AchievementLogEvent = (string a, string b, string c) => { };
                public Action<string, string, string, int> AwardLogEvent = (string a, string b, string c, int e) => { };
                public Action<string> ReportAchievement =  (string a) => { };

                public AchievementModelController (List<Achievement> achievementsList, string achievementsId) {
                        _achievementsList = achievementsList;
                        _achievementsId = achievementsId;
                }

                public AchievementModelController () : this (new List<Achievement>(), null) {}

                public List<Achievement> Achievements { get { return _achievementsList; } }

                public void SetAchievementSyncController (IAchievementSyncController aSyncController) {
                        _syncController = aSyncController;
                }

                public void SetAchievementPopupController (IAchievementPopupController popupController) {
                        _popupController = popupController;
                }

                public void SetAchievementAwardController (IAchievementAwardController awardController) {
                        _awardController = awardController;
                }

                /// <summary>
                /// Requires a non-empty queue, since the award is read from index 0; paying before
                /// removal makes sure the claimed entry is the one that gets paid.
                /// </summary>
                public void AchievementClaimed () {
                        AddMoney (Achievements[0].Award);
                        _achievementsList.RemoveAt (0);
                        if (Achievements.Count > 0) {
                                Achievement nextAchievement = Achievements[0];
                                _popupController.ShowAchievmentUnlockedPanel (nextAchievement);
                        } else {
                                _popupController.ShowPopupBig (false);
                                UpdateAchievements ();
			}
		}

		/// <summary>
		/// Credits the same amount to the local wallet and to the award controller, then logs it as
		/// an economy event.
		/// </summary>
		private void AddMoney(int amount)
		{
            AppData.LocalWallet.AddCoins(amount);
			_awardController.AddMoney (amount);
            AwardLogEvent("Economy", "Add On Achievement", "Coins", amount);
        }

        /// <summary>
        /// Does nothing when achievements are already up to date, and does not start a second sync
        /// while one is running.
        /// </summary>
        public void UpdateAchievements () {
			if (AppData.Achievements.IsUptodate) {
				return;
			}
			if (!AppData.Achievements.IsSyncing) {
				SyncAchievements();
			}
		}

		public void SyncAchievements () {
			_syncController.SyncAchievements();
		}

		/// <summary>
		/// The int argument is ignored; only the achievement is passed on to the unlock handling.
		/// </summary>
		public void Achievments_OnAchievmentUnlocked (int arg, Achievement achievement)
		{
               ActionOnAchievmentUnlocked (achievement);
		}

		private void ActionOnAchievmentUnlocked (Achievement achievement) {
			_achievementsList.Add(achievement);
				// After the append, index 0 is the oldest unclaimed entry, not necessarily the new
				// one: with [A] queued, unlocking B gives [A, B], so panels show A while the
				// in-game popup shows B.
				Achievement nextAchievement = Achievements[0];
                AchievementLogEvent("Achievment Unlock", achievement.Name, string.Empty);
                ReportAchievement(achievement.Id);
				var currentScene = _popupController.GetCurrentScene();
				switch (currentScene)
				{
						// In the None and Loader scenes nothing is shown, but the achievement
						// stays queued for a later claim.
						case Scene.None :
								break;
						case Scene.Loader :
								break;
						case Scene.Menu :
								_popupController.ShowAchievmentUnlockedPanel (nextAchievement);
								break;
						case Scene.Game:
							_popupController.ShowAchievmentUnlockedPopup(achievement);										
							break;
						case Scene.Career :
								_popupController.ShowAchievmentUnlockedPanel (nextAchievement);
								break;
						case Scene.Tournament :
								_popupController.ShowAchievmentUnlockedPanel (nextAchievement);
								break;
						case Scene.Final:
								_popupController.ShowAchievmentUnlockedPanel (nextAchievement);
								break;
			}
		}

}
}
