/*
 * Runs the tournament screen. On load it restores or creates the saved tournament of the current
 * cup mode, adds in a match that has just been played, saves the state, and fills the group and
 * bracket panels. Transistor's TournamentData supplies the mode and, after a match, the score.
 * ButtonPlay passes the user's next fixture back through Transistor.InitializeMatchData and loads
 * the Game scene. Taps on teams in either panel go to ShowMatches, which lists that team's
 * fixtures.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Allemex.Minifootball.Menu;
using Allemex.Minifootball.Menu.Panel;
using Allemex.Minifootball.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Allemex.Minifootball.Scenes
{
    public class TournamentController : MainScene
    {
        // by GameMode from WorldCup: WorldCup, Euro, CopaAmerica, ChampionsLeague
        static readonly string[] saveKeys = { "tournamentworldcup", "tournamenteuropeancup", "tournamentcopaamericacup", "tournamentchampionscup" };
        static readonly string[] teamsPaths = { AppData.PATH_TOURNAMENT_WORLD_CUP_TEAMS, AppData.PATH_TOURNAMENT_EUROPEAN_CUP_TEAMS,
            AppData.PATH_TOURNAMENT_COPA_AMERICA_CUP_TEAMS, AppData.PATH_TOURNAMENT_CHAMPIONS_CUP_TEAMS };
        static readonly string[] structurePaths = { AppData.PATH_TOURNAMENT_WORLD_CUP_STRUCTURE, AppData.PATH_TOURNAMENT_EUROPEAN_CUP_STRUCTURE,
            AppData.PATH_TOURNAMENT_COPA_AMERICA_CUP_STRUCTURE, AppData.PATH_TOURNAMENT_CHAMPIONS_CUP_STRUCTURE };

        public PanelGroupView groupView;
        public PanelTreeView treeView;
        public Text labelNextMatch;
        public Text labelMatches;
        public GameObject buttonPlay;

        Tournament.Tournament tournament;
        GameMode gameMode;
        Match nextMatch;

        protected override IEnumerator Initialize()
        {
            TournamentData data = Transistor.Instance.TournamentData;
            gameMode = data.gameMode;
            // Index into the three per-mode arrays, with WorldCup as 0 (for example, Euro gives
            // 1). It relies on GameMode listing the four cup modes one after another, starting at
            // WorldCup.
            int mode = gameMode - GameMode.WorldCup;
            if (PreferencesManager.Instance.HasKey(saveKeys[mode]))
            {
                tournament = PreferencesManager.Instance.GetString(saveKeys[mode], string.Empty).ToObject<Tournament.Tournament>();
            }
            Match played = null;
            // Coming back from a match needs a tournament saved under this mode's key, because the
            // code below uses it directly.
            if (data.hasMatchData)
            {
                played = new Match() { HomePlayer = data.player1, AwayPlayer = data.player2, HomeScore = data.score.HomeScore, AwayScore = data.score.AwayScore, IsPlayed = true };
                tournament.SimulateRound(new List<Match> { played });
                // out of the cup: the other teams play it to the end
                while (!tournament.IsFinished && tournament.GetNextMatch(tournament.UserTeamId) == null)
                {
                    // A null argument simulates a round with no user result. The loop ends when
                    // the tournament finishes or the user has a next match again.
                    tournament.SimulateRound(null);
                }
                if (tournament.IsFinished && tournament.GetChampion().Id == tournament.UserTeamId)
                {
                    // The trophy is found by the mode's name, so TrophieItem needs a member named
                    // exactly like each cup GameMode, or Enum.Parse throws.
                    AppData.Trophies.Unlock((int)Enum.Parse(typeof(TrophieItem), gameMode.ToString()));
                    AppData.Achievements.Unlock((int)AchievementItem.WinWorldCup + mode); // in GameMode's order
                }
            }
            else if (tournament == null || tournament.GetNextMatch(tournament.UserTeamId) == null)
            {
                // A fresh tournament starts when none is saved or the saved one has no match left
                // for the user. The structure file and the team list are both read for the mode.
                tournament = Utils.FileToObject<Tournament.Tournament>(structurePaths[mode]);
                Player[] teams = Utils.FileToObject<League>(teamsPaths[mode]).Teams;
                string favourite = AppData.Leagues[AppData.FavoriteTeamIndex[0]].Teams[AppData.FavoriteTeamIndex[1]].Id;
                // The user plays as their favourite team if that team is in this cup. Otherwise
                // they play as the cup's first team.
                tournament.UserTeamId = Array.Exists(teams, t => t.Id == favourite) ? favourite : teams[0].Id;
                // The groups must be generated before GetNextMatch below can find the user's first
                // match, so the coroutine is awaited.
                yield return StartCoroutine(tournament.GenerateGroups(teams));
            }
            nextMatch = tournament.GetNextMatch(tournament.UserTeamId);
            PreferencesManager.Instance.SetString(saveKeys[mode], tournament.ToString());
            // The "short" key stores the next match or, when there is none, the match just played.
            PreferencesManager.Instance.SetString(saveKeys[mode] + "short", (nextMatch ?? played).ToString());
            // Removing before adding keeps a single entry for the mode.
            AppData.LastTournaments.Remove(gameMode);
            AppData.LastTournaments.Add(gameMode);
            PreferencesManager.Instance.SetString("tournamentlastactive", AppData.LastTournaments.ToJson());

            buttonPlay.SetActive(nextMatch != null);
            // The label key is "Stage_" plus the current stage's name. With no next match, the
            // final result of the played match is shown instead.
            labelNextMatch.text = nextMatch != null
                ? string.Format("{0}: {1} VS {2}", AppData.Strings.Labels["Stage_" + tournament.Stages[tournament.CurrentStage].Name], nextMatch.HomePlayer.Name, nextMatch.AwayPlayer.Name)
                : string.Format("{0}: {1} {2}:{3} {4}", AppData.Strings.Labels["FinalResult"], played.HomePlayer.Name, played.HomeScore, played.AwayScore, played.AwayPlayer.Name);
            // Taps in the group panel list the team's group-stage (stage 0) matches.
            groupView.SetActions(team => ShowMatches(0, team.Id));
            groupView.Activate(tournament.GetGroupsOfStage(0), tournament.FindGroupByTeamId(tournament.UserTeamId), gameMode, tournament.UserTeamId);
            treeView.SetContent(gameMode, tournament, (stage, group, index) => ShowMatches(stage, tournament.Stages[stage].Groups[group].Teams[index].Id));
            // Index into the panels array built for this scene: 0 is the group view and 1 is the
            // bracket tree.
            panelToActivate = tournament.CurrentStage == 0 ? 0 : 1;
        }

        /// <summary>
        /// Rebuilds the label with one line per match, for example "A 2:1 B" when played and "A VS
        /// B" when not.
        /// </summary>
        void ShowMatches(int stage, string teamId)
        {
            labelMatches.text = string.Empty;
            foreach (Match match in tournament.getMatchesByTeamIdAndStage(stage, teamId))
            {
                labelMatches.text += match.IsPlayed
                    ? string.Format("{0} {1}:{2} {3}\n", match.HomePlayer.Name, match.HomeScore, match.AwayScore, match.AwayPlayer.Name)
                    : string.Format("{0} VS {1}\n", match.HomePlayer.Name, match.AwayPlayer.Name);
            }
        }

        public void ButtonPlay()
        {
            SoundController.PlayButtonClick(ButtonType.Enter);
            StartCoroutine(StartMatch());
        }

        private IEnumerator StartMatch()
        {
            LoadingController.ShowLoading("Loading");
            // Yielding one frame lets the loading screen draw before the match data is built.
            yield return null;
            // Player1 is always the user's team, whichever side it is on. If the user is away,
            // Player1 is the away player and Player2 the home player.
            bool home = nextMatch.HomePlayer.Id == tournament.UserTeamId;
            Transistor.Instance.InitializeMatchData(new MatchData()
            {
                Player1 = home ? nextMatch.HomePlayer : nextMatch.AwayPlayer,
                Player2 = home ? nextMatch.AwayPlayer : nextMatch.HomePlayer,
                CurrentStageName = tournament.Stages[tournament.CurrentStage].Name,
                GameMode = gameMode,
                Time = AppData.GameData.Settings.CurrentMatchTime,
                StadiumIndexes = AppData.GameData.Settings.StadiumIndexes,
                Difficulty = AppData.GameData.Settings.CurrentDifficultyMode
            });
            // The coroutine keeps running each frame until the Game scene has finished loading.
            AsyncOperation task = Application.LoadLevelAsync(Scene.Game.ToString());
            while (!task.isDone)
            {
                yield return null;
            }
        }
    }
}
