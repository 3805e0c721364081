/*
 * Runs one match in a Unity scene, using the match setup held by Transistor.Instance.MatchData. It
 * builds both players, the stadium and the HUD over several frames, then starts the countdown and
 * releases the players after a four-second intro. Ball hits, goals, outs and bar hits arrive as
 * callbacks from player and field components. Each goal or out pauses play, shows a scoreboard
 * message, repositions the bodies and resumes. A once-per-second tick drains stamina and scales
 * both players' stats by it, and player one's boosts override that scaling for a while. Time-up, a
 * golden goal or giving up finalizes possession, hands the summaries on and loads the final scene.
 */
using Allemex.Minifootball;
using Allemex.Minifootball.Menu;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Allemex.Minifootball.Model;
using Allemex.Minifootball.Model.Boost;
using Boost = Allemex.Minifootball.Model.Boost;
using System.Linq.Expressions;
using Newtonsoft.Json;
using UnityEngine.UI;

namespace Allemex.Minifootball.Game
{
	/// <summary>
	/// Overrides MainScene's RoutineActivate, ActionFromLastPanel and Update. isPaused is shared by
	/// the intro, the pause menu, the boost shop and goal/out handling, so every path that sets it
	/// needs a matching path that clears it.
	/// </summary>
	public class GameController : MainScene
	{
		public ParameterEnum playerOne;
		/// <summary>
		/// Passed to Parameters.GetParameter in InitializePlayers to configure the control settings
		/// of player two's controller.
		/// </summary>
		public ParameterEnum playerTwo = ParameterEnum.Player2;
		public GameObject Player1;
		public GameObject Player2;
		public GameObject Ball;

		public TimerUp timerUp;
		public TimerDown timerDown;

		/// <summary>
		/// HomeScore belongs to player one. Goal events report the side whose goal was hit, so the
		/// score is credited to the opposite side.
		/// </summary>
		public ScoreController scoreController = new ScoreController(0, 0);

		public UnityEngine.UI.Text labelScore;
		public UnityEngine.UI.Text labelHome;
		public UnityEngine.UI.Text labelAway;

		public GameObject LoadPanel;
		public StaminaBarController StaminaBarLeft;
		public StaminaBarController StaminaBarRight;

		public GameObject Controlls;

		public GameObject panelPause;

		public GameObject field;
		public GameObject banners;
		public GameObject sky;
		public GameObject tablo;

		public GameObject StadiumNew;
		public GameObject[] Phorograps;
		public Button pauseButton;

		/// <summary>
		/// These three bodies are cached by GetRigidBodies in the first activation step; everything
		/// that runs later assumes they are set.
		/// </summary>
		protected Rigidbody2D player1Body;
		protected Rigidbody2D player2Body;
		protected Rigidbody2D ballBody;

		/// <summary>
		/// player1Action is always the TouchController. player2Action is whatever controller type
		/// the game mode selects, added at runtime.
		/// </summary>
		protected ActionController player1Action;
		protected ActionController player2Action;

		private Sumarry PlayerOneSummary;
		private Sumarry PlayerTwoSummary;

		/// <summary>
		/// True when player one made the most recent ball hit; ChangeStatistics uses it to count
		/// own goals.
		/// </summary>
		private bool firstPlayerHitLast = false;

		public GameObject boostButtons;
		private Sprite[] balls;

		/// <summary>
		/// isPaused blocks goal and out events and app-pause handling. isStarted stays false until
		/// the intro ends, and blocks the pause menu and the shop until then. isInBoosts tells
		/// ResumeGame which panel to slide away.
		/// </summary>
		private bool isPaused = false;
		private bool isStarted = false;
		private bool isInBoosts = false;

		/// <summary>
		/// Set by InitializeTimer to either timerDown or timerUp. Activation uses the default
		/// countdown mode.
		/// </summary>
		private ITimer timer;

		protected MatchData matchData;
		/// <summary>
		/// Player two is mirrored by negating x, so it starts at (8, 10, 0). On a home out, player
		/// one stands at (-95, 10, 0) with the ball at (-85, 10, 0). On an away out, player two
		/// stands at (95, 10, 0) with the ball at (85, 10, 0).
		/// </summary>
		public Vector3 playerStartPosition = new Vector3(-8, 10, 0);
		public Vector3 ballStartPosition = new Vector3(0, 10, 0);
		public Vector3 playerOutPosition = new Vector3(-95, 10, 0);
		public Vector3 ballOutOffset = new Vector3(10, 0, 0);

		/// <summary>
		/// whoTouchLast is -1 before any touch, 0 after player one and 1 after player two.
		/// lastTouchTime is a fraction from timer.PassedTimePercent, and 0 means no touch has been
		/// recorded yet.
		/// </summary>
		private int whoTouchLast = -1;
		private float lastTouchTime = 0;

		protected bool BallHitHappened = false;
		/// <summary>
		/// While a flag is set, the stamina tick leaves that stat alone. The *Before values are
		/// written back when the boost coroutine ends. The stamina boost reuses the same saved
		/// speed, shoot and jump fields as the single-stat boosts.
		/// </summary>
		private bool speedIsUsed = false;
		private bool shootIsUsed = false;
		private bool jumpIsUsed = false;
		private bool staminaIsUsed = false;
		private float staminaBeforeBoost = 0;
		private float speedBeforBoost = 0;
		private float shootBeforeBoost = 0;
		private float jumpBeforeBoost = 0;
		private Stats player1Stats;
		private Stats player2Stats;
		private bool isPlayOff = false;
		private bool goldenGoal = false;
		/// <summary>
		/// Per-frame chance, for each photographer object, of being switched on. At 60 fps this
		/// gives about 0.3 activations per second per object.
		/// </summary>
		private float takePhotoPercent = 0.005f;

		public GameObject boostShop;

		private void Awake ()
		{
			// The match setup must already be in Transistor before this scene loads, because
			// everything below reads from it.
			matchData = Transistor.Instance.MatchData;

			// In these cup modes, any stage other than "Group Stage" counts as a play-off. A tie
			// at time-up then becomes a golden goal instead of ending the match.
			if (matchData.GameMode == GameMode.WorldCup
			    || matchData.GameMode == GameMode.Euro
			    || matchData.GameMode == GameMode.CopaAmerica
			    || matchData.GameMode == GameMode.Euro
			    || matchData.GameMode == GameMode.ChampionsLeague
			    || matchData.GameMode == GameMode.Tournament) {
				if (matchData.CurrentStageName != "Group Stage") {
					isPlayOff = true;
				}
			}

			// Stores 2 under HintData.hintPrefix plus the hint's enum index. Challenge mode writes
			// both the Challenge and the Career keys.
			int tutorialIndex = 0;
			if (matchData.GameMode == GameMode.League || matchData.GameMode == GameMode.Friendly)
			{
				tutorialIndex = (int)Hint.Career;
				PreferencesManager.Instance.SetInt(HintData.hintPrefix + tutorialIndex, 2);
			}
			else if (matchData.GameMode == GameMode.Challange)
			{
				tutorialIndex = (int)Hint.Challenge;
				PreferencesManager.Instance.SetInt(HintData.hintPrefix + tutorialIndex, 2);
				tutorialIndex = (int)Hint.Career;
				PreferencesManager.Instance.SetInt(HintData.hintPrefix + tutorialIndex, 2);
			}
			else if (matchData.GameMode == GameMode.VsAi || matchData.GameMode == GameMode.VsPlayer)
			{
				tutorialIndex = (int)Hint.QuickPlay;
				PreferencesManager.Instance.SetInt(HintData.hintPrefix + tutorialIndex, 2);
			}
			else if (matchData.GameMode == GameMode.MatchOfTheWeek)
			{
				tutorialIndex = (int)Hint.WeeklyMatch;
				PreferencesManager.Instance.SetInt(HintData.hintPrefix + tutorialIndex, 2);
			}
			else if (matchData.GameMode == GameMode.Tournament)
			{
				tutorialIndex = (int)Hint.Tournament;
				PreferencesManager.Instance.SetInt(HintData.hintPrefix + tutorialIndex, 2);
			}

			SoundController.StopMusic();

			Analytics.LogScene(Scene.Game);
			Analytics.LogGameMode(matchData.GameMode);
		}

		/// <summary>
		/// Setup is spread over frames with yield return null, and the order matters. Bodies come
		/// first because InitializeVariables needs ballBody. Stats come before InitializePlayers.
		/// Players come before the stamina bars and ResetMatch, which calls player2Action. The
		/// timer must exist before StartTimer.
		/// </summary>
		protected override IEnumerator RoutineActivate()
		{
			LoadingController.ShowLoading("Loading");

			yield return null;
			listenToPrivateBack = true;
			GetRigidBodies();

			yield return null;
			Utils.BuildPlayerViewFromModel(Player1.transform, matchData.Player1.Inventory);
			Utils.BuildPlayerViewFromModel(Player2.transform, matchData.Player2.Inventory);

			yield return null;
			player1Stats = Utils.GetStatsWithItems(matchData.Player1.Stats, matchData.Player1.Inventory);
			player2Stats = Utils.GetStatsWithItems(matchData.Player2.Stats, matchData.Player2.Inventory);

			// The stamina bars receive the controllers, so they must be bound after
			// InitializePlayers has created player two's controller.
			InitializePlayers();
			StaminaBarLeft.SetStamina(player1Action);
			StaminaBarRight.SetStamina(player2Action);

			yield return null;
			RegisterForEvents();

			yield return null;
			InitializeTimer(matchData.Time);

			yield return null;
			DrawStadium(matchData.StadiumIndexes);

			yield return null;
			DrawBanners();

			yield return null;
			DrawBallAndRadar();

			yield return null;
			DrawScore();
			DrawNames();

			yield return null;
			boostButtons.GetComponent<InGameBoostController>().RegisterForUsedBoost(NotifyBoostUse, NotifyBoostShop);
			boostShop.GetComponent<InGameBoostShop>().SetAction(BoostShopCancel, BoostShopBuy);

			LoadPanel.SetActive(false);
			// ResetMatch places everyone at kickoff. The players are then hidden until the intro
			// ends.
			ResetMatch();
			Player1.SetActive(false);
			Player2.SetActive(false);

			yield return null;
			PlayerOneSummary = new Sumarry();
			PlayerTwoSummary = new Sumarry();

			// The timer starts and the stamina tick is scheduled, but StopTimeScale freezes scaled
			// time. InvokeRepeating runs on scaled time, so the tick waits until ResumeTimeScale.
			StartTimer();
			InvokeRepeating("UpdatePlayersStamina", 1, 1);
			StopTimeScale();

			tablo.SetActive(true);
			tablo.transform.GetChild(0).gameObject.SetActive(true);
			// Real time is used because timeScale is 0 here; a scaled wait would never finish. The
			// loop holds the intro scoreboard for 4 seconds.
			var start = Time.unscaledTime;

			yield return null;
			LoadingController.HideLoading();

			while ((Time.unscaledTime - start) < 4.0f)
			{
				yield return null;
			}

			// Local two-player matches get no boost buttons; boosts only ever change player one's
			// controller.
			if (matchData.GameMode == GameMode.VsPlayer)
			{
				boostButtons.SetActive(false);
			}
			else
			{
				boostButtons.SetActive(true);
				
			}

			Player1.SetActive(true);
			Player2.SetActive(true);
			ResumeTimeScale();
			// The only place isStarted becomes true. From here on, the pause menu, the shop and
			// app-pause handling respond.
			isStarted = true;

			yield return null;
			SoundController.PlayWhistle(2);
		}

		private void BoostShopCancel()
		{
			ResumeGame();
		}

		/// <summary>
		/// Refreshes the boost counts on the buttons after a purchase, then slides the shop away
		/// like a cancel.
		/// </summary>
		private void BoostShopBuy()
		{
			boostButtons.GetComponent<InGameBoostController>().UpdateCount();
			ResumeGame();
		}

		/// <summary>
		/// Called by the boost buttons with an item name; opens the shop on that item. Ignored
		/// during the intro.
		/// </summary>
		private void NotifyBoostShop(string item)
		{
			if (isStarted)
			{
				boostShop.GetComponent<InGameBoostShop>().SetItem(item);
				boostShop.SetActive(true);
				StopGameAndShowBoostDialog();
			}
		}

		/// <summary>
		/// Matches item.Name against the Boosts enum names. Speed, shoot and jump recompute that
		/// one stat for player one from its base stat plus the item bonus, measured against player
		/// two's stat. They set the stat's flag so the stamina tick leaves it alone, and start the
		/// timed restore. The stamina boost recomputes all three stats from base values, refills
		/// stamina to 100 and stops player one's drain. A name that matches none still logs the
		/// analytics event.
		/// </summary>
		private void NotifyBoostUse(Item item)
		{

			if (item.Name.Equals(Boost.Boosts.Speed.ToString()))
			{
				speedIsUsed = true;
				// Saved before the recompute so the restore writes back the pre-boost value.
				speedBeforBoost = player1Action.maxSpeed;
				player1Action.calculateAndSetSpeed(player1Stats.Speed + item.Speed, player2Stats.Speed);

				player1Action.SetBoosts(Boost.Boosts.Speed);

				StartCoroutine(BoostWorkingXSeconds(StatsParts.Speed));
			}
			else if (item.Name.Equals(Boost.Boosts.Shoot.ToString()))
			{
				shootIsUsed = true;
				shootBeforeBoost = player1Action.shoot;
				player1Action.calculateAndSetShoot(player1Stats.Shoot + item.Shoot, player2Stats.Shoot);

				player1Action.SetBoosts(Boost.Boosts.Shoot);

				StartCoroutine(BoostWorkingXSeconds(StatsParts.Shoot));
			}
			else if (item.Name.Equals(Boost.Boosts.Jump.ToString()))
			{
				jumpIsUsed = true;
				jumpBeforeBoost = player1Action.jump;
				player1Action.calculateAndSetJump(player1Stats.Jump + item.Jump, player2Stats.Jump);

				player1Action.SetBoosts(Boost.Boosts.Jump);

				StartCoroutine(BoostWorkingXSeconds(StatsParts.Jump));
			}
			else if (item.Name.Equals(Boost.Boosts.Stamina.ToString()))
			{
				staminaIsUsed = true;
				speedBeforBoost = player1Action.maxSpeed;
				shootBeforeBoost = player1Action.shoot;
				jumpBeforeBoost = player1Action.jump;
				staminaBeforeBoost = player1Action.currentStamina;

				player1Action.calculateAndSetSpeed(player1Stats.Speed, player2Stats.Speed);
				player1Action.calculateAndSetShoot(player1Stats.Shoot, player2Stats.Shoot);
				player1Action.calculateAndSetJump(player1Stats.Jump, player2Stats.Jump);
				player1Action.currentStamina = 100;

				StaminaBarLeft.Play();

				StartCoroutine(BoostWorkingXSeconds(StatsParts.Stamina));
			}

			Analytics.LogEvent("Boosts", "Use Boost", item.Name);
		}

		/// <summary>
		/// WaitForSeconds uses scaled time, so pauses that set timeScale to 0 extend the boost. For
		/// a single stat, the value is recomputed from base stats and then the saved value is
		/// written back; the next stamina tick rescales it once the flag is cleared.
		/// </summary>
		private IEnumerator BoostWorkingXSeconds(StatsParts statName)
		{
			yield return new WaitForSeconds(AppData.GameData.GameParams.BoostDuration);
			if (statName == StatsParts.Speed)
			{
				speedIsUsed = false;
				player1Action.calculateAndSetSpeed(player1Stats.Speed, player2Stats.Speed);
				player1Action.maxSpeed = speedBeforBoost;

				player1Action.UnSetBoosts(Boost.Boosts.Speed);
			}
			if (statName == StatsParts.Shoot)
			{
				shootIsUsed = false;
				player1Action.calculateAndSetShoot(player1Stats.Shoot, player2Stats.Shoot);
				player1Action.shoot = shootBeforeBoost;

				player1Action.UnSetBoosts(Boost.Boosts.Shoot);
			}
			if (statName == StatsParts.Jump)
			{
				jumpIsUsed = false;
				player1Action.calculateAndSetJump(player1Stats.Jump, player2Stats.Jump);
				player1Action.jump = jumpBeforeBoost;

				player1Action.UnSetBoosts(Boost.Boosts.Jump);
			}
			if (statName == StatsParts.Stamina)
			{
				// Player one's stamina goes back to its pre-boost level. It was not drained while
				// the boost ran, because UpdatePlayersStamina skips player one while staminaIsUsed
				// is set.
				staminaIsUsed = false;
				player1Action.maxSpeed = speedBeforBoost;
				player1Action.shoot = shootBeforeBoost;
				player1Action.jump = jumpBeforeBoost;
				player1Action.currentStamina = staminaBeforeBoost;

				StaminaBarLeft.Stop();
			}
		}

		/// <summary>
		/// Invoked every second. It drains stamina first, then rescales both players' stats by the
		/// new stamina.
		/// </summary>
		private void UpdatePlayersStamina()
		{
			if (!staminaIsUsed)
			{
				UpdateStamina(player1Action, player1Body);
			}
			UpdateStamina(player2Action, player2Body);
			UpdateMyStatsDependsOnStamina(player1Action);
			UpdateOppStatsDependsOnStamina(player2Action);
		}

		/// <summary>
		/// Drain per tick is staminaDecrease / match seconds while moving horizontally, and half
		/// that when standing. For example, with staminaDecrease 100 and a 120 s match, a player
		/// loses about 0.83 per second running and 0.42 standing.
		/// </summary>
		private void UpdateStamina(ActionController playerAction, Rigidbody2D playerBody)
		{
			if (playerBody.velocity.x != 0)
			{
				playerAction.currentStamina -= playerAction.staminaDecrease / matchData.Time;
			}
			else
			{
				playerAction.currentStamina -= playerAction.staminaDecrease / (matchData.Time * 2);
			}
		}

		/// <summary>
		/// coef runs linearly from MinStatsPercent at stamina 0 up to 1 at stamina 100. For
		/// example, MinStatsPercent 0.6 at stamina 50 gives 0.6 + 0.4 × 0.5 = 0.8. Stats with an
		/// active boost are skipped, and shootY follows the shoot flag.
		/// </summary>
		private void UpdateMyStatsDependsOnStamina(ActionController playerAction)
		{
			var diff = (1 - AppData.GameData.GameParams.MinStatsPercent);
			var coef = AppData.GameData.GameParams.MinStatsPercent + diff * (playerAction.currentStamina / 100f);

			if (!speedIsUsed) { playerAction.maxSpeed = playerAction.startSpeed * coef; }
			if (!jumpIsUsed) { playerAction.jump = playerAction.startJump * coef; }
			if (!shootIsUsed) { playerAction.shoot = playerAction.startShoot * coef; }
			if (!shootIsUsed) { playerAction.shootY = playerAction.startShootY * coef; }
		}

		/// <summary>
		/// Same scaling as above with no boost checks, since boosts never apply to player two.
		/// </summary>
		private void UpdateOppStatsDependsOnStamina(ActionController playerAction)
		{
			var diff = (1 - AppData.GameData.GameParams.MinStatsPercent);
			var coef = AppData.GameData.GameParams.MinStatsPercent + diff * (playerAction.currentStamina / 100f);
			playerAction.maxSpeed = playerAction.startSpeed * coef;
			playerAction.jump = playerAction.startJump * coef;
			playerAction.shoot = playerAction.startShoot * coef;
			playerAction.shootY = playerAction.startShootY * coef;
		}

		/// <summary>
		/// Mutates the given Stats in place and truncates each value to int. For example, Jump 55 ×
		/// 1.1 = 60.5 becomes 60. InitializePlayers uses it to scale player two's stats by its
		/// controller's multiplier.
		/// </summary>
		public void CalculateStats(Stats playerStats, double multiplier)
		{
			playerStats.Jump = (int)(playerStats.Jump * multiplier);
			playerStats.Shoot = (int)(playerStats.Shoot * multiplier);
			playerStats.Speed = (int)(playerStats.Speed * multiplier);
			playerStats.Stamina = (int)(playerStats.Stamina * multiplier);
		}

		private void DrawBallAndRadar()
		{
			// Only sprites whose names contain "Matchball_" are kept, sorted by name as strings,
			// so BallIndex selects by position in that order.
			balls = Resources.LoadAll<Sprite>("Textures/Balls/");
			balls = balls.Where(b => b.name.Contains("Matchball_")).OrderBy(n => n.name).ToArray();
			Ball.GetComponent<SpriteRenderer>().sprite = balls[AppData.GameData.Settings.BallIndex];

			// The radar is optional; when no object named Radar exists, this call is skipped.
			GameObject.Find("Radar")?.GetComponent<RadarController>().SetContent(matchData.Player1.Inventory, matchData.Player2.Inventory, balls[AppData.GameData.Settings.BallIndex]);
		}

		/// <summary>
		/// Toggles the pause menu for the back button, the pause button and app suspension. It does
		/// nothing before kickoff.
		/// </summary>
		override protected IEnumerator ActionFromLastPanel()
		{
			if (isStarted)
			{
				if (isPaused)
				{
					ResumeGame();
				}
				else
				{
					StopGameAndShowPouseDialog();
				}
			}
			yield break;
		}

		private void DrawBanners()
		{

			// The 22 banner children alternate: even indexes get add1 and odd indexes get add2.
			// Each is scaled relative to its current scale, so this relies on running once per
			// scene.
			for (int i = 0; i < 22; i++)
			{
				if (i % 2 == 0)
				{
					banners.transform.GetChild(i).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Textures/Stadiums/add1");
				}
				else
				{
					banners.transform.GetChild(i).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Textures/Stadiums/add2");
				}

				float coefX = 1.0390625f;
				float coefY = 0.8f;
				banners.transform.GetChild(i).localScale = new Vector3(banners.transform.GetChild(i).localScale.x * coefX, banners.transform.GetChild(i).localScale.y * coefY);
			}
		}

		/// <summary>
		/// Every frame, each photographer object may be switched on. Nothing here switches them off
		/// again.
		/// </summary>
		private void Photographing()
		{
			for (int i = 0; i < Phorograps.Length; i++)
			{
				if (UnityEngine.Random.value < takePhotoPercent)
					Phorograps[i].SetActive(true);
			}
		}

		/// <summary>
		/// stadiumIndexes[0] picks the field sprite and stadiumIndexes[1] picks the sky. The pair
		/// is encoded as 4·a + b, so [2, 3] gives 11, and added once to the JSON list stored under
		/// "playedstadiumindex". The codes stay distinct only while the second index is below 4.
		/// </summary>
		private void DrawStadium(int[] stadiumIndexes)
		{
			List<int> indexes = new List<int>();
			if (PreferencesManager.Instance.HasKey("playedstadiumindex"))
			{
				indexes = Utils.ToObject<List<int>>(PreferencesManager.Instance.GetString("playedstadiumindex", string.Empty));
			}
			int stadiumIndex = 4 * stadiumIndexes[0] + stadiumIndexes[1];
			if (!indexes.Contains(stadiumIndex))
			{
				indexes.Add(stadiumIndex);
				PreferencesManager.Instance.SetString("playedstadiumindex", Utils.ToJson(indexes));
			}

			StadiumNew.SetActive(true);
			// The field is made of 61 child tiles, and every tile gets the same sprite.
			for (int i = 0; i < 61; i++)
			{
				field.transform.GetChild(i).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Textures/Stadiums/Field_" + stadiumIndexes[0]);
			}

			sky.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Textures/Stadiums/Sky_" + stadiumIndexes[1]);
		}

		/// <summary>
		/// Player one keeps its TouchController, while player two's is swapped for the controller
		/// type chosen by game mode. player2Stats is scaled by that controller's multiplier before
		/// either side computes its values, because each side computes against the other's stats.
		/// Ball-hit callbacks are tagged true for player one.
		/// </summary>
		protected virtual void InitializePlayers()
		{
			player1Action = Player1.GetComponent<TouchController>();
			player1Action.enabled = true;

			Controlls.SetActive(true);

			Type controllerType = getPlayerControllerByGameMode(matchData.GameMode);

			AddCorrectController(controllerType, Player2);
			player2Action = Player2.GetComponent(controllerType) as ActionController;
			player2Action.InitializeControlls(Parameters.GetParameter(playerTwo));
			player2Action.enabled = true;

			player2Action.InitializeVariables(Ball.transform, Player1.transform, ballBody);
			CalculateStats(player2Stats, player2Action.GetStatsMultiplier());
			player1Action.CalculateAndSetStats(player1Stats, player2Stats);
			player1Action.RegisterForBallHit((power, position, fromGround, powerY) => { GameController_OnBallHit(power, position, fromGround, powerY, true); });
			player2Action.CalculateAndSetStats(player2Stats, player1Stats);
			player2Action.RegisterForBallHit((power, position, fromGround, powerY) => { GameController_OnBallHit(power, position, fromGround, powerY, false); });
		}

		/// <summary>
		/// Qualification takes its difficulty from its own controller. Cup modes, quick play vs AI
		/// and the weekly match fall to the default branch and use the settings difficulty.
		/// </summary>
		private Type getPlayerControllerByGameMode(GameMode gameMode)
		{
			switch (gameMode)
			{
				case GameMode.VsPlayer:
					return typeof(PlayerController);
				case GameMode.League:
				case GameMode.Friendly:
				case GameMode.Challange:
					return typeof(AiControllerCareer);
				case GameMode.Qualification:
					return getPlayerControllerByDifficultyMode(AppData.QualificationDifficultyController.DifficultyLvl);

				default:
					return getPlayerControllerByDifficultyMode(AppData.GameData.Settings.CurrentDifficultyMode);
			}
		}

		/// <summary>
		/// Any unlisted difficulty falls back to the Legendary AI.
		/// </summary>
		private Type getPlayerControllerByDifficultyMode(Difficulty diffMode)
		{
			switch (diffMode)
			{
				case Difficulty.Dumb:
					return typeof(AiControllerDumb);
				case Difficulty.Amateur:
					return typeof(AiControllerAmateur);
				case Difficulty.SemiPro:
					return typeof(AiControllerSemiProfessional);
				case Difficulty.Pro:
					return typeof(AiControllerProfessional);
				case Difficulty.World:
					return typeof(AiControllerWorldClass);
				case Difficulty.Legendary:
					return typeof(AiControllerLegendary);
				default:
					return typeof(AiControllerLegendary);
			}
		}

		/// <summary>
		/// Adds the new controller and copies the tuning fields from the existing TouchController
		/// onto it, then destroys the TouchController. Unity defers Destroy to the end of the
		/// frame.
		/// </summary>
		private void AddCorrectController(Type controllerType, GameObject player)
		{
			ActionController playerAction = player.GetComponent<TouchController>();
			player.AddComponent(controllerType);
			ActionController playerController = player.GetComponent(controllerType) as ActionController;

			playerController.isFacingRight = playerAction.isFacingRight;
			playerController.jump = playerAction.jump;
			playerController.maxSpeed = playerAction.maxSpeed;
			playerController.shoot = playerAction.shoot;
			playerController.accelaration = playerAction.accelaration;
			playerController.currentStamina = playerAction.currentStamina;
			playerController.staminaDecrease = playerAction.staminaDecrease;
			playerController.onGround = playerAction.onGround;
			playerController.playerDragAmmount = playerAction.playerDragAmmount;
			playerController.dragCoefficientBallFromTop = playerAction.dragCoefficientBallFromTop;
			playerController.dragCoefficientBallNormal = playerAction.dragCoefficientBallNormal;
			playerController.dragCoefficientPlayerFromTop = playerAction.dragCoefficientPlayerFromTop;
			playerController.dragCoefficientPlayerNormal = playerAction.dragCoefficientPlayerNormal;

			playerController.boostEffectOnJump = playerAction.boostEffectOnJump;
			playerController.boostEffectOnShoot = playerAction.boostEffectOnShoot;
			playerController.boostEffectOnSpeed = playerAction.boostEffectOnSpeed;

			Destroy(playerAction);
		}

		/// <summary>
		/// GoalController and OutController are expected on this same GameObject, and
		/// BallController on the ball.
		/// </summary>
		private void RegisterForEvents()
		{
			GetComponent<GoalController>().RegisterForGoalEvent(GameController_OnGoal);
			GetComponent<OutController>().RegisterForOutEvent(GameController_OnOut);
			ballBody.GetComponent<BallController>().RegisterForBarHit(GameController_OnBarHit);
		}

		private void GetRigidBodies()
		{
			player1Body = Player1.GetComponent<Rigidbody2D>();
			player2Body = Player2.GetComponent<Rigidbody2D>();
			ballBody = Ball.GetComponent<Rigidbody2D>();
		}

		private void InitializeTimer(int seconds, TimerMode timerMode = TimerMode.Countdown)
		{
			if (timerMode == TimerMode.Countdown)
			{
				timerDown.Initilize(seconds);
				timerDown.RegisterForTimeEndEvent(OnTimesUp);
				timer = timerDown;
			}
			else
			{
				timerUp.Initilize(seconds);
				timerUp.RegisterForTimeEndEvent(OnTimesUp);
				timer = timerUp;
			}

			timer.DisplayTime();
		}

		/// <summary>
		/// Bodies are made kinematic while being teleported so physics does not act on them
		/// mid-move. ResetPhysics then releases them.
		/// </summary>
		private void ResetMatch()
		{
			player1Body.isKinematic = true;
			player2Body.isKinematic = true;
			ballBody.isKinematic = true;
			Player1.transform.position = playerStartPosition;
			Player2.transform.position = new Vector3(playerStartPosition.x * -1, playerStartPosition.y, playerStartPosition.z);
			player2Action.RandomizeStart();
			Ball.transform.position = ballStartPosition;
			ResetPhysics();
		}

		/// <summary>
		/// home is true when the out was charged to player one. That player and the ball are placed
		/// at player one's out spot, ballOutOffset toward the centre. The other player goes back to
		/// kickoff.
		/// </summary>
		private void ResetOut(bool home)
		{
			player1Body.isKinematic = true;
			player2Body.isKinematic = true;
			ballBody.isKinematic = true;
			if (home)
			{
				Player1.transform.position = playerOutPosition;
				Player2.transform.position = new Vector3(playerStartPosition.x * -1, playerStartPosition.y, playerStartPosition.z);
				Ball.transform.position = playerOutPosition + ballOutOffset;
			}
			else
			{
				Player1.transform.position = playerStartPosition;
				Player2.transform.position = new Vector3(playerOutPosition.x * -1, playerOutPosition.y, playerOutPosition.z);
				Ball.transform.position = new Vector3(playerOutPosition.x * -1, playerOutPosition.y, playerOutPosition.z) - ballOutOffset;
			}
			ResetPhysics();
		}

		/// <summary>
		/// Called last by both reset methods. It restores facing through the scale sign, zeroes all
		/// motion and spin, and only then clears kinematic.
		/// </summary>
		private void ResetPhysics()
		{
			Player1.transform.localScale = new Vector3(1, 1, 1);
			Player2.transform.localScale = new Vector3(-1, 1, 1);
			player1Action.isFacingRight = true;
			player2Action.isFacingRight = false;

			player1Body.velocity = Vector3.zero;
			player2Body.velocity = Vector3.zero;
			ballBody.velocity = Vector3.zero;
			ballBody.angularVelocity = 0;
			ballBody.angularDrag = 0;
			player1Body.isKinematic = false;
			player2Body.isKinematic = false;
			ballBody.isKinematic = false;
		}

		/// <summary>
		/// Called by the timer's end event. A tied play-off sets goldenGoal and shows extra time,
		/// and the next goal then ends the match in GameController_OnGoal.
		/// </summary>
		private void OnTimesUp()
		{
			if (isPlayOff)
			{
				if (scoreController.HomeScore == scoreController.AwayScore)
				{
					goldenGoal = true;
					timer.DisplayExtra();
				}
				else
				{
					OnTimesUpOnly();
				}
			}
			else
			{
				OnTimesUpOnly();
			}
		}

		/// <summary>
		/// Closes the open possession interval by simulating a touch from the other side. When
		/// whoTouchLast is 0, CalculatePossesion(false) credits player one up to now. With no touch
		/// at all, it only records a time. The totals are then turned into shares: 0.3 and 0.5
		/// become 0.375 and 0.625, and a zero sum gives 0 to both.
		/// </summary>
		private void CalculateFinalBallPossesions()
		{
			if (whoTouchLast == 0)
			{
				CalculatePossesion(false);
			}
			else
			{
				CalculatePossesion(true);
			}

			float sumPossesionCount = PlayerOneSummary.PossesionCount + PlayerTwoSummary.PossesionCount;
			PlayerOneSummary.PossesionCount = sumPossesionCount != 0 ? (PlayerOneSummary.PossesionCount / sumPossesionCount) : 0;
			PlayerTwoSummary.PossesionCount = sumPossesionCount != 0 ? (PlayerTwoSummary.PossesionCount / sumPossesionCount) : 0;
		}

		private void EndMatch()
		{
			Transistor.Instance.InitializeFinalData(new FinalData() { matchData = matchData, player1Summary = PlayerOneSummary, player2Summary = PlayerTwoSummary, score = scoreController});
			// Time.timeScale is global and survives scene loads, so it is reset before the final
			// scene starts.
			Time.timeScale = 1;
			StartCoroutine(OnEndMatch());
		}
		/// <summary>
		/// Анимация перед выводом матча на экран
		/// </summary>
		private IEnumerator OnEndMatch()
		{
			tablo.SetActive(true);
			// Shows the end-of-match scoreboard child for 2 seconds of real time before loading
			// the final scene.
			tablo.transform.GetChild(6).gameObject.SetActive(true);
			var start = Time.unscaledTime;
			SoundController.PlayGameEnd(scoreController.HomeScore > scoreController.AwayScore);
			while ((Time.unscaledTime - start) < 2.0f)
			{
				yield return null;
			}
			Application.LoadLevel(Scene.Final.ToString());
		}

		/// <summary>
		/// The direction runs from the hitter's position to the ball and is not normalized. On a
		/// ground kick with the ball below 1.27, its y part is replaced by sin 75° ≈ 0.966 to loft
		/// the ball. The impulse scales x by power and y by powerY. Spin is +100 or -100 torque:
		/// its sign depends on the kick direction and flips when the hitter is more than 0.3 above
		/// the ball.
		/// </summary>
		protected void GameController_OnBallHit(float power, Vector3 position, bool fromGround, float powerY, bool isHome)
		{
			// мяч после удара не должен "отскакивать" и летать с разной скоростью
			// останавливаем мяч, а потом удар
			ballBody.isKinematic = true;
			ballBody.velocity = Vector3.zero;
			ballBody.isKinematic = false;

			Vector3 dir = AngleMeasurment.Direction(position, Ball.transform.position);
			if (fromGround)
			{
				if (Ball.transform.position.y < 1.27f)
					dir = new Vector3(dir.x, Mathf.Sin(75 * Mathf.PI / 180), 0);
			}

			// Shots, saves and possession are recorded before the force is applied, using the
			// kick's horizontal direction.
			CalculateShootAndSaveCounts(isHome, dir.x);
			CalculatePossesion(isHome);
			ballBody.AddForce(new Vector3(dir.x * power, dir.y * powerY, 0), ForceMode2D.Impulse);

			if ((position.y - ballBody.transform.position.y) > 0.3f)
			{
				ballBody.angularVelocity = 0;
				if (dir.x < 0)
				{
					ballBody.AddTorque(100);
				}
				else
				{
					ballBody.AddTorque(-100);
				}
			}
			else
			{
				ballBody.angularVelocity = 0;
				if (dir.x < 0)
				{
					ballBody.AddTorque(-100);
				}
				else
				{
					ballBody.AddTorque(100);
				}
			}
			ChangeLastBallHit(isHome);
		}

		private void ChangeLastBallHit(bool isHome)
		{
			firstPlayerHitLast = isHome;
		}

		/// <summary>
		/// Possession is measured as the fraction of match time between touches that change sides.
		/// Player one touching at 0.10 and player two at 0.25 credits player one with 0.15.
		/// Repeated touches by the same side return early, so the interval keeps running.
		/// </summary>
		private void CalculatePossesion(bool isHome)
		{
			var currentTime = timer.PassedTimePercent();

			if (lastTouchTime == 0)
			{
				lastTouchTime = currentTime;
				if (isHome)
				{
					whoTouchLast = 0;
				}
				else
				{
					whoTouchLast = 1;
				}
			}
			else
			{
				if (isHome)
				{
					if (whoTouchLast == 0)
					{
						return;
					}
					whoTouchLast = 0;
					PlayerTwoSummary.PossesionCount += currentTime - lastTouchTime;
					lastTouchTime = currentTime;
				}
				else
				{
					if (whoTouchLast == 1)
					{
						return;
					}
					whoTouchLast = 1;
					PlayerOneSummary.PossesionCount += currentTime - lastTouchTime;
					lastTouchTime = currentTime;
				}
			}
		}

		/// <summary>
		/// Uses x thresholds. Player one kicking rightward from beyond -80 counts as a save, and
		/// from beyond 50 counts as a shot. Player two's rules are mirrored, with leftward kicks.
		/// </summary>
		private void CalculateShootAndSaveCounts(bool isHome, float dirX)
		{
			if (isHome)
			{
				if (player1Body.transform.position.x < -80 && dirX > 0)
				{
					PlayerOneSummary.SaveCount += 1;
				}
				if (player1Body.transform.position.x > 50 && dirX > 0)
				{
					PlayerOneSummary.ShootCount += 1;
				}
			}
			else
			{
				if (player2Body.transform.position.x > 80 && dirX < 0)
				{
					PlayerTwoSummary.SaveCount += 1;
				}
				if (player2Body.transform.position.x < -50 && dirX < 0)
				{
					PlayerTwoSummary.ShootCount += 1;
				}
			}
		}

		/// <summary>
		/// Ignored while paused, so repeated goal triggers during the goal pause are not counted.
		/// Stats and achievements are updated before the golden-goal check, so the winning goal is
		/// still counted.
		/// </summary>
		private void GameController_OnGoal(bool home)
		{
			if (isPaused)
			{
				return;
			}

			Pause();
			player1Action.isStarted = false;
			player2Action.isStarted = false;
			scoreController.Incriment(!home);
			DrawScore();
			ChangeStatistics(home);
			CheckForAchievement();
			SoundController.PlayOnGoal(home);

			if (goldenGoal)
			{
				OnTimesUpOnly();
			}
			else
			{
				StartCoroutine(ResumeForGoal());
			}
		}

		/// <summary>
		/// Checks player one's score after every goal, except in local two-player matches. Equality
		/// checks mean each unlock fires when the count is reached. FirstGoal also needs GoalsFor
		/// to still be 0.
		/// </summary>
		private void CheckForAchievement()
		{
			if (matchData.GameMode != GameMode.VsPlayer)
			{
				if (scoreController.HomeScore == 3)
				{
					AppData.Achievements.Unlock((int)AchievementItem.Hattric);
				}
				if (scoreController.HomeScore == 5)
				{
					AppData.Achievements.Unlock((int)AchievementItem.SuperPoker);
				}
				if (scoreController.HomeScore == 1 && AppData.LocalStatistics.GoalsFor == 0)
				{
					AppData.Achievements.Unlock((int)AchievementItem.FirstGoal);
				}
			}
		}

		/// <summary>
		/// An own goal is counted when player one's goal was hit and player one touched the ball
		/// last.
		/// </summary>
		private void ChangeStatistics(bool home)
		{
			if (home && firstPlayerHitLast)
				AppData.LocalStatistics.AutoGoals++;
		}

		/// <summary>
		/// Shows scoreboard child 4 for one real second, then resets to kickoff. ResetGoalEvent
		/// re-arms goal detection before play resumes.
		/// </summary>
		private IEnumerator ResumeForGoal()
		{
			tablo.SetActive(true);
			tablo.transform.GetChild(4).gameObject.SetActive(true);
			var start = Time.unscaledTime;
			SoundController.PlayWhistle(2);
			while ((Time.unscaledTime - start) < 1.0f)
			{
				yield return null;
			}
			ResetMatch();
			ResetGoalEvent();
			Resume();
		}

		/// <summary>
		/// Stops play without changing timeScale and schedules the restart after the out.
		/// </summary>
		private void GameController_OnOut(bool home)
		{
			if (isPaused)
			{
				return;
			}

			if (home)
				PlayerOneSummary.OutsCount++;
			else
				PlayerTwoSummary.OutsCount++;

			Pause();
			player1Action.isStarted = false;
			player2Action.isStarted = false;
			StartCoroutine(ResumeForOut(home));
		}

		/// <summary>
		/// Opens the shop without preselecting an item. Ignored during the intro.
		/// </summary>
		public void ButtonBoostsClick()
		{
			if (isStarted)
			{
				boostShop.SetActive(true);
				StopGameAndShowBoostDialog();
			}
		}

		/// <summary>
		/// Shows scoreboard child 5 for one real second, then restarts from the out positions and
		/// re-arms out detection.
		/// </summary>
		private IEnumerator ResumeForOut(bool home)
		{
			tablo.SetActive(true);
			tablo.transform.GetChild(5).gameObject.SetActive(true);
			var start = Time.unscaledTime;
			SoundController.PlayWhistle(1);
			while ((Time.unscaledTime - start) < 1.0f)
			{
				yield return null;
			}
			ResetOut(home);
			ResetOutEvent();
			Resume();
			SoundController.PlayWhistle(0);
		}

		/// <summary>
		/// Bar hits only update the counts; play continues.
		/// </summary>
		private void GameController_OnBarHit(bool home)
		{
			if (home)
				PlayerOneSummary.BarHitCount++;
			else
				PlayerTwoSummary.BarHitCount++;
		}

		private void ResetGoalEvent()
		{
			GetComponent<GoalController>().ResetGoalEvent();
		}

		private void ResetOutEvent()
		{
			GetComponent<OutController>().ResetOutEvent();
		}

		private void DrawScore()
		{
			labelScore.text = scoreController.HomeScore + ":" + scoreController.AwayScore;
		}

		private void DrawNames()
		{
			// Shows the first three characters of each name, so both names must be at least three
			// characters long or Substring throws.
			labelHome.text = matchData.Player1.Name.Substring(0, 3);
			labelAway.text = matchData.Player2.Name.Substring(0, 3);
		}

		/// <summary>
		/// Photographer activation is rolled every frame before the base scene update.
		/// </summary>
		protected override void Update()
		{
			Photographing();
			base.Update();
		}

		private void StartTimer()
		{
			timer.StartCount();
		}

		/// <summary>
		/// Used for goals, outs and the end of the match. It stops the timer and both controllers
		/// but leaves timeScale alone, unlike the dialog pauses.
		/// </summary>
		private void Pause()
		{
			isPaused = true;
			timer.Stop();
			player1Action.Pause();
			player2Action.Pause();
			player1Action.ResetStart();
			player2Action.ResetStart();
		}

		/// <summary>
		/// Sets timeScale to 0. The slide coroutine still advances because yield return null steps
		/// once per rendered frame, whatever the time scale.
		/// </summary>
		private void StopGameAndShowPouseDialog()
		{
			pauseButton.interactable = false;
			isPaused = true;
			Time.timeScale = 0;
			StartCoroutine(RoutineShowPause());
		}

		private void StopGameAndShowBoostDialog()
		{
			pauseButton.interactable = false;
			isPaused = true;
			isInBoosts = true;
			Time.timeScale = 0;
			StartCoroutine(RoutineShowShop());
		}

		public void StopTimeScale()
		{
			isPaused = true;
			Time.timeScale = 0;
		}

		public void ResumeTimeScale()
		{
			isPaused = false;
			Time.timeScale = 1;
		}

		public ScoreController getScore()
		{
			return scoreController;
		}

		/// <summary>
		/// isInBoosts decides whether the shop or the pause panel is slid away. Both coroutines
		/// restore timeScale and isPaused when they finish.
		/// </summary>
		private void ResumeGame()
		{
			if (isInBoosts)
			{
				StartCoroutine(RoutineHideShop());
			}
			else
			{
				StartCoroutine(RoutineHidePause());
			}
		}

		/// <summary>
		/// Undoes Pause: clears isPaused and resumes the timer and both controllers.
		/// </summary>
		private void Resume()
		{
			isPaused = false;
			timer.Resume();
			player1Action.Resume();
			player2Action.Resume();
			SoundController.PlayWhistle(0);
		}

		public void ButtonPause()
		{
			SoundController.PlayButtonClick(ButtonType.Back);
			StartCoroutine(ActionFromLastPanel());
		}

		/// <summary>
		/// Lerp with t = 1/(10 − i) moves by 1/10, 1/9, … 1/1 of the remaining distance. That gives
		/// ten equal steps, and the panel lands exactly on target at the tenth frame.
		/// </summary>
		private IEnumerator RoutineShowPause()
		{
			for (int i = 0; i < 10; i++)
			{
				panelPause.transform.localPosition = Vector3.Lerp(panelPause.transform.localPosition, Vector3.zero, 1f / (10 - i));
				yield return null;
			}
		}

		private IEnumerator RoutineHidePause()
		{
			for (int i = 0; i < 10; i++)
			{
				// Slides the panel to y = -2500, then clears the pause, restores timeScale,
				// re-enables the pause button and hides the shop.
				panelPause.transform.localPosition = Vector3.Lerp(panelPause.transform.localPosition, new Vector3(0, -2500, 0), 1f / (10 - i));
				yield return null;
			}
			isPaused = false;
			Time.timeScale = 1;
			pauseButton.interactable = true;
			boostShop.SetActive(false);

		}

		private IEnumerator RoutineShowShop()
		{
			for (int i = 0; i < 10; i++)
			{
				boostShop.transform.localPosition = Vector3.Lerp(boostShop.transform.localPosition, Vector3.zero, 1f / (10 - i));
				yield return null;
			}
		}

		private IEnumerator RoutineHideShop()
		{
			for (int i = 0; i < 10; i++)
			{
				boostShop.transform.localPosition = Vector3.Lerp(boostShop.transform.localPosition, new Vector3(0, -2500, 0), 1f / (10 - i));
				yield return null;
			}
			isInBoosts = false;
			isPaused = false;
			Time.timeScale = 1;
			pauseButton.interactable = true;
			boostShop.SetActive(false);
		}

		public void ButtonResume()
		{
			SoundController.PlayButtonClick(ButtonType.Enter);
			ResumeGame();
		}

		public void ButtonGiveUp()
		{
			SoundController.PlayButtonClick(ButtonType.Enter);
			ActionGiveUp();
		}

		/// <summary>
		/// Records a 0:3 loss for player one, starts sliding the pause panel away and ends the
		/// match straight away.
		/// </summary>
		private void ActionGiveUp()
		{
			scoreController.HomeScore = 0;
			scoreController.AwayScore = 3;
			ResumeGame();
			OnTimesUpOnly();
		}

		private void OnTimesUpOnly()
		{
			Pause();
			CalculateFinalBallPossesions();
			EndMatch();
		}

		/// <summary>
		/// Unity calls this when the app is suspended or resumed. On suspension it opens the pause
		/// menu if the match has started and is not already paused.
		/// </summary>
		public void OnApplicationPause(bool pause)
		{
			if (pause && !isPaused)
			{
				StartCoroutine(ActionFromLastPanel());
			}
		}
	}
}
