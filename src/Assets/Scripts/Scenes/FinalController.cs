/*
 * Runs the post-match results screen: it takes the finished match's FinalData handed over through
 * Transistor and, depending on the game mode, records the result into career, challenge,
 * statistics, achievement and difficulty state. It then fills the result panels and routes the
 * player onward. Initialize picks which buttons show and rewrites CurrentStageName, which both
 * panels display as the stage label and RoutineRestart copies into a replayed match. Each button
 * handler starts a coroutine that shows the loading overlay, prepares the hand-off data for the
 * next scene and loads that scene asynchronously.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Allemex.Minifootball.Career;
using Allemex.Minifootball.Menu;
using Allemex.Minifootball.Menu.Panel;
using Allemex.Minifootball.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Allemex.Minifootball.Scenes
{
    public class FinalController : MainScene
    {
        /// <summary>
        /// When true, Initialize skips the saved-match, career, challenge, statistics, achievement,
        /// difficulty-streak and ad steps. The qualification difficulty update still runs, and so
        /// do the button and panel setup.
        /// </summary>
        bool itsTest = false;
        public GameObject buttonRestart;
        public GameObject buttonNext;
        public GameObject buttonBack;
        /// <summary>
        /// Optional second result panel that receives a copy of the same match; it is skipped when
        /// unassigned.
        /// </summary>
        public PanelResultController shareView;

        /// <summary>
        /// Captured once in Awake; every later method reads the score, summaries and match setup
        /// from this field.
        /// </summary>
        FinalData finalData;

        /// <summary>
        /// Set true only in the league, qualification, friendly and challenge branches when itsTest
        /// is false, and passed to both panels' Activate.
        /// </summary>
        bool isCareer = false;

        /// <summary>
        /// Takes the hand-off data and clears the Transistor slot, so the same result cannot be
        /// picked up from there a second time.
        /// </summary>
        void Awake()
        {
            finalData = Transistor.Instance.FinalData;
            Transistor.Instance.FinalData = null;
            SoundController.Initialize();
        }

        /// <summary>
        /// These five modes show only the Next button, and their stage name gets a "Stage_" prefix.
        /// </summary>
        private bool IsOfflineGameMode(GameMode mode)
        {
            return mode == GameMode.Tournament || mode == GameMode.WorldCup || mode == GameMode.ChampionsLeague || mode == GameMode.Euro || 
                mode == GameMode.CopaAmerica;
        }

        /// <summary>
        /// These four modes show Next and Back; League and Qualification also update career data.
        /// </summary>
        private bool IsOnlineGameMode(GameMode mode)
        {
            return mode == GameMode.Friendly || mode == GameMode.Challange || mode == GameMode.League || mode == GameMode.Qualification;
        }

        void ResetButtonsState(bool restart, bool next, bool back)
        {
            buttonRestart.SetActive(restart);
            buttonNext.SetActive(next);
            buttonBack.SetActive(back);
        }

        /// <summary>
        /// Mode decides the branch: offline modes show Next and turn stage "X" into "Stage_X";
        /// online modes show Next and Back and save career or challenge progress; every other mode
        /// (VsAi, VsPlayer, MatchOfTheWeek and so on) shows Restart and Back with the stage label
        /// "Friendly".
        /// </summary>
        protected override IEnumerator Initialize()
        {
            if (IsOfflineGameMode(finalData.matchData.GameMode))
            {
                ResetButtonsState(false, true, false);
                finalData.matchData.CurrentStageName = "Stage_" + finalData.matchData.CurrentStageName;
            }
            else if (IsOnlineGameMode(finalData.matchData.GameMode))
            {
                ResetButtonsState(false, true, true);
                if (finalData.matchData.GameMode == GameMode.League || finalData.matchData.GameMode == GameMode.Qualification)
                {
                    // Math.Sign turns the goal difference into +1, 0 or -1; for example, 3-1
                    // passes +1 and 0-2 passes -1.
                    AppData.QualificationDifficultyController.UpdateDifficulty(Math.Sign(finalData.score.HomeScore - finalData.score.AwayScore));
                                        
                    if (!itsTest)
                    {
                        // Reads the career match saved under "lastmatchcareerkey", writes this
                        // result into it and saves it back under the same key.
                        var lastMatch = Utils.ToObject<CareerMatch>(PreferencesManager.Instance.GetString("lastmatchcareerkey", string.Empty));
                        lastMatch.HomeScore = finalData.score.HomeScore;
                        lastMatch.AwayScore = finalData.score.AwayScore;
                        lastMatch.HomeSumarry = finalData.player1Summary;
                        lastMatch.AwaySumarry = finalData.player2Summary;
                        PreferencesManager.Instance.SetString("lastmatchcareerkey", lastMatch.ToString());

                        // The stage label becomes the experience gained; if XpOnResult returns 40,
                        // the label reads "+40 xp". The stat difference is away minus home, so it
                        // is positive when the away player's stats sum is higher.
                        finalData.matchData.CurrentStageName = "+" + AppData.CareerService.XpOnResult(lastMatch.HomeScore,
                            lastMatch.AwayScore, lastMatch.AwayPlayer.Stats.Sum - lastMatch.HomePlayer.Stats.Sum, lastMatch.Category) + " xp";

                        isCareer = true;

                        if (finalData.matchData.GameMode == GameMode.League)
                        {
                            // Finds the league fixture against the same opponent by player Id;
                            // First throws InvalidOperationException when none matches.
                            var lastLeagueMatch = AppData.Career.League.MyMatches.Where(p => p.AwayPlayer.Id == lastMatch.AwayPlayer.Id).First();
                            lastLeagueMatch.HomeScore = lastMatch.HomeScore;
                            lastLeagueMatch.AwayScore = lastMatch.AwayScore;
                            AppData.Career.League.Matches.Add(lastLeagueMatch);
                        }

                        // Marks the career data as not up to date after any career or challenge
                        // result is recorded.
                        AppData.Career.IsUptodate = false;
                    }
                }
                else
                {
                    if (finalData.matchData.GameMode == GameMode.Friendly && !itsTest)
                    {
                        // A friendly is stored as a new CareerMatch with category Friendly,
                        // replacing whatever was saved under the career key.
                        var lastMatch = new CareerMatch();
                        lastMatch.HomeScore = finalData.score.HomeScore;
                        lastMatch.AwayScore = finalData.score.AwayScore;
                        lastMatch.HomeSumarry = finalData.player1Summary;
                        lastMatch.AwaySumarry = finalData.player2Summary;
                        lastMatch.Category = MatchCategory.Friendly;
                        PreferencesManager.Instance.SetString("lastmatchcareerkey", lastMatch.ToString());
                        finalData.matchData.CurrentStageName = "+" + AppData.CareerService.XpOnResult(lastMatch.HomeScore, lastMatch.AwayScore, lastMatch.AwayPlayer.Stats.Sum - lastMatch.HomePlayer.Stats.Sum, lastMatch.Category) + " xp";
                        isCareer = true;
                        AppData.Career.IsUptodate = false;
                    }

                    if (finalData.matchData.GameMode == GameMode.Challange && !itsTest)
                    {
                        // The challenge is saved as two legs. If the saved match reports
                        // IsFinished, this result goes into AwayMatch and the aggregate is
                        // checked; otherwise it goes into HomeMatch.
                        var match = Utils.ToObject<ChallangeMatch>(PreferencesManager.Instance.GetString("lastMatchChallange", string.Empty));
                        if (match.IsFinished)
                        {
                            match.AwayMatch.HomeScore = finalData.score.HomeScore;
                            match.AwayMatch.AwayScore = finalData.score.AwayScore;
                            match.AwayMatch.HomeSumarry = finalData.player1Summary;
                            match.AwayMatch.AwaySumarry = finalData.player2Summary;
                            // When the aggregate away score is higher, Claim is set and the wallet
                            // gets twice CoinsOnChallenge (50 gives 100 coins). The wallet is
                            // saved and the coin event logged.
                            if (match.Aggregate.AwayScore > match.Aggregate.HomeScore)
                            {
                                match.Claim = true;
                                AppData.LocalWallet.AddCoins(2 * AppData.GameData.GameParams.CoinsOnChallenge);
                                AppData.LocalWallet.SaveInPrefs();
                                Analytics.LogEvent("Economy", "Add On Challenge", "Coins", 2 * AppData.GameData.GameParams.CoinsOnChallenge);
                            }
                        }
                        else
                        {
                            match.HomeMatch.HomeScore = finalData.score.HomeScore;
                            match.HomeMatch.AwayScore = finalData.score.AwayScore;
                            match.HomeMatch.HomeSumarry = finalData.player1Summary;
                            match.HomeMatch.AwaySumarry = finalData.player2Summary;
                        }
                        isCareer = true;
                        PreferencesManager.Instance.SetString("lastMatchChallange", match.ToString());
                        finalData.matchData.CurrentStageName = "Challenge";
                        AppData.Career.IsUptodate = false;
                    }
                }
            }
            else
            {
                ResetButtonsState(true, false, true);
                finalData.matchData.CurrentStageName = "Friendly";
            }
            // The scene's first panel must be a PanelResultController, or this cast throws
            // InvalidCastException.
            var panelResult = (PanelResultController)panels[0];
            Model.Match resultMatch = new Model.Match();
            resultMatch.HomePlayer = finalData.matchData.Player1;
            resultMatch.AwayPlayer = finalData.matchData.Player2;
            resultMatch.HomeScore = finalData.score.HomeScore;
            resultMatch.AwayScore = finalData.score.AwayScore;            
            resultMatch.HomeSumarry = finalData.player1Summary;
            resultMatch.AwaySumarry = finalData.player2Summary;
            // By this point the stage label has been rewritten by the branch above: a "Stage_"
            // prefix, an xp text, "Challenge" or "Friendly".
            resultMatch.Stage = finalData.matchData.CurrentStageName;
            panelResult.Activate(resultMatch, isCareer);
            if (shareView)
            {
                PanelResultController pView = shareView;
                Model.Match shareMatch = new Model.Match();
                shareMatch.HomePlayer = finalData.matchData.Player1;
                shareMatch.AwayPlayer = finalData.matchData.Player2;
                shareMatch.HomeScore = finalData.score.HomeScore;
                shareMatch.AwayScore = finalData.score.AwayScore;
                shareMatch.HomeSumarry = finalData.player1Summary;
                shareMatch.AwaySumarry = finalData.player2Summary;
                shareMatch.Stage = finalData.matchData.CurrentStageName;
                pView.Activate(shareMatch, isCareer);
            }
            // The four career modes label the Next button "Career", matching RoutineNext, which
            // sends them to the Career scene; every other mode uses "Next".
            switch (finalData.matchData.GameMode)
            {
                case GameMode.VsAi:
                    buttonNext.transform.GetChild(0).GetComponent<Text>().text = AppData.Strings.Labels["Next"];
                    break;
                case GameMode.VsPlayer:
                    buttonNext.transform.GetChild(0).GetComponent<Text>().text = AppData.Strings.Labels["Next"];
                    break;
                case GameMode.WorldCup:
                    buttonNext.transform.GetChild(0).GetComponent<Text>().text = AppData.Strings.Labels["Next"];
                    break;
                case GameMode.Euro:
                    buttonNext.transform.GetChild(0).GetComponent<Text>().text = AppData.Strings.Labels["Next"];
                    break;
                case GameMode.CopaAmerica:
                    buttonNext.transform.GetChild(0).GetComponent<Text>().text = AppData.Strings.Labels["Next"];
                    break;
                case GameMode.ChampionsLeague:
                    buttonNext.transform.GetChild(0).GetComponent<Text>().text = AppData.Strings.Labels["Next"];
                    break;
                case GameMode.Qualification:
                    buttonNext.transform.GetChild(0).GetComponent<Text>().text = AppData.Strings.Labels["Career"];
                    break;
                case GameMode.League:
                    buttonNext.transform.GetChild(0).GetComponent<Text>().text = AppData.Strings.Labels["Career"];
                    break;
                case GameMode.Friendly:
                    buttonNext.transform.GetChild(0).GetComponent<Text>().text = AppData.Strings.Labels["Career"];
                    break;
                case GameMode.MatchOfTheWeek:
                    buttonNext.transform.GetChild(0).GetComponent<Text>().text = AppData.Strings.Labels["Next"];
                    break;
                case GameMode.Challange:
                    buttonNext.transform.GetChild(0).GetComponent<Text>().text = AppData.Strings.Labels["Career"];
                    break;
                case GameMode.Tournament:
                    buttonNext.transform.GetChild(0).GetComponent<Text>().text = AppData.Strings.Labels["Next"];
                    break;
                default:
                    buttonNext.transform.GetChild(0).GetComponent<Text>().text = AppData.Strings.Labels["Next"];
                    break;
            }
            if (!itsTest)
            {
                // ChangeStatistics must run before CheckForAchievement, because the achievement
                // checks read Games and GoalsFor after this match has been added.
                ChangeStatistics();
                CheckForAchievement();
                // Streak-based difficulty hints apply only while IsDifficultyChanged is false, and
                // only to the six single-player AI modes listed.
                if (!AppData.IsDifficultyChanged)
                {
                    if (finalData.matchData.GameMode == GameMode.VsAi || finalData.matchData.GameMode == GameMode.MatchOfTheWeek ||
                        finalData.matchData.GameMode == GameMode.WorldCup || finalData.matchData.GameMode == GameMode.Euro ||
                        finalData.matchData.GameMode == GameMode.CopaAmerica || finalData.matchData.GameMode == GameMode.ChampionsLeague)
                    {
                        CheckForDifficultyChange();
                    }
                }
                ShowAds();
            }
            yield break;
        }

        /// <summary>
        /// A win raises WinningRate, except on Legendary, and resets LosingRate. A loss mirrors
        /// this with Dumb, and a draw resets both. If LosingSteakLimit is 3, the third straight
        /// loss shows a dialog offering ChangeDifficultyDown. Either trigger stores its hint key as
        /// 1 and zeroes both counters, so a new streak starts from scratch.
        /// </summary>
        void CheckForDifficultyChange()
        {
            if (finalData.score.HomeScore > finalData.score.AwayScore)
            {
                if (AppData.GameData.Settings.CurrentDifficultyMode != Difficulty.Legendary) AppData.WinningRate++;
                AppData.LosingRate = 0;
            }
            else if (finalData.score.HomeScore < finalData.score.AwayScore)
            {
                if (AppData.GameData.Settings.CurrentDifficultyMode != Difficulty.Dumb) AppData.LosingRate++;
                AppData.WinningRate = 0;
            }
            else
            {
                AppData.WinningRate = 0;
                AppData.LosingRate = 0;
            }
            if (AppData.LosingRate >= AppData.GameData.HintData.LosingSteakLimit)
            {
                DialogController.Instance.ShowDialog("DiffChangeL", "Hint", ChangeDifficultyDown, null, true);
                PreferencesManager.Instance.SetInt(HintData.LOSING_STEAK_KEY, 1);
                AppData.WinningRate = 0;
                AppData.LosingRate = 0;
            }
            else if (AppData.WinningRate >= AppData.GameData.HintData.WinningSteakLimit)
            {
                // At difficulty index 0 the level goes up at once without a dialog; at higher
                // indexes the player is asked first.
                if (AppData.GameData.Settings.GameDifficultyModeIndex == 0)
                    ChangeDifficultyUp();
                else
                    DialogController.Instance.ShowDialog("DiffChangeW", "Hint", ChangeDifficultyUp, null, true);
                PreferencesManager.Instance.SetInt(HintData.WINNING_STEAK_KEY, 1);
                AppData.WinningRate = 0;
                AppData.LosingRate = 0;
            }
        }

        /// <summary>
        /// Moves up only if a next index exists; with 5 values and the index at 4, nothing changes.
        /// The new setting is saved immediately.
        /// </summary>
        void ChangeDifficultyUp()
        {
            if ((AppData.GameData.Settings.GameDifficultyModeIndex + 1) < AppData.GameData.Settings.GameDifficultyModeValues.Length)
            {
                AppData.GameData.Settings.ChangeDifficultyMode(true);
                AppData.GameData.Settings.SaveSettings();
            }
        }
        /// <summary>
        /// Moves down only from index 1 or above, so index 0 stays put.
        /// </summary>
        void ChangeDifficultyDown()
        {
            if ((AppData.GameData.Settings.GameDifficultyModeIndex - 1) >= 0)
            {
                AppData.GameData.Settings.ChangeDifficultyMode(false);
                AppData.GameData.Settings.SaveSettings();
            }
        }

        /// <summary>
        /// Returns the difficulty mode name, replaced by "Qualification", "League" or "Career" (for
        /// Friendly and Challange) in those modes.
        /// </summary>
        string GetGameModeLabelForAnalytics(GameMode mode)
        {
            string modeString = AppData.GameData.Settings.CurrentDifficultyMode.ToString();
            if (finalData.matchData.GameMode == GameMode.Qualification)
            {
                modeString = "Qualification";
            }
            if (finalData.matchData.GameMode == GameMode.League) modeString = "League";
            if (finalData.matchData.GameMode == GameMode.Friendly || finalData.matchData.GameMode == GameMode.Challange) modeString = "Career";
            return modeString;
        }

        /// <summary>
        /// Skips VsPlayer. A win or draw bumps its own counter, and any other result is logged as
        /// "Lose" with no extra counter. The event payload lists Jump, Shoot, Speed and Stamina for
        /// each player, for example "5, 6, 7, 8 - 4, 4, 4, 4". MostGoals keeps the highest home
        /// score seen, and the statistics are saved as a string under "localstatisticskey".
        /// </summary>
        void ChangeStatistics()
        {
            if (finalData.matchData.GameMode != GameMode.VsPlayer)
            {
                string @event = "Lose";
                if (finalData.score.HomeScore > finalData.score.AwayScore)
                {
                    AppData.LocalStatistics.Win++;
                    @event = "Win";
                }
                else if (finalData.score.HomeScore == finalData.score.AwayScore)
                {
                    AppData.LocalStatistics.Draw++;
                    @event = "Draw";
                }
                string modeString = GetGameModeLabelForAnalytics(finalData.matchData.GameMode);
                Analytics.LogEvent(@event, modeString, finalData.matchData.Player1.Stats.Jump + ", " + finalData.matchData.Player1.Stats.Shoot + ", "
                + finalData.matchData.Player1.Stats.Speed + ", " + finalData.matchData.Player1.Stats.Stamina + " - "
                + finalData.matchData.Player2.Stats.Jump + ", " + finalData.matchData.Player2.Stats.Shoot + ", "
                + finalData.matchData.Player2.Stats.Speed + ", " + finalData.matchData.Player2.Stats.Stamina);
                AppData.LocalStatistics.Games++;
                AppData.LocalStatistics.GoalsFor += finalData.score.HomeScore;
                AppData.LocalStatistics.GoalsAgainst += finalData.score.AwayScore;
                AppData.LocalStatistics.MostGoals = Math.Max(AppData.LocalStatistics.MostGoals, finalData.score.HomeScore);
                PreferencesManager.Instance.SetString("localstatisticskey", AppData.LocalStatistics.ToString());
            }
        }

        void CheckForAchievement()
        {
            if (finalData.matchData.GameMode != GameMode.VsPlayer)
            {
                // Games equals 1 only right after the first counted match, since ChangeStatistics
                // has already incremented it.
                if (AppData.LocalStatistics.Games == 1) AppData.Achievements.Unlock(AchievementType.FirstMatch);
                if (finalData.player1Summary.PossesionCount >= 0.7f) AppData.Achievements.Unlock(AchievementType.Possesion);
                if (finalData.score.AwayScore == 0) AppData.Achievements.Unlock(AchievementType.CleanSheet);
                if ((finalData.score.HomeScore - finalData.score.AwayScore) > 7) AppData.Achievements.Unlock(AchievementType.Handicap);
                if (finalData.score.HomeScore > finalData.score.AwayScore)
                {
                    if (finalData.matchData.Difficulty == Difficulty.Pro) AppData.Achievements.Unlock(AchievementType.PrestigePro);
                    if (finalData.matchData.Difficulty == Difficulty.World) AppData.Achievements.Unlock(AchievementType.World);
                }
                #region Mission
                // The ladder is checked from the highest threshold down with else-if, so each call
                // unlocks only the highest tier reached; GoalsFor 120 unlocks Silver_3 alone.
                if (AppData.LocalStatistics.GoalsFor >= 500000) AppData.Achievements.Unlock(AchievementType.Gold_5);
                else if (AppData.LocalStatistics.GoalsFor >= 100000) AppData.Achievements.Unlock(AchievementType.Gold_4);
                else if (AppData.LocalStatistics.GoalsFor >= 50000) AppData.Achievements.Unlock(AchievementType.Gold_3);
                else if (AppData.LocalStatistics.GoalsFor >= 10000) AppData.Achievements.Unlock(AchievementType.Gold_2);
                else if (AppData.LocalStatistics.GoalsFor >= 5000) AppData.Achievements.Unlock(AchievementType.Gold_1);
                else if (AppData.LocalStatistics.GoalsFor >= 1000) AppData.Achievements.Unlock(AchievementType.Silver_5);
                else if (AppData.LocalStatistics.GoalsFor >= 500) AppData.Achievements.Unlock(AchievementType.Silver_4);
                else if (AppData.LocalStatistics.GoalsFor >= 100) AppData.Achievements.Unlock(AchievementType.Silver_3);
                else if (AppData.LocalStatistics.GoalsFor >= 50) AppData.Achievements.Unlock(AchievementType.Silver_2);
                else if (AppData.LocalStatistics.GoalsFor >= 20) AppData.Achievements.Unlock(AchievementType.Silver_1);
                #endregion
            }
            // Runs for every mode, VsPlayer included, and unlocks Stadiums once the saved list
            // holds five or more entries.
            if (PreferencesManager.Instance.HasKey("playedstadiumindex"))
            {
                var playedArenas = Utils.ToObject<List<int>>(PreferencesManager.Instance.GetString("playedstadiumindex", string.Empty));
                if (playedArenas.Count >= 5)
                    AppData.Achievements.Unlock(AchievementType.Stadiums);
            }
        }

        protected void ActionBack()
        {
            StartCoroutine(LoadMenu());
        }

        /// <summary>
        /// Waits one frame after showing the overlay so it appears before the load starts. For the
        /// four cup modes, the result is also handed back as TournamentData before the menu loads.
        /// </summary>
        private IEnumerator LoadMenu()
        {
            LoadingController.ShowLoading("Loading");
            yield return null;
            if (finalData.matchData.GameMode == GameMode.WorldCup || finalData.matchData.GameMode == GameMode.ChampionsLeague || finalData.matchData.GameMode == GameMode.Euro || finalData.matchData.GameMode == GameMode.CopaAmerica)
            {
                TournamentData data = new TournamentData();
                data.player1 = finalData.matchData.Player1;
                data.player2 = finalData.matchData.Player2;
                data.score = finalData.score;
                data.gameMode = finalData.matchData.GameMode;
                data.hasMatchData = true;
                Transistor.Instance.InitializeTournamentData(data);
            }
            // The async load is polled once per frame until it reports isDone.
            var task = Application.LoadLevelAsync(Scene.Menu.ToString());
            while (!task.isDone)
            {
                yield return null;
            }
        }

        public void ButtonNext()
        {
            SoundController.PlayButtonClick(ButtonType.Enter);
            ActionNext();
        }
        public void ButtonRestart()
        {
            SoundController.PlayButtonClick(ButtonType.Enter);
            ActionRestart();
        }
        public void ButtonBack()
        {
            SoundController.PlayButtonClick(ButtonType.Back);
            ActionBack();
        }
        void ActionNext()
        {
            StartCoroutine(RoutineNext());
        }
        /// <summary>
        /// Qualification, League, Friendly and Challange go to the Career scene; every other mode
        /// goes to the Tournament scene with the result attached.
        /// </summary>
        private IEnumerator RoutineNext()
        {
            LoadingController.ShowLoading("Loading");
            yield return null;
            if (finalData.matchData.GameMode == GameMode.Qualification ||
                finalData.matchData.GameMode == GameMode.League ||
                finalData.matchData.GameMode == GameMode.Friendly ||
                finalData.matchData.GameMode == GameMode.Challange)
            {
                print("Move To Career");
                StartCoroutine(MoveToCareer());
            }
            else
            {
                print(finalData.matchData.GameMode);
                print("Move To Tournament");
                StartCoroutine(MoveToTournament());
            }
        }

        void ActionRestart()
        {
            StartCoroutine(RoutineRestart());
        }
        /// <summary>
        /// Rebuilds MatchData from the finished match's setup and reloads the Game scene. Restart
        /// is shown only in the fallback branch, where the stage label was set to "Friendly", so
        /// the replay carries that label.
        /// </summary>
        private IEnumerator RoutineRestart()
        {
            LoadingController.ShowLoading("Loading");
            yield return null;
            MatchData data = new MatchData();
            data.Player1 = finalData.matchData.Player1;
            data.Player2 = finalData.matchData.Player2;
            data.CurrentStageName = finalData.matchData.CurrentStageName;
            data.GameMode = finalData.matchData.GameMode;
            data.StadiumIndexes = finalData.matchData.StadiumIndexes;
            data.Time = finalData.matchData.Time;
            data.Difficulty = finalData.matchData.Difficulty;
            Transistor.Instance.InitializeMatchData(data);
            var task = Application.LoadLevelAsync(Scene.Game.ToString());
            while (!task.isDone)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Passes both players, the score and the mode with hasMatchData set, so the Tournament
        /// scene receives this result.
        /// </summary>
        private IEnumerator MoveToTournament()
        {
            TournamentData data = new TournamentData();
            data.player1 = finalData.matchData.Player1;
            data.player2 = finalData.matchData.Player2;
            data.score = finalData.score;
            data.gameMode = finalData.matchData.GameMode;
            data.hasMatchData = true;
            Transistor.Instance.InitializeTournamentData(data);
            var task = Application.LoadLevelAsync(Scene.Tournament.ToString());
            while (!task.isDone)
            {
                yield return null;
            }
        }
        private IEnumerator MoveToCareer()
        {
            Transistor.Instance.FinalData = null;
            var task = Application.LoadLevelAsync(Scene.Career.ToString());
            while (!task.isDone)
            {
                yield return null;
            }
        }

        /// <summary>
        /// When ads are due, the chosen type is shown and ADS_DISPLAYED_KEY is set the first time.
        /// When ads are not due, only wins are counted until any ad has been shown; after that,
        /// every game is counted.
        /// </summary>
        private void ShowAds()
        {
            if (AppData.GameData.AdsData.ShouldDisplayAds())
            {
                switch (AppData.GameData.AdsData.GetAdsType())
                {
                    case AdsType.none:
                        break;
                    case AdsType.interstitial:
                        if (!PreferencesManager.Instance.HasKey(AdsData.ADS_DISPLAYED_KEY))
                        {
                            PreferencesManager.Instance.SetInt(AdsData.ADS_DISPLAYED_KEY, 1);
                        }
                        FyberHandler.ShowInterstitial();
                        break;
                    case AdsType.offerWall:
                        if (!PreferencesManager.Instance.HasKey(AdsData.ADS_DISPLAYED_KEY))
                        {
                            PreferencesManager.Instance.SetInt(AdsData.ADS_DISPLAYED_KEY, 1);
                        }
                        FyberHandler.LaunchOfferWall();
                        break;
                    case AdsType.rewardVideo:
                        if (!PreferencesManager.Instance.HasKey(AdsData.ADS_DISPLAYED_KEY))
                        {
                            PreferencesManager.Instance.SetInt(AdsData.ADS_DISPLAYED_KEY, 1);
                        }
                        FyberHandler.ShowRewardVideo();
                        break;
                    default:
                        break;
                }
            }
            else
            {
                if (!PreferencesManager.Instance.HasKey(AdsData.ADS_DISPLAYED_KEY))
                {
                    if (finalData.score.HomeScore > finalData.score.AwayScore)
                    {
                        AdsData.AddWinsWithoutAds();
                    }
                }
                else
                {
                    AdsData.AddGamesWithoutAds();
                }
            }
        }

        public void ButtonShare()
        {
            SoundController.PlayButtonClick(ButtonType.Click);
            ActionShare();
        }

        /// <summary>
        /// Waits for the end of the frame, then temporarily makes the "ScreenshotCamera" target
        /// texture the active render target and renders into it. It reads the pixels into a texture
        /// of the same size and restores the previous target before encoding a PNG. The scene needs
        /// a GameObject with that name, holding a Camera with a target texture, and the PNG is
        /// written to PATH_CAPTURE_ANDROID.
        /// </summary>
        private IEnumerator CaptureCamera()
        {
            yield return new WaitForEndOfFrame();
            RenderTexture rt = RenderTexture.active;
            RenderTexture.active = GameObject.Find("ScreenshotCamera").GetComponent<Camera>().targetTexture;
            GameObject.Find("ScreenshotCamera").GetComponent<Camera>().Render();
            Texture2D tex = new Texture2D(RenderTexture.active.width, RenderTexture.active.height);
            tex.ReadPixels(new Rect(0, 0, tex.width, tex.height), 0, 0);
            tex.Apply();
            RenderTexture.active = rt;
            var Bytes = tex.EncodeToPNG();           
            Destroy(tex);
            Debug.Log("Capture");
            File.WriteAllBytes(GetDataPath(), Bytes);
            yield return null;
        }

        string GetDataPath()
        {
            return AppData.PATH_CAPTURE_ANDROID;            
        }

        /// <summary>
        /// The sign of the goal difference picks the share type; 2-2 gives ResultDraw. That type is
        /// stored as an int under "mfcapturemode" before the capture starts.
        /// </summary>
        void ActionShare()
        {
            ShareContentType shareMode = ShareContentType.ResultWin;
            int diff = finalData.score.HomeScore - finalData.score.AwayScore;
            if (diff > 0)
            {
                shareMode = ShareContentType.ResultWin;
            }
            else if (diff == 0)
            {
                shareMode = ShareContentType.ResultDraw;
            }
            else
            {
                shareMode = ShareContentType.ResultLose;
            }
            PreferencesManager.Instance.SetInt("mfcapturemode", (int)shareMode);
            StartCoroutine(CaptureCamera());
        }
    }
}
