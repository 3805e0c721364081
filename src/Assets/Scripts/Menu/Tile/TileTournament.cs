/*
 * Shows one tournament tile and starts that tournament's scene when tapped. LoadData first
 * resolves gameMode from the tile category, then looks for a saved short match record under a
 * preferences key built from the mode. With a record, it shows both flags and either the final
 * score or the upcoming pairing; without one, it shows the Default panel with the mode's artwork.
 * OnClick routes through the virtual ActionOnClick, which records the tile, prepares
 * TournamentData and loads the scene named by LoadSceneName.
 */
namespace Allemex.Minifootball.Menu.Tile
{
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;
    using Allemex.Minifootball.Model;

    public class TileTournament : TileController
    {
        public GameObject Default;
        public Text labelTitle;
        public Text labelMatchValue;

        public Image badgeHome;
        public Image badgeAway;

        /// <summary>
        /// Resolved by RestoreGameMode on every load, then reused by the labels, the save key and
        /// the tournament data sent on click.
        /// </summary>
        private GameMode gameMode;
        /// <summary>
        /// Protected so derived tiles can load a different scene while reusing the same start
        /// sequence.
        /// </summary>
        protected string LoadSceneName = "Tournament";

        public override void LoadTile()
        {
            StartCoroutine(LoadData());
        }

        private IEnumerator LoadData()
        {
            ShowLoading();
            yield return null;
            float taskTime = Time.time;

            RestoreGameMode();

            // WorldCup gives the key "tournamentworldcupshort". A mode with no mapping gives an
            // empty prefix, so its key is just "short".
            string path =  GetPathForCurrentModeSaveFile() + "short";
            if(PreferencesManager.Instance.HasKey(path))
            {
                // The stored string is deserialized into a Match, and each flag sprite is loaded
                // from Resources by that player's Id.
                Match match = PreferencesManager.Instance.GetString(path, string.Empty).ToObject<Match>();
                badgeHome.sprite = Resources.Load<Sprite>("Textures/Flags/" + match.HomePlayer.Id);
                if (Time.time - taskTime > AppData.ROUTINE_TASK_TIME_LIMIT)
                {
                    taskTime = Time.time;
                    yield return null;
                }
                badgeAway.sprite = Resources.Load<Sprite>("Textures/Flags/" + match.AwayPlayer.Id);
                if (Time.time - taskTime > AppData.ROUTINE_TASK_TIME_LIMIT)
                {
                    taskTime = Time.time;
                    yield return null;
                }
                // A played match shows the mode label with FinalResult and a line like "Home 2:1
                // Away". An unplayed one shows the mode label with NextMatch and "Home VS Away".
                if(match.IsPlayed)
                {
                    labelTitle.text = string.Format("{0}: {1}", AppData.Strings.Labels[gameMode.ToString()], AppData.Strings.Labels["FinalResult"]);
                    labelMatchValue.text = string.Format("{0} {1}:{2} {3}", match.HomePlayer.Name, match.HomeScore, match.AwayScore, match.AwayPlayer.Name);
                }
                else
                {
                    labelTitle.text = string.Format("{0}: {1}", AppData.Strings.Labels[gameMode.ToString()], AppData.Strings.Labels["NextMatch"]);
                    labelMatchValue.text = string.Format("{0} VS {1}", match.HomePlayer.Name, match.AwayPlayer.Name);
                }

                Default.SetActive(false);
                if (Time.time - taskTime > AppData.ROUTINE_TASK_TIME_LIMIT)
                {
                    taskTime = Time.time;
                    yield return null;
                }
                HideLoading(true);
                yield return null;
            }
            else
            {
                labelTitle.text = AppData.Strings.Labels[gameMode.ToString()];
                // The first child of Default gets the sprite at "Textures/UI/" plus the mode name
                // plus "tile", e.g. "Textures/UI/Eurotile" for Euro.
                Default.transform.GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/UI/" + gameMode + "tile");
                if (Time.time - taskTime > AppData.ROUTINE_TASK_TIME_LIMIT)
                {
                    taskTime = Time.time;
                    yield return null;
                }
                Default.SetActive(true);
                HideLoading(false);
                yield return null;
            }
        }

        /// <summary>
        /// The active-tournament tile takes the last entry of AppData.LastTournaments, or the
        /// default active tournament when that list is empty. The four named categories map one to
        /// one, and any other category also falls back to the default.
        /// </summary>
        private void RestoreGameMode()
        {
            if(tile == TileCategory.TournamentActive)
            {
                if (AppData.LastTournaments.Count != 0)
                    gameMode = AppData.LastTournaments[AppData.LastTournaments.Count - 1];
                else
                    gameMode = AppData.DefaultActiveTournament;
            }
            else
            {
                switch (tile)
                {
                    case TileCategory.WorldCup:
                        gameMode = GameMode.WorldCup;
                        break;
                    case TileCategory.Euro:
                        gameMode = GameMode.Euro;
                        break;
                    case TileCategory.CopaAmerica:
                        gameMode = GameMode.CopaAmerica;
                        break;
                    case TileCategory.ChampionsLeague:
                        gameMode = GameMode.ChampionsLeague;
                        break;
                    default:
                        gameMode = AppData.DefaultActiveTournament;
                        break;
                }
            }
        }

        private string GetPathForCurrentModeSaveFile()
        {
            string result = string.Empty;
            switch (gameMode)
            {
                case GameMode.WorldCup:
                    result = "tournamentworldcup";
                    break;
                case GameMode.Euro:
                    result = "tournamenteuropeancup";
                    break;
                case GameMode.CopaAmerica:
                    result = "tournamentcopaamericacup";
                    break;
                case GameMode.ChampionsLeague:
                    result = "tournamentchampionscup";
                    break;
                default:
                    break;
            }
            return result;
        }

        public override void OnClick()
        {
            SoundController.PlayButtonClick(ButtonType.Click);
            ActionOnClick();
        }

        /// <summary>
        /// Virtual so subclasses can change what a click does. The base version records the tile as
        /// the last menu tile, then starts the scene coroutine.
        /// </summary>
        protected virtual void ActionOnClick()
        {
            Transistor.Instance.LastMenuTile = tile;
            StartCoroutine(StartTournamentScene());
        }

        private IEnumerator StartTournamentScene()
        {
            LoadingController.ShowLoading("LoadingLabelStartingTournament");
            yield return null;
            // hasMatchData is false, so the scene receives only the mode. LastMenuTile is then set
            // to None for the active tile or AllTournaments otherwise, replacing the value set in
            // ActionOnClick.
            Transistor.Instance.InitializeTournamentData(new TournamentData() { gameMode = gameMode, hasMatchData = false });
            if (tile == TileCategory.TournamentActive)
                Transistor.Instance.LastMenuTile = TileCategory.None;
            else
                Transistor.Instance.LastMenuTile = TileCategory.AllTournaments;
            // The coroutine yields every frame until the asynchronous scene load reports done.
            AsyncOperation task = Application.LoadLevelAsync(LoadSceneName);
            while (!task.isDone)
            {
                yield return null;
            }
        }
    }
}
