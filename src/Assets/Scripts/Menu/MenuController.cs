/*
 * Runs the main menu scene. On start it restores the last tab and tile from the cross-scene
 * Transistor singleton, wires callbacks into the panels, and then sends each tile click either to
 * a panel or to a scene load. Most data-backed actions follow the same pattern: if the career
 * service is busy they wait for it, if career data is stale they start LoadCareer and poll it, and
 * then they open the panel or show an update or connection dialog. While one of these waits runs,
 * skipEnd makes the CareerDataLoadingEnd handler ignore one event, and the waiting coroutine runs
 * the load-end check itself. The level-up event only raises showLevelUp, which CareerLoadEndCheck
 * consumes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Parse;
using Allemex.Minifootball.Career;
using Allemex.Minifootball.Model;
using Allemex.Minifootball.Menu.Panel;
using Allemex.Minifootball.Networking;
using UnityEngine;

namespace Allemex.Minifootball.Menu
{
    public partial class MenuController : MainScene
    {
        public const int PORT_NUMBER = 25002;
        public const int MAX_PLAYER = 32;
        public const string GAME_NAME = "MiniFootball";
        /// <summary>
        /// Restores the tab and tile saved in Transistor before this scene was left. Only QuickPlay
        /// and AllTournaments choose a panel to reopen through panelToActivate; every other tile
        /// leaves that field as it was.
        /// </summary>
        protected override IEnumerator Initialize()
        {
            currentTab = Transistor.Instance.LastMenuTab;
            currentTile = Transistor.Instance.LastMenuTile;
            (this.panels[(int) MainMenuPanels.Main] as PanelMainMenu).SetStartTab(currentTab);
            (this.panels[(int) MainMenuPanels.Main] as PanelMainMenu).RegisterForTileEvents(ActionOnTileClick);
            if (currentTile == TileCategory.QuickPlay)
            {
                this.panelToActivate = (int) MainMenuPanels.Kickoff;
            }
            else if (currentTile == TileCategory.AllTournaments)
            {
                this.panelToActivate = (int) MainMenuPanels.Tournament;
            }
            (this.panels[(int) MainMenuPanels.Challange] as PanelChallangeController).SetActions(ShowPlayerInfoForChallenge,AcceptChallangeAndPlay);
            (this.panels[(int) MainMenuPanels.CareerTree] as PanelCareerTree).SetActions(ShowPlayerInfoForChallenge,ShowLeagueInfo);
            // Waits one frame between wiring the panels and the launch bookkeeping below.
            yield return null;
            // The transaction id lives in PlayerPrefs. On the first run the key is written with 0,
            // so later launches take the HasKey branch.
            if (PlayerPrefs.HasKey("transactionidkey"))
            {
                AppData.TransacitionId = PlayerPrefs.GetInt("transactionidkey", 0);
            }
            else
            {
                AppData.TransacitionId = 0;
                PlayerPrefs.SetInt("transactionidkey",0);
            }
            Analytics.LogEventLaunch();
            CheckOnAds();
            NativePlugin.InitAndroid();
        }
        /// <summary>
        /// Picks at most one ads step: the first-bootup routine while the "firstbootup" key is
        /// absent, otherwise the pre-first-ads check until the ads-displayed key exists. Once both
        /// keys exist, nothing happens.
        /// </summary>
        private void CheckOnAds()
        {
            if (!PlayerPrefs.HasKey("firstbootup"))
            {
                AdsData.PerformFirstBootup();
            }
            else if (!PlayerPrefs.HasKey(AdsData.ADS_DISPLAYED_KEY))
            {
                AdsData.PerformCheckBeforeFirstAds();
            }
        }
        protected override IEnumerator ActivationEnd()
        {
            yield return StartCoroutine(CheckForHint());
        }
        /// <summary>
        /// Shows a hint only when no work is running, no career dialog is open, the hint is
        /// available and its interval has passed, the Home tab is current and the main panel's
        /// GameObject is active. Any failed condition ends the coroutine silently.
        /// </summary>
        private IEnumerator CheckForHint()
        {
            if (AppData.Working)
            {
                yield break;
            }
            if (AppData.CareerDialogIsActive)
            {
                yield break;
            }
            if (HintController.Instance.HintIsAvailable() && HintController.Instance.HintIntervalApproved() && currentTab == Tabs.Home && panels[(int) MainMenuPanels.Main].gameObject.activeSelf)
            {
                HintController.Instance.ShowHint();
                yield return null;
            }
        }
        private TileCategory currentTile;
        /// <summary>
        /// Handler for the career service's loading-end event. A pending skipEnd swallows exactly
        /// one event and is cleared, because the coroutine that set it runs CareerLoadEndCheck
        /// itself.
        /// </summary>
        private void CareerService_CareerDataLoadingEnd()
        {
            if (skipEnd)
            {
                skipEnd = false;
                return;
            }
            // The end check needs an unlocked server and finished view tasks, but the force-update
            // view below is shown whether or not the check ran.
            if (!AppData.Career.ServerStatus.IsLocked&&AppData.CareerService.TasksForViewDone)
            {
                CareerLoadEndCheck();
            }
            if (AppData.GameData.ForceUpdate)
            {
                ShowUpdateView();
            }
        }
        /// <summary>
        /// Raised by the level-up event and cleared only by ShowLevelUp, so a level-up is
        /// remembered until the next load-end check shows it.
        /// </summary>
        bool showLevelUp = false;
        bool skipEnd;
        private void ShowLevelUp()
        {
            ActionLevelUp();
            showLevelUp = false;
        }
        private void Level_OnLevelUp()
        {
            showLevelUp = true;
        }
        Tabs currentTab = Tabs.Home;
        /// <summary>
        /// Gives the info panel both play callbacks, so the player can start a new challenge or
        /// accept one from the same view.
        /// </summary>
        private void ShowPlayerInfoForChallenge(Model.Player player)
        {
            panels[(int)MainMenuPanels.ChallangeInfo].GetComponent<PanelInfoController>().SetInfo(player, ChallangeAndPlay, AcceptChallangeAndPlay, null);
            StartCoroutine(ActivatePanel(MainMenuPanels.ChallangeInfo));
        }
        private void ShowLeagueInfo()
        {
            StartCoroutine(ActivatePanel(MainMenuPanels.CareerLeagueInfo));
        }
        /// <summary>
        /// Marks career data stale so the next challenge or shop action reloads it. It then clears
        /// the Data of the match and both players before the match is saved to prefs, and takes the
        /// challenge coin cost from the local wallet, saving it at once. Apart from the analytics
        /// label, this matches AcceptChallangeAndPlay.
        /// </summary>
        public void ChallangeAndPlay(ChallangeMatch match)
        {
            AppData.Career.IsUptodate = false;

            match.Data = null;
            match.HomePlayer.Data = null;
            match.AwayPlayer.Data = null;

            AppData.LocalWallet.RemoveCoins(AppData.GameData.GameParams.CoinsOnChallenge);
            AppData.LocalWallet.SaveInPrefs();
            Analytics.LogEvent("Economy", "Block On Challenge", "Coins"
                               , AppData.GameData.GameParams.CoinsOnChallenge);
            StartCoroutine(StartChallangeGame(match));
        }
        public void AcceptChallangeAndPlay(ChallangeMatch match)
        {
            AppData.Career.IsUptodate = false;
            match.Data = null;
            match.HomePlayer.Data = null;
            match.AwayPlayer.Data = null;
            AppData.LocalWallet.RemoveCoins(AppData.GameData.GameParams.CoinsOnChallenge);
            AppData.LocalWallet.SaveInPrefs();
            Analytics.LogEvent("Economy", "Spent On Challenge", "Coins",
                               AppData.GameData.GameParams.CoinsOnChallenge);
            StartCoroutine(StartChallangeGame(match));
        }
        /// <summary>
        /// Shows the loading overlay and yields one frame so it appears before the prefs write and
        /// the scene load. The method then builds MatchData and polls LoadLevelAsync until the Game
        /// scene is loaded.
        /// </summary>
        private IEnumerator StartChallangeGame(ChallangeMatch match)
        {
			LoadingController.ShowLoading("Loading");
            yield return null;
            Utils.SaveChallangeMatchInPrefsBeforeStart(match);
            MatchData data = new MatchData();
            // For a finished match, the sides are swapped: the away player becomes Player1 and the
            // home player Player2. Time and stadiums come from the same settings in both branches.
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
            var task = Application.LoadLevelAsync(Scene.Game.ToString());
            while (!task.isDone)
            {
                yield return null;
            }
        }
        /// <summary>
        /// Runs when back is pressed on the main panel. The first press clears the panel queue,
        /// sets currentPanel to -1 and shows the exit dialog, whose confirm button quits the
        /// application. A press while the dialog flag is already set only resets the flag. Without
        /// a DialogController instance nothing happens.
        /// </summary>
        protected override IEnumerator ActionFromLastPanel()
        {
            if (DialogController.Instance)
            {
                if (!exitDialogIsOn)
                {
                    exitDialogIsOn = true;
                    panelQueue.Clear();
                    this.currentPanel = -1;
                    DialogController.Instance.ShowDialog("dialogContentExitGame",
                        "Exit", () =>
                        {
                            Application.Quit();
                        }, CancelExit, "Exit",
                        "Cancel", true);
                    yield break;
                }
                exitDialogIsOn = false;
            }
        }
        /// <summary>
        /// Exit was cancelled: the main panel is reopened on the tab that was current before the
        /// dialog.
        /// </summary>
        private void CancelExit()
        {
            exitDialogIsOn = false;
            this.panelToActivate = (int)MainMenuPanels.Main;
            (this.panels[(int)MainMenuPanels.Main] as PanelMainMenu).SetStartTab(this.currentTab);
            StartCoroutine(ActivatePanel(this.panelToActivate));
        }
        bool exitDialogIsOn;
        int direction;

        /// <summary>
        /// The tile is stored before dispatch, so currentTile reflects the last click even for
        /// tiles that do nothing, such as None or values the switch does not list.
        /// </summary>
        public void ActionOnTileClick(TileCategory tile)
        {
            this.currentTile = tile;
            switch (tile)
            {
                case TileCategory.QuickPlay:
                    ActionTileQuickPlay();
                    break;
                case TileCategory.MatchesOfTheWeek:
                    ActionTileMatchOfTheWeek();
                    break;
                case TileCategory.None:
                    break;
                case TileCategory.AllTournaments:
                    ActionTileAllTournaments();
                    break;
                case TileCategory.CareerLeagueTable:
                    ActionTileCareer();
                    break;
                case TileCategory.CareerNextMatch:
                    ActionTileCareerNextMatch();
                    break;
                case TileCategory.League:
                    ActionTileLeagueTree();
                    break;
                case TileCategory.Challenge:
                    ActionTileChallange();
                    break;
                case TileCategory.CreateRoom:
                    ActionTileCreateRoom();
                    break;
                case TileCategory.FindRoom:
                    ActionTileFindRoom();
                    break;
                case TileCategory.History:
                    ActionTileHistory();
                    break;
                case TileCategory.ShopBuyPacks:
                    ActionTileBuyPacks();
                    break;
                case TileCategory.ShopBoosts:
                    ActionTileBoosts();
                    break;
                case TileCategory.ShopKits:
                    ActionTileKits();
                    break;
                case TileCategory.ShopAddMoreCoins:
                    ActionTileCoins();
                    break;
                case TileCategory.CustomizeStadium:
                    ActionTileCustomizeStadium();
                    break;
                case TileCategory.Achievements:
                    ActionAchievments();
                    break;
                case TileCategory.Help:
                    ActionHelp();
                    break;
                case TileCategory.About:
                    ActionAbout();
                    break;
                case TileCategory.MoreApps:
                    ActionMoreApps();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Plays the enter click and opens an external help video in the system browser.
        /// </summary>
        private void ActionHelp()
        {
            SoundController.PlayButtonClick(ButtonType.Enter);
            Application.OpenURL("https://www.youtube.com/watch?v=oQYOb91iSws");
        }
        private void ActionAbout()
        {
            SoundController.PlayButtonClick(ButtonType.Enter);
            Application.OpenURL("https://www.studio.example");
        }
        private void ActionMoreApps()
        {
            SoundController.PlayButtonClick(ButtonType.Enter);

            Application.OpenURL(AppData.ANDROID_MORE_LINK);
        }
        /// <summary>
        /// Ignores taps on the profile bar while Profile or Inventory is already the current panel,
        /// so neither is opened on top of itself.
        /// </summary>
        protected override void ActionOnProfileBar()
        {
            if (currentPanel != (int) MainMenuPanels.Profile && currentPanel != (int) MainMenuPanels.Inventory)
            {
                StartCoroutine(ProfileBarActivation());
            }
        }

        public void ButtonPersonalStatistics()
        {
            SoundController.PlayButtonClick(ButtonType.Enter);
            ActionPersonalStatistics();
        }
        private void ActionPersonalStatistics()
        {
            StartCoroutine(ActivatePanel(MainMenuPanels.Statistics));
        }
        private void ActionLevelUp()
        {
            StartCoroutine(ActivatePanel(MainMenuPanels.LevelUp));
        }
        public void ButtonPersonalItems()
        {
            SoundController.PlayButtonClick(ButtonType.Enter);
            ActionPersonalItems();
        }
        public void ActionPersonalItems()
        {
            StartCoroutine(ActivatePanel(MainMenuPanels.Inventory));
        }
        public void ButtonAchievments()
        {
            SoundController.PlayButtonClick(ButtonType.Enter);
            ActionAchievments();
        }
        /// <summary>
        /// Opens the panel directly when achievements are up to date. Otherwise it starts a sync,
        /// unless one is already running, and waits for that sync in a coroutine.
        /// </summary>
        private void ActionAchievments()
        {
            if (AppData.Achievements.IsUptodate)
            {
                StartCoroutine(ActivatePanel(MainMenuPanels.Achievments));
            }
            else
            {
                if (!AppData.Achievements.IsSyncing)
                {
                    AchievementController.Instance.UpdateAchievements();
                }
                StartCoroutine(WaitAchievementsSyncAndLoad());
            }
        }
        /// <summary>
        /// Polls every frame until syncing stops. If the data is still not up to date afterwards,
        /// the sync is treated as failed and a connection dialog is shown instead of the panel.
        /// </summary>
        private IEnumerator WaitAchievementsSyncAndLoad()
        {
			LoadingController.ShowLoading("LoadingLabelAchievements");
            while (AppData.Achievements.IsSyncing)
            {
                yield return null;
            }
            LoadingController.HideLoading();
            if (AppData.Achievements.IsUptodate)
            {
                yield return StartCoroutine(ActivatePanel(MainMenuPanels.Achievments));
            }
            else
            {
                DialogController.Instance.ShowDialog("ConnectionProblem", "Sorry", null, null, true);
            }
        }

        private void ActionTileQuickPlay()
        {
            StartCoroutine(ActivatePanel(MainMenuPanels.Kickoff));
        }
        private void ActionTileAllTournaments()
        {
            StartCoroutine(ActivatePanel(MainMenuPanels.Tournament));
        }
        private void ActionTileCareer()
        {
            StartCoroutine(StartCareer());
        }
        /// <summary>
        /// Shows loading, yields a frame so the overlay is drawn, and then polls the async load of
        /// the Career scene until it finishes.
        /// </summary>
        private IEnumerator StartCareer()
        {
			LoadingController.ShowLoading("Loading");
            yield return null;
            var task = Application.LoadLevelAsync(Scene.Career.ToString());
            while (!task.isDone)
            {
                yield return null;
            }
        }
        /// <summary>
        /// A professional player on an unlocked server gets the first unplayed league match,
        /// stamped with the league id and shown on the prematch panel in League mode. The
        /// friendly-hint flag is also reset so the dialog can appear again. If no match is left,
        /// the friendly dialog is shown once, with the remaining time; after that, friendly matches
        /// start directly. Amateurs, or any player while the server is locked, always get a random
        /// match.
        /// </summary>
        private void ActionTileCareerNextMatch()
        {
            if (AppData.Career.Player.IsProfessional && !AppData.Career.ServerStatus.IsLocked)
            {
                if (AppData.Career.League.MyMatches.Where(p => !p.IsPlayed).Count() > 0)
                {
                    CareerMatch match =
                        AppData.Career.League.MyMatches.Where(p => !p.IsPlayed).First();
                    match.LeagueId = AppData.Career.League.Id;
                    (this.panels[(int)MainMenuPanels.Prematch] as PanelNextMatchController).SetMatch(match, GameMode.League);
                    StartCoroutine(ActivatePanel(MainMenuPanels.Prematch));
                    AppData.FriendlyMatchHintShown = false;
                }
                else
                {
                    if (AppData.FriendlyMatchHintShown)
                    {
                        ActionPlayRandomMatch();
                    }
                    else
                    {
                        DialogController.Instance.ShowDialog(string.Format(AppData.Strings.Labels["CareerDialogContentFriendly"],TimeController.Instance.leftTimeString), AppData.Strings.Labels["CareerDialogTitleFriendly"], ActionPlayRandomMatch,null, false);
                    }
                }
            }
            else
            {
                ActionPlayRandomMatch();
            }
        }
        /// <summary>
        /// Sets the hint flag first, so the friendly-match dialog is skipped on the next tap until
        /// a league match resets it.
        /// </summary>
        private void ActionPlayRandomMatch()
        {
            AppData.FriendlyMatchHintShown =true;
            StartCoroutine(GetRandomMatch());
        }
        /// <summary>
        /// Drives the service's enumerator by hand and waits one frame per step. Current after the
        /// last MoveNext is the final value yielded, which carries Failed and Response.
        /// </summary>
        private IEnumerator GetRandomMatch()
        {
            LoadingController.ShowLoading("LoadingLabelGetRandomMatch");
            yield return null;
            var task = AppData.CareerService.GetRandomPlayer(AppData.Career.Player.Level.Current);
            while (task.MoveNext())
            {
                yield return null;
            }
            var result = task.Current;
            if (result.Failed)
            {
                LoadingController.HideLoading();
                DialogController.Instance.ShowDialog("ConnectionProblem", "Sorry", null, null, true);
            }
            else
            {
                // At least two candidates are required because one of them may be the player
                // themselves, so a single entry could leave no opponent.
                if (result.Response == null|| result.Response.Count()<2)
                {
                    LoadingController.HideLoading();
                    DialogController.Instance.ShowDialog("noMatchesFound", "sorry", null, null, true);
                }
                else
                {
                    // Range with ints excludes the maximum, so with 3 entries rand is 0, 1 or 2.
                    // If index 1 holds the player's own id, the draw repeats until it lands on 0
                    // or 2.
                    int rand = UnityEngine.Random.Range(0, result.Response.Count());
                    while (AppData.Career.Player.Id.Equals(result.Response.ElementAt(rand).ObjectId))
                    {
                        rand = UnityEngine.Random.Range(0, result.Response.Count());
                    }
                    // Professionals play this opponent as a Friendly, everyone else as
                    // Qualification.
                    var match = new CareerMatch()
                    {
                        HomePlayer = AppData.Career.Player,
                        AwayPlayer = Utils.GetPlayerFromParseObject(result.Response.ElementAt(rand))
                    };
                    (this.panels[(int)MainMenuPanels.Prematch] as PanelNextMatchController).SetMatch(match,
                                                                                                     AppData.Career.
                                                                                                         Player.
                                                                                                         IsProfessional
                                                                                                         ? GameMode.Friendly
                                                                                                         : GameMode.
                                                                                                               Qualification
                        );
                    StartCoroutine(ActivatePanel(MainMenuPanels.Prematch));
                }
            }
        }
        private void ActionTileMatchOfTheWeek()
        {
            StartCoroutine(ActivatePanel(MainMenuPanels.MatchOfTheWeek));
        }
        private void ActionTileCreateRoom()
        {

        }
        private void ActionTileFindRoom()
        {

        }

        /// <summary>
        /// Busy service: wait for the challenge task. Fresh data: open the panel at once. Stale
        /// data and an idle service: reload first.
        /// </summary>
        private void ActionTileChallange()
        {
            if (AppData.CareerService.IsWorking)
            {
                StartCoroutine(WaitForEndAndLoadChallenge());
                return;
            }
            if (AppData.Career.IsUptodate)
            {
                StartCoroutine(ActivatePanel(MainMenuPanels.Challange));
            }
            else
            {
                StartCoroutine(UpdateDataAndLoadChallenge());
            }
        }
        private void ActionTileLeagueTree()
        {
            StartCoroutine(ActivatePanel(MainMenuPanels.CareerTree));
        }
        private void ActionTileBuyPacks()
        {
            ActionTileShop(TileCategory.ShopBuyPacks);
        }

        /// <summary>
        /// Same three-way choice as the challenge tile, but it ends in ActivateShop so the chosen
        /// shop tile is remembered.
        /// </summary>
        private void ActionTileShop(TileCategory tile)
        {
            if (AppData.CareerService.IsWorking)
            {
                StartCoroutine(WaitForEndAndLoadShop(tile));
                return;
            }
            if (AppData.Career.IsUptodate)
            {
                ActivateShop(tile);
            }
            else
            {
                StartCoroutine(UpdateDataAndLoadShop(tile));
            }
        }
        /// <summary>
        /// Sets skipEnd so the loading-end handler does not run the end check as well. It then
        /// waits for the view tasks, opens GetMore, and runs the check here if the server is
        /// unlocked before clearing the flag.
        /// </summary>
        private IEnumerator WaitForEndAndLoadGetMore()
        {
			LoadingController.ShowLoading("LoadingLabelProfile");
            yield return null;
            skipEnd = true;
            while (!AppData.CareerService.TasksForViewDone)
            {
                yield return null;
            }
            if (AppData.Career.IsUptodate)
            {
                yield return StartCoroutine(ActivatePanel(MainMenuPanels.GetMore));
                if (!AppData.Career.ServerStatus.IsLocked)
                {
                    CareerLoadEndCheck();
                }
                skipEnd = false;
            }
            else
            {
                // A failed load shows the update view when a forced update is flagged, and the
                // connection dialog otherwise.
                if (AppData.GameData.ForceUpdate)
                {
                    ShowUpdateView();
                    yield break;
                }

                DialogController.Instance.ShowDialog("DialogContentConnectionProblem", "ConnectionProblem", null, null, true);
            }
        }


        /// <summary>
        /// If the last run's info was already displayed, only a pending level-up is shown.
        /// Otherwise the Qualification panel is shown, followed by LevelUp when a level-up is
        /// pending.
        /// </summary>
        private void CareerLoadEndCheck()
        {
            if (AppData.Career.Player.LastRunInfo.Displayed)
            {
                if (showLevelUp)
                {
                    ShowLevelUp();
                }
            }
            else
            {
                if (showLevelUp)
                {
                    StartCoroutine(RoutineDialoAndLevelUp());
                }
                else
                {
                    StartCoroutine(ActivatePanel(MainMenuPanels.Qualification));
                }
            }
        }

        private IEnumerator WaitForEndAndLoadShop(TileCategory tile)
        {
			LoadingController.ShowLoading("LoadingLabelShop");
            yield return null;
            skipEnd = true;
            while (!AppData.CareerService.TasksForViewDone)
            {
                yield return null;
            }
            if (AppData.Career.IsUptodate)
            {
                ActivateShop(tile);
            }
            else
            {
                if (AppData.GameData.ForceUpdate)
                {
                    ShowUpdateView();
                    yield break;
                }

                DialogController.Instance.ShowDialog("DialogContentConnectionProblem", "ConnectionProblem", null, null, true);
                yield break;
            }
            skipEnd = false;
        }

        /// <summary>
        /// Unlike the shop and GetMore waits, this stops as soon as the challenge task is done or
        /// the service stops working, without waiting for all view tasks. Success is judged only by
        /// the challenge task.
        /// </summary>
        private IEnumerator WaitForEndAndLoadChallenge()
        {
			LoadingController.ShowLoading("LoadingLabelChallenges");
            yield return null;
            skipEnd = true;
            while (AppData.CareerService.IsWorking && !AppData.CareerService.TaskGetChallengesDone)
            {
                yield return null;
            }
            if (AppData.CareerService.TaskGetChallengesDone)
            {
                StartCoroutine(ActivatePanel(MainMenuPanels.Challange));
            }
            else
            {
                if (AppData.GameData.ForceUpdate)
                {
                    ShowUpdateView();
                    yield break;
                }

                DialogController.Instance.ShowDialog("DialogContentConnectionProblem", "ConnectionProblem", null, null, true);
                yield break;
            }
            skipEnd = false;

        }

        /// <summary>
        /// Saves the tile in Transistor, which Initialize reads back as currentTile when the menu
        /// scene starts again.
        /// </summary>
        private void ActivateShop(TileCategory tile)
        {
            Transistor.Instance.LastMenuTile = tile;
            StartCoroutine(ShopActivation());
        }
        private void ActionTileBoosts()
        {
            ActionTileShop(TileCategory.ShopBoosts);
        }
        private void ActionTileKits()
        {
            ActionTileShop(TileCategory.ShopKits);
        }
        /// <summary>
        /// Opens GetMore without the career-data check that ActionGetMore performs.
        /// </summary>
        private void ActionTileCoins()
        {
            StartCoroutine(ActivatePanel(MainMenuPanels.GetMore));
        }
        private void ActionTileCustomizeStadium()
        {
            StartCoroutine(ActivatePanel(MainMenuPanels.Stadium));
        }
        public void ButtonGetMore()
        {
            SoundController.PlayButtonClick(ButtonType.Enter);
            ActionGetMore();
        }
        /// <summary>
        /// Does nothing when GetMore is already the current panel. Otherwise it uses the same busy,
        /// fresh or stale choice as the tile actions.
        /// </summary>
        private void ActionGetMore()
        {
            if (currentPanel != (int) MainMenuPanels.GetMore)
            {
                if (AppData.CareerService.IsWorking)
                {
                    StartCoroutine(WaitForEndAndLoadGetMore());
                    return;
                }
                if (AppData.Career.IsUptodate)
                {
                    StartCoroutine(ActivatePanel(MainMenuPanels.GetMore));
                }
                else
                {
                    StartCoroutine(UpdateDataAndLoadGetMore());
                }
            }
        }
        /// <summary>
        /// LoadCareer runs as its own coroutine and is not yielded, so this one polls. The loop
        /// ends when the view tasks finish or the service stops working, and unfinished view tasks
        /// at that point count as a failed load.
        /// </summary>
        private IEnumerator UpdateDataAndLoadGetMore()
        {
			LoadingController.ShowLoading("LoadingLabelProfile");
            yield return null;
            StartCoroutine(AppData.CareerService.LoadCareer(scene, AppData.Career, AppData.Achievements));
            while (AppData.CareerService.IsWorking && !AppData.CareerService.TasksForViewDone)
            {
                yield return null;
            }
            if (!AppData.CareerService.TasksForViewDone)
            {
                if (AppData.GameData.ForceUpdate)
                {
                    ShowUpdateView();
                    yield break;
                }
                DialogController.Instance.ShowDialog("DialogContentConnectionProblem", "ConnectionProblem", null, null, true);
                yield break;
            }
            yield return StartCoroutine(ActivatePanel(MainMenuPanels.GetMore));
        }
        private IEnumerator UpdateDataAndLoadShop(TileCategory tile)
        {
			LoadingController.ShowLoading("LoadingLabelShop");
            yield return null;
            StartCoroutine(AppData.CareerService.LoadCareer(scene, AppData.Career, AppData.Achievements));
            while (AppData.CareerService.IsWorking && !AppData.CareerService.TasksForViewDone)
            {
                yield return null;
            }
            if (!AppData.CareerService.TasksForViewDone)
            {
                if (AppData.GameData.ForceUpdate)
                {
                    ShowUpdateView();
                    yield break;
                }
                DialogController.Instance.ShowDialog("DialogContentConnectionProblem", "ConnectionProblem", null, null, true);
                yield break;
            }
            ActivateShop(tile);
            yield return null;
        }
        private IEnumerator UpdateDataAndLoadChallenge()
        {
			LoadingController.ShowLoading("LoadingLabelChallenges");
            yield return null;
            StartCoroutine(AppData.CareerService.LoadCareer(scene, AppData.Career, AppData.Achievements));
            while (AppData.CareerService.IsWorking && !AppData.CareerService.TasksForViewDone)
            {
                yield return null;
            }
            if (!AppData.CareerService.TasksForViewDone)
            {
                if (AppData.GameData.ForceUpdate)
                {
                    ShowUpdateView();
                    yield break;
                }
                DialogController.Instance.ShowDialog("DialogContentConnectionProblem", "ConnectionProblem", null, null, true);
                yield break;
            }
            StartCoroutine(ActivatePanel(MainMenuPanels.Challange));
            yield return null;
        }
        /// <summary>
        /// Waits until the panel that asked to go back has been deactivated. Back from the main
        /// panel leads to the exit flow. Back from Profile or GetMore replaces the queue with -1
        /// followed by Main, and ActivatePanel is then called with -2.
        /// </summary>
        protected override IEnumerator WaitForPartialBackAndMakeMove(PartialScene backCaller)
        {
            while (backCaller.isActiveAndEnabled)
            {
                yield return null;
            }
            if (this.panels[(int)MainMenuPanels.Main].Equals(backCaller))
            {
                Debug.Log("Back From Last Panel: " + this.name);
                yield return StartCoroutine(ActionFromLastPanel());
            }
            else
            {
                if (this.panels[(int)MainMenuPanels.Profile].Equals(backCaller)
                    || this.panels[(int)MainMenuPanels.GetMore].Equals(backCaller)
                    )
                {
                    panelQueue.Clear();
                    panelQueue.Add(-1);
                    panelQueue.Add((int)MainMenuPanels.Main);
                }
                // Unity's bool conversion of the object is false once the panel is destroyed, so
                // nothing is activated in that case.
                if (backCaller)
                { yield return StartCoroutine(ActivatePanel(-2)); }
            }
        }

        private void CancelRetry()
        {
			
        }

        /// <summary>
        /// Subscribes to the level-up and loading-end events. MainSceneOnDisable removes the same
        /// pair, so these handlers are not kept on the shared objects while the scene is inactive.
        /// </summary>
        protected override void MainSceneOnEnable()
        {

            AppData.Career.Player.Level.OnLevelUp += Level_OnLevelUp;
            AppData.CareerService.CareerDataLoadingEnd += CareerService_CareerDataLoadingEnd;
        }

        protected override void MainSceneOnDisable()
        {
            AppData.Career.Player.Level.OnLevelUp -= Level_OnLevelUp;
            AppData.CareerService.CareerDataLoadingEnd -= CareerService_CareerDataLoadingEnd;
            TestPlayer.unregisterActionPlayerChoosePanel();
        }
        /// <summary>
        /// Each value is cast to int and used as an index into panels, so the order here must match
        /// the order of the panels array.
        /// </summary>
        public enum MainMenuPanels
        {
            Main,
            Kickoff,
            Tournament,
            MatchOfTheWeek,
            Online,
            Stadium,
            Profile,
            Statistics,
            Inventory,
            Achievments,
            Shop,
            Challange,
            Prematch,
            Qualification,
            CareerTree,
            GetMore,
            LevelUp,
            ChallangeInfo,
            CareerLeagueInfo,
            Language
        }
        public void ShowPanel(int ll)
        {
            StartCoroutine(RoutineDialoAndLevelUp());
        }
        /// <summary>
        /// Steps the Qualification activation by hand, one frame per step, so values it yields are
        /// not waited on. LevelUp is then activated as a normal nested coroutine.
        /// </summary>
        private IEnumerator RoutineDialoAndLevelUp()
        {
            var task = ActivatePanel(MainMenuPanels.Qualification);
            while (task.MoveNext())
            {
                yield return null;
            }
            yield return StartCoroutine(ActivatePanel(MainMenuPanels.LevelUp));
        }
        /// <summary>
        /// After the profile panel is up, runs the load-end check if the server is unlocked and
        /// clears the skipEnd set in TapOnProfileBar.
        /// </summary>
        private IEnumerator ProfileBarActivation()
        {
            var task = ActivatePanel(MainMenuPanels.Profile);
            while (task.MoveNext()) { yield return null; }
            if (!AppData.Career.ServerStatus.IsLocked)
            {
                CareerLoadEndCheck();
            }

            skipEnd = false;
        }
        /// <summary>
        /// Same sequence as ProfileBarActivation, for the shop panel; it also clears skipEnd.
        /// </summary>
        private IEnumerator ShopActivation()
        {
            var task = ActivatePanel(MainMenuPanels.Shop);
            while (task.MoveNext()) { yield return null; }
            if (!AppData.Career.ServerStatus.IsLocked)
            {
                CareerLoadEndCheck();
            }

            skipEnd = false;
        }
        /// <summary>
        /// skipEnd is set before the base handler runs, so a loading-end event that arrives while
        /// the profile opens is ignored; ProfileBarActivation does the check instead.
        /// </summary>
        public override void TapOnProfileBar()
        {
            skipEnd = true;
            base.TapOnProfileBar();
        }

        public void OpenLanguageSelector()
        {
            SoundController.PlayButtonClick(ButtonType.Enter);
            Debug.Log("here");
            StartCoroutine(ActivatePanel(MainMenuPanels.Language));
        }
    }
}
