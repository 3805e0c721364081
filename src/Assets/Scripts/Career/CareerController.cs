/*
 * Runs the career menu scene. On activation it reloads stale career data, connects panel callbacks
 * and opens the Relegation, Main or Qualification panel depending on lock and professional state.
 * After that it shows the last-run dialog and any pending level-up. Panels are reached by indexing
 * the inherited panels array with CareerPanels values. The match routines fill a MatchData, hand
 * it to Transistor and load the Game scene. The showLevelUp flag is set by the player's level-up
 * event between enable and disable, and FixedUpdate switches to Relegation once the server reports
 * a lock after activation.
 */
using System;
using System.Collections;
using System.Linq;
using Allemex.Minifootball.Menu;
using Allemex.Minifootball.Model;
using Allemex.Minifootball.Menu.Panel;
using UnityEngine;

namespace Allemex.Minifootball.Career
{
    public class CareerController : MainScene
    {
        /// <summary>
        /// Each value is an index into the panels array, so the panel order in the scene must
        /// follow this numbering; the casts below rely on each slot holding the matching panel
        /// type.
        /// </summary>
        private enum CareerPanels
        {
            Main = 0,
            Prematch = 1,
            Result = 2,
            Info = 3,
            Qualification = 4,
            Relegation = 5,
            Profile = 6,
            Statistics = 7,
            Inventory = 8,
            Achievments = 9,
            GetMore = 10,
            Challange = 11,
            CareerTree = 12,
            LevelUp = 13,
            QualificationDialog = 14,
            CareerLeagueInfo = 15,
        }

        /// <summary>
        /// Set by ShowNextMatchWithFriendly and GetRandomMatch, and read by StartGame and
        /// SaveCareerMatchInPrefsBeforeStart; it must be set before a game is started.
        /// </summary>
        Match nextMatch;
        /// <summary>
        /// Becomes true only at the end of a successful RoutineActivate; until then FixedUpdate
        /// ignores the lock state.
        /// </summary>
        bool activated;
        /// <summary>
        /// Ensures that a lock seen by FixedUpdate switches to Relegation only once.
        /// </summary>
        bool careerLocked;
        bool showLevelUp;

        protected override IEnumerator RoutineActivate()
        {
            LoadingController.ShowLoading("LoadingLabelCareer");
            yield return StartCoroutine(RegisterForPartialScenes());
            // With no registered panels there is nothing to show, so the loading overlay is
            // removed and activation stops.
            if (panels.Length == 0)
            {
                LoadingController.HideLoading();
                yield break;
            }

            (panels[(int)CareerPanels.Main] as PanelCareerHome).SetStartTab(0);


            // Career data is fetched only when marked stale; the match and challenge starters
            // clear IsUptodate, so returning from a game forces this reload.
            if (!AppData.Career.IsUptodate)
            {
                StartCoroutine(AppData.CareerService.LoadCareer(scene, AppData.Career, AppData.Achievements));
                // Waits until the view tasks finish or the service stops working; a stop without
                // the view tasks done is treated as a connection failure.
                while (AppData.CareerService.IsWorking && !AppData.CareerService.TasksForViewDone)
                    yield return null;

                if (!AppData.CareerService.TasksForViewDone)
				{
					// Cancel leaves for the previous scene and Retry re-enables this component;
					// activation ends here without opening a panel.
					DialogController.Instance.ShowDialog("DialogContentConnectionProblem", "ConnectionProblem", ProblemCancel, ProblemRetry, "Cancel", "Retry");
					yield break;
				}
            }
            (panels[(int)CareerPanels.Challange] as PanelChallangeController).SetActions(ShowPlayerInfoForChallenge, AcceptChallangeAndPlay);
            (panels[(int)CareerPanels.Main] as PanelCareerHome).SetActions(ShowPlayerInfo, ShowNextMatch, ShowMatchResult, true);
            // A locked career always lands on Relegation, whatever the player's professional
            // state.
            if (AppData.Career.ServerStatus.IsLocked)
            {
                careerLocked = true;
                panelToActivate = (int)CareerPanels.Relegation;
            }
            else
            {
                careerLocked = false;

                if (AppData.Career.Player.IsProfessional)
                    panelToActivate = (int)CareerPanels.Main;
                else
                    panelToActivate = (int)CareerPanels.Qualification;
            }

            (panels[(int)CareerPanels.CareerTree] as PanelCareerTree).SetActions(ShowPlayerInfoForChallenge, ShowLeagueInfo);
            TimeController.Instance.Initialize();
            activated = true;
            // The first panel is fully activated before the end-of-load check, so the dialog or
            // level-up opens on top of it.
            yield return StartCoroutine(ActivatePanel(panelToActivate));
            if (!AppData.Career.ServerStatus.IsLocked)
                CareerLoadEndCheck();
        }

        /// <summary>
        /// If the last-run info was already displayed, only a pending level-up is shown. Otherwise
        /// the qualification dialog opens first, followed by the level-up panel when one is
        /// pending.
        /// </summary>
        private void CareerLoadEndCheck()
        {
            if (AppData.Career.Player.LastRunInfo.Displayed)
            {
                if (showLevelUp)
                    ShowLevelUp();
            }
            else
            {
                if (showLevelUp)
                    StartCoroutine(RoutineDialoAndLevelUp());
                else
                    StartCoroutine(ActivatePanel((int)CareerPanels.QualificationDialog));
            }
        }

        /// <summary>
        /// Steps the dialog's activation enumerator once per frame until it ends, and only then
        /// opens LevelUp, so the two panels come up in order.
        /// </summary>
        private IEnumerator RoutineDialoAndLevelUp()
        {
            var en = ActivatePanel((int)CareerPanels.QualificationDialog);
            while (en.MoveNext())
            {
                yield return null;
            }
            yield return StartCoroutine(ActivatePanel((int)CareerPanels.LevelUp));
        }

        private void ShowLeagueInfo()
        {
			StartCoroutine(ActivatePanel((int)CareerPanels.CareerLeagueInfo));
        }

        private void ShowPlayerInfoForChallenge(Allemex.Minifootball.Model.Player player)
        {
            panels[(int)CareerPanels.Info].GetComponent<PanelInfoController>().SetInfo(player, ChallangeAndPlay, AcceptChallangeAndPlay, null);
			StartCoroutine(ActivatePanel((int)CareerPanels.Info));
		}

        /// <summary>
        /// Subscribes for as long as the scene is enabled; the handler only sets a flag, which is
        /// consumed later.
        /// </summary>
        protected override void MainSceneOnEnable()
        {
            AppData.Career.Player.Level.OnLevelUp += Level_OnLevelUp;
        }

        protected override void MainSceneOnDisable()
        {
            AppData.Career.Player.Level.OnLevelUp -= Level_OnLevelUp;
            // A locked career is marked stale with Run reset to -1 when leaving, so the next
            // activation fetches it again.
            if (AppData.Career.ServerStatus.IsLocked)
            {
                AppData.Career.IsUptodate = false;
                AppData.Career.ServerStatus.Run = -1;
            }
        }

        /// <summary>
        /// Waits until the panel that requested back has deactivated. Root panels (Main,
        /// Qualification, Relegation) hand over to ActionFromLastPanel. Listed sub-panels rebuild
        /// the queue as -1 followed by the root panel for the current state, and then
        /// ActivatePanel(-2) is run.
        /// </summary>
        protected override IEnumerator WaitForPartialBackAndMakeMove(PartialScene backCaller)
        {
            while (backCaller.isActiveAndEnabled)
                yield return null;

            if (panels[(int)CareerPanels.Main].Equals(backCaller) || panels[(int)CareerPanels.Qualification].Equals(backCaller) || panels[(int)CareerPanels.Relegation].Equals(backCaller))
            {
                UnityEngine.Debug.Log("Back From Last Panel: " + this.name);
                yield return StartCoroutine(ActionFromLastPanel());
                yield break;
            }

            if (panels[(int)CareerPanels.QualificationDialog].Equals(backCaller) || panels[(int)CareerPanels.Profile].Equals(backCaller) || panels[(int)CareerPanels.GetMore].Equals(backCaller) || panels[(int)CareerPanels.Challange].Equals(backCaller) || panels[(int)CareerPanels.CareerTree].Equals(backCaller))
            {
                panelQueue.Clear();
                panelQueue.Add(-1);
                if (AppData.Career.ServerStatus.IsLocked)
                    panelQueue.Add((int)CareerPanels.Relegation);
                else
                    panelQueue.Add(AppData.Career.Player.IsProfessional ? (int)CareerPanels.Main : (int)CareerPanels.Qualification);
            }

            // Unity's object truth test is false once the caller has been destroyed, in which case
            // no panel is activated.
            if (backCaller)
            	yield return StartCoroutine(ActivatePanel(-2));
        }

		protected override void ActionOnProfileBar()
		{
            // Opening the profile is skipped while Profile or Inventory is already showing.
            if (currentPanel == (int)CareerPanels.Profile || currentPanel == (int)CareerPanels.Inventory) return;
			StartCoroutine(ActivatePanel((int)CareerPanels.Profile));
		}

        public void ButtonPersonalStatistics()
        {
            SoundController.PlayButtonClick(ButtonType.Enter);
            ActionPersonalStatistics();
        }
        private void ActionPersonalStatistics()
        {
            if (currentPanel == (int)CareerPanels.Statistics) return;
            StartCoroutine(ActivatePanel((int)CareerPanels.Statistics));
        }

        public void ButtonPersonalItems()
        {
            SoundController.PlayButtonClick(ButtonType.Enter);
            ActionPersonalItems();
        }

        public void ActionPersonalItems()
        {
            if (currentPanel == (int)CareerPanels.Inventory) return;
            StartCoroutine(ActivatePanel((int)CareerPanels.Inventory));
        }

        void ShowLevelUp()
        {
            ActionLevelUp();
            showLevelUp = false;
        }

        void Level_OnLevelUp()
        {
            showLevelUp = true;
        }
		
        public void ActionLevelUp()
        {
            StartCoroutine(ActivatePanel((int)CareerPanels.LevelUp));    
        }

        public void ButtonAchievments()
        {
            SoundController.PlayButtonClick(ButtonType.Enter);
            ActionAchievments();
        }

        /// <summary>
        /// Opens at once when achievements are current. Otherwise it starts a sync, unless one is
        /// already running, and waits for it to end.
        /// </summary>
        private void ActionAchievments()
        {
            if (AppData.Achievements.IsUptodate)
			{
                StartCoroutine(ActivatePanel((int)CareerPanels.Achievments));
                return;
			}
			else if (!AppData.Achievements.IsSyncing)
            {
				AchievementController.Instance.UpdateAchievements();
			}
			StartCoroutine(WaitAchievementsSyncAndLoad());
        }

        IEnumerator WaitAchievementsSyncAndLoad()
        {
			LoadingController.ShowLoading("LoadingLabelAchievements");
			while (AppData.Achievements.IsSyncing)
				yield return null;
			// The loading overlay is hidden here only on failure; on success the panel activation
			// takes over.
			if (AppData.Achievements.IsUptodate)
			{
				StartCoroutine(ActivatePanel((int)CareerPanels.Achievments));
			}
			else
			{
				LoadingController.HideLoading();
				DialogController.Instance.ShowDialog("ConnectionProblem", "Sorry");
			}
        }

        public void ButtonGetMore()
        {
            SoundController.PlayButtonClick(ButtonType.Enter);
            ActionGetMore();
        }
        /// <summary>
        /// Three cases: while the service is busy it waits for it to end, with current data it
        /// opens the panel directly, and otherwise it reloads the career first.
        /// </summary>
        private void ActionGetMore()
        {
            if (currentPanel == (int)CareerPanels.GetMore) return;
            if (AppData.CareerService.IsWorking)
            {
                StartCoroutine(WaitForEndAndLoadGetMore());
                return;
            }
            else if (AppData.Career.IsUptodate)
            {
                StartCoroutine(ActivatePanel((int)CareerPanels.GetMore));
                return;
            }
            StartCoroutine(UpdateDataAndLoadGetMore());
        }

        private IEnumerator UpdateDataAndLoadGetMore()
        {
            LoadingController.ShowLoading("LoadingLabelProfile");
            yield return null;
            // The scene value is taken from the MainScene on the main camera; the enumerator is
            // stepped by hand so that its last Current holds the result.
            var serverTask = AppData.CareerService.LoadCareer(Camera.main.GetComponent<MainScene>().scene, AppData.Career, AppData.Achievements);
            while (serverTask.MoveNext())
            {
                yield return null;
            }
            if (serverTask.Current.Failed)
            {
                DialogController.Instance.ShowDialog("DialogContentConnectionProblem", "ConnectionProblem");
                yield break;
            }
            yield return StartCoroutine(ActivatePanel((int)CareerPanels.GetMore));
        }
        private IEnumerator WaitForEndAndLoadGetMore()
        {
            LoadingController.ShowLoading("LoadingLabelProfile");
            yield return null;
            while (AppData.CareerService.IsWorking)
                yield return null;
            if (AppData.Career.IsUptodate)
                yield return StartCoroutine(ActivatePanel((int)CareerPanels.GetMore));
            else
            {
                DialogController.Instance.ShowDialog("DialogContentConnectionProblem", "ConnectionProblem");
                yield break;
            }
        }
        public void ButtonTileChallange()
        {
            SoundController.PlayButtonClick(ButtonType.Enter);
            ActionTileChallange();
        }
        private void ActionTileChallange()
        {
             if (currentPanel == (int)CareerPanels.Challange) return;
			if (AppData.CareerService.IsWorking)
            {
                StartCoroutine(WaitForEndAndLoadChallenge());
                return;
            }
            StartCoroutine(ActivatePanel((int) CareerPanels.Challange));
        }

        private IEnumerator WaitForEndAndLoadChallenge()
        {
            LoadingController.ShowLoading("LoadingLabelChallenges");
            yield return null;
            // Stops waiting as soon as challenges are loaded, even if other service tasks are
            // still running.
            while (AppData.CareerService.IsWorking && ! AppData.CareerService.TaskGetChallengesDone)
                yield return null;
            if (AppData.CareerService.TaskGetChallengesDone)
                StartCoroutine(ActivatePanel((int)CareerPanels.Challange));
            else
            {
                // When challenges did not load, a forced update takes precedence over the
                // connection dialog.
                if (AppData.GameData.ForceUpdate)
                {
                    ShowUpdateView();
                    yield break;
                }
                else
				{
					DialogController.Instance.ShowDialog("DialogContentConnectionProblem", "ConnectionProblem");
					yield break;
				}
            }
        }

        public void ButtonTileLeagueTree()
        {
            SoundController.PlayButtonClick(ButtonType.Enter);
            ActionTileLeagueTree();
        }
        private void ActionTileLeagueTree()
        {
            if (currentPanel == (int)CareerPanels.CareerTree) return;
            StartCoroutine(ActivatePanel((int)CareerPanels.CareerTree));
        }

		private void ProblemCancel()
		{
            LoadingController.ShowLoading();
            // Leaves the career scene for the scene recorded in previousScene.
            Application.LoadLevel(previousScene.ToString());
		}

        private void ProblemRetry()
        {
			// Disabling and re-enabling the component runs Unity's OnDisable and OnEnable again.
			this.enabled = false;
			this.enabled = true;
        }

        public void ShowNextMatch(Match match)
        {
            ShowNextMatchWithFriendly(match, false);
        }

		/// <summary>
		/// The mode is Friendly when requested, otherwise League for professionals and
		/// Qualification for others; the match is kept in nextMatch for StartGame.
		/// </summary>
		public void ShowNextMatchWithFriendly(Match match, bool friendly = false)
		{
			nextMatch = match;
			if (friendly)
				(panels[(int)CareerPanels.Prematch] as PanelNextMatchController).SetMatch(match, GameMode.Friendly);
			else if (AppData.Career.Player.IsProfessional)
				(panels[(int)CareerPanels.Prematch] as PanelNextMatchController).SetMatch(match, GameMode.League);
			else
				(panels[(int)CareerPanels.Prematch] as PanelNextMatchController).SetMatch(match, GameMode.Qualification);
			StartCoroutine(ActivatePanel((int)CareerPanels.Prematch));
		}

        public void ButtonPlay()
        {
            SoundController.PlayButtonClick(ButtonType.Enter);
            ActionPlayNext();
        }

        private void ActionPlayNext()
        {
            StartCoroutine(RoutinePlayNext());
        }

        /// <summary>
        /// For professionals it opens the first unplayed league match. When none is left it offers
        /// a friendly match, showing the explanatory dialog until the hint has been accepted once.
        /// </summary>
        private IEnumerator RoutinePlayNext()
        {
            LoadingController.ShowLoading("LoadingLabelGetRandomMatch");
            yield return null;
            if (AppData.Career.Player.IsProfessional)
            {
                if (AppData.Career.League.MyMatches.Where(p => p.IsPlayed == false).Count() > 0)
                {
                    ShowNextMatch(AppData.Career.League.MyMatches.Where(p => p.IsPlayed == false).First());
					// Resets the hint, so the friendly dialog appears again after the next round
					// of league matches.
					AppData.FriendlyMatchHintShown = false;
				}
                else
                {
                    if (AppData.FriendlyMatchHintShown)
                        ActionPlayFriendly();
                    else
					    DialogController.Instance.ShowDialog(string.Format(AppData.Strings.Labels["CareerDialogContentFriendly"], TimeController.Instance.leftTimeString), AppData.Strings.Labels["CareerDialogTitleFriendly"], ActionPlayFriendly, null, false);
                }
            }
        }

        private void ActionPlayFriendly()
        {
            AppData.FriendlyMatchHintShown = true;
            StartCoroutine(GetRandomMatch(true));
        }

        public void ShowMatchResult(Match match)
        {
            panels[(int)CareerPanels.Result].GetComponent<PanelResultController>().Activate(match, true);    
            StartCoroutine(ActivatePanel((int)CareerPanels.Result));            
        }

        public void ShowPlayerInfo(Allemex.Minifootball.Model.Player player)
        {
            panels[(int)CareerPanels.Info].GetComponent<PanelInfoController>().SetInfo(player, ChallangeAndPlay, AcceptChallangeAndPlay, null);
            StartCoroutine(ActivatePanel((int)CareerPanels.Info));
        }

        /// <summary>
        /// Used when this player issues the challenge: the home side's match is tagged Challange.
        /// Cached Parse data is cleared, the career is marked stale and the challenge cost is
        /// deducted and saved before loading.
        /// </summary>
        public void ChallangeAndPlay(ChallangeMatch match)
        {
            AppData.Career.IsUptodate = false;
            match.Data = null;
            match.HomePlayer.Data = null;
            match.AwayPlayer.Data = null;
            match.HomeMatch.Category = MatchCategory.Challange;
            AppData.LocalWallet.RemoveCoins(AppData.GameData.GameParams.CoinsOnChallenge);
            AppData.LocalWallet.SaveInPrefs();
			Analytics.LogEvent("Economy", "Block On Challenge", "Coins", AppData.GameData.GameParams.CoinsOnChallenge);
            StartCoroutine(StartChallangeGame(match));
        }

		/// <summary>
		/// Same as ChallangeAndPlay, except the away side's match is tagged and a different
		/// analytics label is used.
		/// </summary>
		public void AcceptChallangeAndPlay(ChallangeMatch match)
		{
            AppData.Career.IsUptodate = false;
			match.Data = null;
			match.HomePlayer.Data = null;
			match.AwayPlayer.Data = null;
			match.AwayMatch.Category = MatchCategory.Challange;
			AppData.LocalWallet.RemoveCoins(AppData.GameData.GameParams.CoinsOnChallenge);
			AppData.LocalWallet.SaveInPrefs();
			Analytics.LogEvent("Economy", "Spent On Challenge", "Coins", AppData.GameData.GameParams.CoinsOnChallenge);
			StartCoroutine(StartChallangeGame(match));
		}

		IEnumerator StartChallangeGame(ChallangeMatch match)
		{
			LoadingController.ShowLoading("Loading");
			yield return null;
			Utils.SaveChallangeMatchInPrefsBeforeStart(match);
			MatchData data = new MatchData();
			// For a finished challenge the away player becomes Player1; otherwise the home player
			// does. All other settings are the same in both branches.
			if (match.IsFinished)
			{
				data.Player1 = match.AwayPlayer;
				data.Player2 = match.HomePlayer;
				data.GameMode = GameMode.Challange;
				data.Time = AppData.GameData.Settings.CareerMatchTime;
				data.StadiumIndexes = AppData.GameData.Settings.StadiumIndexes;
			}
			else
			{
				data.Player1 = match.HomePlayer;
				data.Player2 = match.AwayPlayer;
				data.GameMode = GameMode.Challange;
				data.Time = AppData.GameData.Settings.CareerMatchTime;
				data.StadiumIndexes = AppData.GameData.Settings.StadiumIndexes;
            }
            Transistor.Instance.InitializeMatchData(data);
			AsyncOperation task = Application.LoadLevelAsync(Scene.Game.ToString());
			while (!task.isDone)
				yield return null;
		}

		public void ButtonStartGame()
        {
            SoundController.PlayButtonClick(ButtonType.Enter);
            // Marking the career stale makes RoutineActivate reload it after the game.
            AppData.Career.IsUptodate = false;
            ActionStartGame();
        }

        private void ActionStartGame()
        {
            StartCoroutine(StartGame());
        }

        private IEnumerator StartGame()
        {
            LoadingController.ShowLoading("Loading");
            yield return null;
            SaveCareerMatchInPrefsBeforeStart();
            MatchData data = new MatchData();
            data.Player1 = nextMatch.HomePlayer;
            data.Player2 = nextMatch.AwayPlayer;
            // A locked career plays in Qualification mode even for a professional player.
            data.GameMode = AppData.Career.Player.IsProfessional && !AppData.Career.ServerStatus.IsLocked ? GameMode.League : GameMode.Qualification;
            data.Time = AppData.GameData.Settings.CareerMatchTime;
            data.StadiumIndexes = AppData.GameData.Settings.StadiumIndexes;
            Transistor.Instance.InitializeMatchData(data);
                        
            AsyncOperation task = Application.LoadLevelAsync(Scene.Game.ToString());
            while (!task.isDone)
                yield return null;
        }

        /// <summary>
        /// Writes a record of nextMatch to PlayerPrefs before the game loads. It is already marked
        /// played, with a 0–3 score, and carries the current league id and run.
        /// </summary>
        private void SaveCareerMatchInPrefsBeforeStart()
        {
            CareerMatch match = new CareerMatch();
            match.HomePlayer = nextMatch.HomePlayer;
            match.AwayPlayer = nextMatch.AwayPlayer;
            match.HomeSumarry = new Sumarry();
            match.AwaySumarry = new Sumarry();
            match.HomeScore = 0;
            match.AwayScore = 3;
            match.IsPlayed = true;
            match.LeagueId = AppData.Career.League.Id;
            match.Run = AppData.Career.ServerStatus.Run;
            PlayerPrefs.SetString("lastmatchcareerkey", match.ToString());
        }

        public void ButtonPlayRandomMatch()
        {
            SoundController.PlayButtonClick(ButtonType.Enter);
            ActionPlayRandomMatch();
        }

        public void ButtonPlayFriendlyMatch()
        {
            SoundController.PlayButtonClick(ButtonType.Enter);
            ActionPlayFriendly();
        }

        private void ActionPlayRandomMatch()
        {
            StartCoroutine(GetRandomMatch(false));
        }

        private IEnumerator GetRandomMatch(bool isFriendly)
        {
            LoadingController.ShowLoading("LoadingLabelGetRandomMatch");
            yield return null;

            var task = AppData.CareerService.GetRandomPlayer(AppData.Career.Player.Level.Current);

            while (task.MoveNext())
                yield return null;

            var result = task.Current;

            if (result.Failed)
			{
				DialogController.Instance.ShowDialog("DialogContentConnectionProblem", "ConnectionProblem");
				yield break;
			}

            // At least two candidates are required, so that one can differ from the current
            // player.
            if (result.Response == null || result.Response.Count() < 2)
			{
				DialogController.Instance.ShowDialog("DialogContentConnectionProblem", "ConnectionProblem");
				yield break;
			}

            // Range with int bounds excludes the maximum, so with 5 entries it picks 0 to 4, and
            // it redraws while the pick is the player's own object.
            int rand = UnityEngine.Random.Range(0, result.Response.Count());
            while (AppData.Career.Player.Id.Equals(result.Response.ElementAt(rand).ObjectId))
            {
                rand = UnityEngine.Random.Range(0, result.Response.Count());
            }

            nextMatch = new CareerMatch() { HomePlayer = AppData.Career.Player, AwayPlayer = Utils.GetPlayerFromParseObject(result.Response.ElementAt(rand)) };
			ShowNextMatchWithFriendly(nextMatch, isFriendly);
		}

        /// <summary>
        /// Polls every physics step for a lock reported after activation; careerLocked limits the
        /// switch to a single time.
        /// </summary>
        void FixedUpdate()
        {
            if (AppData.Career.ServerStatus.IsLocked && activated && (!careerLocked))
			{
				LockCareerCenter();
			}
        }

        void LockCareerCenter()
        {
            careerLocked = true;
            StartCoroutine(ActivatePanel((int)CareerPanels.Relegation));
        }
    }
}
