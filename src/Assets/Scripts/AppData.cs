/*
 * Holds the game's global state in static members: constants for layout, score caps, resource
 * paths and store ids, plus data that is loaded once and then cached. Most properties load on
 * first read, either from a Resources file through Utils.FileToObject or from a saved preference
 * through PreferencesManager and Utils.ToObject, and keep the result in a static field. When a
 * saved LocalWallet, Achievements, Trophies, Career player or LastTournaments value fails to
 * parse, its key is deleted and a default is used. WinningRate, LosingRate and IsDifficultyChanged
 * read and write preferences on every access, while most other setters change memory only.
 */
using Allemex.Minifootball.Career;
using Allemex.Minifootball.ControllerModel;
using Allemex.Minifootball.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Debug = UnityEngine.Debug;
using Parse;

namespace Allemex.Minifootball
{
	public class AppData
	{
		#region CONSTANTS
		public const float VirtualWidth 				= 1920.0f;
		public const float VirtuaHeight 				= 1080.0f;

		/// <summary>
		/// One frame at 60 fps, about 0.0167 seconds.
		/// </summary>
		public const float ROUTINE_TASK_TIME_LIMIT 		= 1f / 60f; // in seconds

		public const int DrawMaxScore 					= 5;
		public const int GroupLooserMaxScore 			= 4;
		public const int GroupWinnerMaxScoreOffSet 		= 3;
		public const int PlayOffLooserMaxScore 			= 3;
		public const int PlayOffWinnerMaxScoreOffSet 	= 2;

		public const float STADIUM_LENGTH 				= 200.0f;
		public const float SUMMARY_SHOOT_RANGE 			= 0.5f;
		public const float SUMMARY_SAVE_RANGE 			= 0.8f;

		public const int STADIUMS_QUANTITY 				= 3;
		public const int SKY_QUANTITY 					= 4;
		public const int FIELD_ELEMENT_QUANTITY 		= 61;
		public const int TRIBUNES_ELEMENT_QUANTITY 		= 9;

		public const float LVL_ONE_COLOR 				= 0.3f;
		public const float LVL_TWO_COLOR 				= 0.7f;

		public const float BANNER_WIDTH 				= 665f;
		public const float BANNER_HEIGHT 				= 80f;

		public const float CURR_BANNER_WIDTH 			= 640f;
		public const float CURR_BANNER_HEIGHT 			= 100f;
		public const int TOTAL_BANNER_NUMBER 			= 22;

		public const int PLAYER_QUANTITY_IN_LEAGUE 		= 20;
		public const string TEST_PLAYER_NAME 			= "localuser";
		public const string TEST_PLAYER_ID 				= "localid";

		public const string PRO_IAP_PREFIX 				= "com.allemex.minifootball3pro.";
		public const string FREE_IAP_PREFIX 			= "com.allemex.minifootball3.";

		public const string PATH_KITS 					= "Textures/Player/Kit/Kit_";
		public const string PATH_BODY 					= "Textures/Player/Body/Body_";
		public const string PATH_HAIR 					= "Textures/Player/Hair/Hair_";
		public const string PATH_FACE 					= "Textures/Heads/Head_";
		public const string PATH_BOOT 					= "Textures/Player/Boot/Boot";
		public const string PATH_TO_FLAGS				= "Textures/Flags/";
		public const string PATH_TO_CUPS				= "Textures/Trophies/";
		public const string PATH_TO_UI					= "Textures/UI/";

		public const string PATH_TO_ACHIEVMENTS_LIST 	= "TeamsData/AchievementsData";
		public const string PATH_TO_TROPHIES_LIST 		= "TeamsData/TrophiesData";

		public const string PATH_TOURNAMENT_WORLD_CUP_TEAMS 						= "TeamsData/TournamentsTeams/WorldCupTeamsData";
		public const string PATH_TOURNAMENT_WORLD_CUP_STRUCTURE 					= "TeamsData/TournamentsStructures/Structure32TeamsOneMatch";

		public const string PATH_TOURNAMENT_CHAMPIONS_CUP_TEAMS 					= "TeamsData/TournamentsTeams/ChampionsLeagueTeamsData";
		public const string PATH_TOURNAMENT_CHAMPIONS_CUP_STRUCTURE 				= "TeamsData/TournamentsStructures/Structure32TeamsOneMatch";

		public const string PATH_TOURNAMENT_EUROPEAN_CUP_TEAMS 						= "TeamsData/TournamentsTeams/EuroCupTeamsData";
		public const string PATH_TOURNAMENT_EUROPEAN_CUP_STRUCTURE 					= "TeamsData/TournamentsStructures/Structure16TeamsOneMatch";

		public const string PATH_TOURNAMENT_COPA_AMERICA_CUP_TEAMS 					= "TeamsData/TournamentsTeams/CopaAmericaTeamsData";
		public const string PATH_TOURNAMENT_COPA_AMERICA_CUP_STRUCTURE 				= "TeamsData/TournamentsStructures/Structure12TeamsOneMatch";

		public const string PATH_NATIONS_LIST 									= "TeamsData/NationsData";
		public const string PATH_CLUBS_LIST 									= "TeamsData/ClubsData";
		public const string PATH_TEAM_INFO_FOLDER_FROM_RESOURCES 				= "TeamsData/";
		public const string PATH_TEAM_INFO_FOLDER_FROM_ROOT 					= "Assets\\Resources\\";
		public const string PATH_STADIUM										= "Textures/Stadiums/";

		public const string PATH_BANNER1										= "Textures/Stadiums/add1";
		public const string PATH_BANNER2										= "Textures/Stadiums/add2";
		#endregion

		#region INTERNAL DATA
		static Texts 				_strings;
		static Model.League[] 		_leagues;
		static Model.Achievements 	_achievments;
		static Model.Trophies 		_trophies;
		static Model.Statistics 	_localStatistics;
		static bool 				_isDifficultyChanged;
		static int 					_winningRate;
		static int 					_losingRate;
		static Career.Career 		_career;
		static CareerService		_careerService;
		static Model.Player[] 		_teams;
		static Wallet 				_localWallet;
		static int[] 				_favoriteTeamIndex;
		static List<GameMode> 		_lastTournaments;
		public static int 			TransacitionId;

		/// <summary>
		/// Created when the type initializes, unlike the lazily loaded fields above, so GameData
		/// and QualificationDifficultyController are never null.
		/// </summary>
		static GameSettings 				_gameData 							= new GameSettings();
		static QualificationDifficultyController _qualificationDifficultyController 	= new QualificationDifficultyController();

		static GameMode					_defaultActiveTournament			= GameMode.CopaAmerica;
		static GameMode					_currentStandAloneGameMode			= GameMode.VsAi;

		/// <summary>
		/// Each triple sums to 100 (for example 85 + 10 + 5), and the spread narrows from 100/0/0
		/// at Diff5 to 33/34/33 at Diff0. The arrays are public and can be changed in place.
		/// </summary>
		public static int[]	SimulationMatchDiff5 = new int[] { 100, 0, 0 };
		public static int[] SimulationMatchDiff4 = new int[] { 85, 10, 5 };
		public static int[] SimulationMatchDiff3 = new int[] { 75, 15, 10 };
		public static int[] SimulationMatchDiff2 = new int[] { 65, 20, 15 };
		public static int[] SimulationMatchDiff1 = new int[] { 45, 30, 25 };
		public static int[] SimulationMatchDiff0 = new int[] { 33, 34, 33 };

		#endregion

		public static UnityEngine.Color ColorYellow		= new UnityEngine.Color32(255, 198, 12, 255);
		/// <summary>
		/// Color32 converts to Color by dividing each channel by 255, so an alpha of 74 becomes
		/// about 0.29.
		/// </summary>
		public static UnityEngine.Color ColorYellow71		= new UnityEngine.Color32(255, 198, 12, 74);

		public static string ANDROID_STORE_LINK = "https://play.google.com/store/apps/details?id=com.allemex.minifootball3&hl=en";
		public static string ANDROID_MORE_LINK = "https://play.google.com/store/apps/developer?id=Allemex+LLC";

		/// <summary>
		/// These paths are evaluated once, in the static initializer, the first time AppData is
		/// used. Editor and other builds write under Application.dataPath; Android and iPhone write
		/// under Application.persistentDataPath.
		/// </summary>
		public static string PATH_CAPTURE_EDITOR = UnityEngine.Application.dataPath + "/MFScreenCapture.png";
		public static string PATH_CAPTURE_ANDROID = UnityEngine.Application.persistentDataPath + "/MFScreenCapture.png";
		public static string PATH_CAPTURE_IPHONE = UnityEngine.Application.persistentDataPath + "/MFScreenCapture.png";
		public static string PATH_CAPTURE_OTHER = UnityEngine.Application.dataPath + "/MFScreenCapture.png";

		#region PUBLIC PROPRTIES
		public static int[] FavoriteTeamIndex
		{
			get
			{
				if (_favoriteTeamIndex == null)
				{
					// With no saved key, the default is a two-element array of zeros. The setter
					// only replaces the cached array and writes no preference.
					if (PreferencesManager.Instance.HasKey("favoriteteamkey"))
						_favoriteTeamIndex = Utils.ToObject<int[]>(PreferencesManager.Instance.GetString("favoriteteamkey", string.Empty));
					else
						_favoriteTeamIndex = new int[2];
				}

				return _favoriteTeamIndex;
			}
			set
			{
				_favoriteTeamIndex = value;
			}
		}

		public static int CurrentMoneyAmmount
		{
			get
			{
				// Reading this loads Career and LocalWallet if they are not loaded yet. It needs
				// Career.Player to be set, which the Career getter does only when a saved player
				// parses.
				return (Career.Player.Wallet.Coins + LocalWallet.Coins);
			}
		}

		public static Model.Player[] AllTeams
		{
			get
			{
				// Union drops duplicates by Player equality, and the result is sorted by Name and
				// cached. For example, nations [B, A] and clubs [C] give [A, B, C]. It relies on
				// Leagues holding nations at index 0 and clubs at index 1.
				if (_teams == null)
					_teams = Leagues[0].Teams.Union(Leagues[1].Teams).OrderBy(p => p.Name).ToArray();

				return _teams;
			}
		}

		public static Wallet LocalWallet
		{
			get
			{
				if (_localWallet == null)
				{
					// A saved wallet that fails to parse is deleted and replaced by an empty
					// Wallet. The setter writes nothing to preferences.
					if (!PreferencesManager.Instance.HasKey("localcreditkey"))
						_localWallet = new Wallet();
					else
					{
						try
						{
							_localWallet = Utils.ToObject<Wallet>(PreferencesManager.Instance.GetString("localcreditkey", string.Empty));
						}
						catch (Exception e)
						{
							PreferencesManager.Instance.DeleteKey("localcreditkey");
							_localWallet = new Wallet();
						}
					}
				}

				return _localWallet;
			}
			set
			{
				_localWallet = value;
			}
		}

		public static GameSettings GameData
		{
			get { return _gameData; }
		}

		public static QualificationDifficultyController QualificationDifficultyController
		{
			get { return _qualificationDifficultyController; }
		}

		public static bool IsDifficultyChanged
		{
			get
			{
				// Only the presence of the key matters; the stored value 1 is never read, and the
				// cached field is recomputed on every read.
				if (PreferencesManager.Instance.HasKey("difficultuChange"))
				{
					_isDifficultyChanged = true;
					return _isDifficultyChanged;
				}
				_isDifficultyChanged = false;
				return _isDifficultyChanged;
			}
			set
			{
				_isDifficultyChanged = value;
				if (value)
					PreferencesManager.Instance.SetInt("difficultuChange", 1);
				else
					PreferencesManager.Instance.DeleteKey("difficultuChange");
			}
		}

		public static int WinningRate
		{
			get
			{
				if (PreferencesManager.Instance.HasKey("winningRate"))
				{
					_winningRate = PreferencesManager.Instance.GetInt("winningRate", 0);
					return _winningRate;
				}
				// When the key is missing, the first read writes 0, so reading creates the
				// preference as a side effect. LosingRate below works the same way.
				_winningRate = 0;
				PreferencesManager.Instance.SetInt ("winningRate", _winningRate);
				return _winningRate;
			}
			set
			{
				_winningRate = value;
				PreferencesManager.Instance.SetInt("winningRate", value);
			}
		}

		public static int LosingRate
		{
			get
			{
				if (PreferencesManager.Instance.HasKey("losingRate"))
				{
					_losingRate = PreferencesManager.Instance.GetInt("losingRate", 0);
					return _losingRate;
				}
				_losingRate = 0;
				PreferencesManager.Instance.SetInt ("losingRate", _losingRate);
				return _losingRate;
			}
			set
			{
				_losingRate = value;
				PreferencesManager.Instance.SetInt("losingRate", value);
			}
		}

		public static Texts Strings
		{
			get
			{
				if (_strings == null)
				{
					// The path is built from the current language setting, so language "en" gives
					// "Localize/en/strings". The font is then loaded by the FontName that file
					// names, and the result is cached until ReloadLanguage clears it.
					string path 	= "Localize/" + AppData.GameData.Settings.Language + "/strings";
					AppData._strings = Utils.FileToObject<Texts>(path);
					AppData._strings.Font = UnityEngine.Resources.Load<UnityEngine.Font>("Localize/Fonts/" + AppData._strings.FontName);
				}

				return _strings;
			}
		}

		public static void ReloadLanguage()
		{
			// Clearing the cache makes the next Strings read load the file for whatever
			// GameData.Settings.Language is then.
			_strings = null;
		}

		public static Model.League[] Leagues
		{
			get
			{
				if (_leagues == null)
				{
					// Order matters: index 0 holds nations and index 1 holds clubs, and AllTeams
					// reads both slots.
					_leagues 		= new[] {
						Utils.FileToObject<Model.League>(PATH_NATIONS_LIST),
						Utils.FileToObject<Model.League>(PATH_CLUBS_LIST)
					};
				}

				return _leagues;
			}
		}

		public static Model.Achievements Achievements
		{
			get
			{
				if (_achievments == null)
				{
					// The resource file is the base catalog, and saved data adds only unlocked
					// flags, matched by Id. For example, if the file has ids 1, 2 and 3 and the
					// save unlocks 1 and 4, the result has 1 unlocked, 2 and 3 locked, and 4
					// dropped. Any exception during the merge deletes the saved key and falls back
					// to the plain file.
					if (!PreferencesManager.Instance.HasKey("achievmentskey"))
						_achievments = Utils.FileToObject<Model.Achievements>(PATH_TO_ACHIEVMENTS_LIST);
					else
					{
						try
						{
							Achievements _achievmentsOld;
							Achievements _achievmentsPrefed;

							_achievmentsOld		= Utils.FileToObject<Model.Achievements>(PATH_TO_ACHIEVMENTS_LIST);
							_achievmentsPrefed	= Utils.ToObject<Model.Achievements>(PreferencesManager.Instance.GetString("achievmentskey", string.Empty));

							for (int i = 0; i < _achievmentsPrefed.Catalog.Length; i++)
							{
								if (_achievmentsPrefed.Catalog[i].IsUnlocked)
								{
									Achievement achiev = _achievmentsOld.Catalog.Where(p => (p.Id == _achievmentsPrefed.Catalog[i].Id)).FirstOrDefault();

									if (achiev != null)
										achiev.IsUnlocked = true;
								}
							}

							_achievments = _achievmentsOld;
						}
						catch (Exception e)
						{
							PreferencesManager.Instance.DeleteKey("achievmentskey");
							_achievments = Utils.FileToObject<Model.Achievements>(PATH_TO_ACHIEVMENTS_LIST);
						}
					}

				}

				return _achievments;
			}
			set
			{
				// This copies only the Catalog into the cached object, so the getter must have run
				// first to create it.
				_achievments.Catalog = value.Catalog;
			}
		}

		public static Model.Achievements AchievemntsModel
		{
			get
			{
				// Loads a fresh copy from the resource file on each read, without saved unlocks
				// and without caching.
				return Utils.FileToObject<Model.Achievements>(PATH_TO_ACHIEVMENTS_LIST);
			}
		}

		public static Model.Trophies Trophies
		{
			get
			{
				if (_trophies == null)
				{
					// Unlike Achievements, a saved copy replaces the file's data entirely, with no
					// merge.
					if (!PreferencesManager.Instance.HasKey("trophieskey"))
						_trophies = Utils.FileToObject<Model.Trophies>(PATH_TO_TROPHIES_LIST);
					else
					{
						try
						{
							_trophies = Utils.ToObject<Model.Trophies>(PreferencesManager.Instance.GetString("trophieskey", string.Empty));
						}
						catch (Exception e)
						{
							PreferencesManager.Instance.DeleteKey("trophieskey");
							_trophies = Utils.FileToObject<Model.Trophies>(PATH_TO_TROPHIES_LIST);
						}
					}

				}

				return _trophies;
			}
		}

		public static Model.Statistics LocalStatistics
		{
			get
			{
				if (_localStatistics == null)
				{
					// With no saved key this starts from an empty Statistics.
					if (!PreferencesManager.Instance.HasKey("localstatisticskey"))
						_localStatistics = new Model.Statistics();
					else
						_localStatistics = Utils.ToObject<Model.Statistics>(PreferencesManager.Instance.GetString("localstatisticskey", string.Empty));
				}

				return _localStatistics;
			}
		}

		public static GameMode DefaultActiveTournament
		{
			get
			{
				return _defaultActiveTournament;
			}
			set
			{
				_defaultActiveTournament = value;
			}
		}

		public static Career.Career Career
		{
			get
			{
				if (_career == null)
				{
					// The cached career is always flagged as the main career. Player is filled
					// only from a saved value, with boosts named "Health" removed. Any exception
					// in the try block, including one from that filter, deletes the saved player
					// and leaves Player as the constructor set it.
					_career = new Career.Career();
					_career.IsMainCareer = true;

					if (PreferencesManager.Instance.HasKey("careerplayerkey"))
					{
						try
						{
							_career.Player = Utils.ToObject<Career.CareerPlayer>(PreferencesManager.Instance.GetString("careerplayerkey", string.Empty));
							if (_career.Player.Inventory.Boost.Catalog != null)
							{
								_career.Player.Inventory.Boost.Catalog = _career.Player.Inventory.Boost.Catalog.Where(p => (!p.Name.Equals("Health"))).ToList();
							}
						}
						catch (Exception e)
						{
							PreferencesManager.Instance.DeleteKey("careerplayerkey");
						}
					}
				}

				return _career;
			}
			set
			{
				// The first assignment adopts the given object. Later ones copy League, Player,
				// ServerStatus and IsUptodate into the existing instance, so code holding the old
				// reference sees the update. The Health filter runs only on that copy path, and
				// both paths end with CareerDataChanged.
				if (_career == null)
				{
					_career = value;
					_career.IsMainCareer = true;
				}
				else
				{
					_career.League = value.League;
					_career.Player = value.Player;
					_career.ServerStatus = value.ServerStatus;
					_career.IsUptodate = value.IsUptodate;
					if (_career.Player.Inventory.Boost.Catalog != null)
					{
						_career.Player.Inventory.Boost.Catalog = _career.Player.Inventory.Boost.Catalog.Where(p => (!p.Name.Equals("Health"))).ToList();
					}
				}

				_career.CareerDataChanged();
			}
		}

		public static CareerService CareerService
		{
			get
			{
				if (_careerService == null)
				{
					_careerService = new CareerService();
				}

				return _careerService;
			}
			set
			{
				_careerService = value;
			}
		}

		/// <summary>
		/// Set through SetWorkingStatus; DialogController raises it while a dialog is open and
		/// clears it on dismiss.
		/// </summary>
		public static bool Working
		{
			get;
			internal set;
		}

		public static List<GameMode> LastTournaments
		{
			get
			{
				if (_lastTournaments == null)
				{
					// A saved list that fails to parse is deleted and replaced by an empty list.
					// The setter writes nothing to preferences.
					if (PreferencesManager.Instance.HasKey("tournamentlastactive"))
					{
						try
						{
							_lastTournaments = Utils.ToObject<List<GameMode>>(PreferencesManager.Instance.GetString("tournamentlastactive", string.Empty));
						}
						catch (Exception e)
						{
							PreferencesManager.Instance.DeleteKey("tournamentlastactive");
							_lastTournaments = new List<GameMode>();
						}
					}
					else
						_lastTournaments = new List<GameMode>();
				}

				return _lastTournaments;
			}
			set
			{
				_lastTournaments = value;
			}
		}

		public static GameMode CurrentStandAloneGameMode
		{
			get
			{
				return _currentStandAloneGameMode;
			}
			set
			{
				_currentStandAloneGameMode = value;
			}
		}

		public static bool FriendlyMatchHintShown { get; set; }
		#endregion

		/// <summary>
		/// Public entry point for the internal setter of Working.
		/// </summary>
		public static void SetWorkingStatus(bool working)
		{
			Working = working;
		}

		public static bool KeyboardIsPresent { get; set; }

		public static bool CareerDialogIsActive { get; set; }
	}


}
