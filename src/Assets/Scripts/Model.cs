/*
 * Gathers the game's shared enumerations in one namespace. They cover achievements, ads, AI
 * strategy, body parts, modes, scenes, views, tabs, tiles and a set of Table-prefixed name lists.
 * Only BodyParts and Direction set explicit values. Every other enum counts up from 0 in
 * declaration order, so inserting or reordering a member shifts every later value and changes what
 * any stored number maps back to. Many enums put a None, NONE, none, Uncknown or Default member
 * first, which makes it the value an unassigned field of that type holds.
 */
using Allemex.Minifootball;
using Allemex.Minifootball.Controller;
using Allemex.Minifootball.Controller.Common;
using Allemex.Minifootball.Game;
using Allemex.Minifootball.Manager;
using Allemex.Minifootball.Model;
using Allemex.Minifootball.ParseServices;
using Allemex.Minifootball.Util;
using Newtonsoft.Json;
using Parse;
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
namespace Allemex.Minifootball
{
	/// <summary>
	/// AchievementItem has 43 members, numbered ChangeYourName = 0 through WinLeagueCup = 42. For
	/// example, Win5CareerMatches is 9 because nine members precede it.
	/// </summary>
	public enum AchievementItem
	{
		ChangeYourName,
		FirstMatch,
		FirstGoal,
		Hattric,
		SuperPoker,
		Possesion70,
		Stadiums,
		CleenSheet,
		UpgradeStats,
		Win5CareerMatches,
		Win10CareerMatches,
		Win20CareerMatches,
		Win50CareerMatches,
		Win100CareerMatches,
		Win200CareerMatches,
		Win500CareerMatches,
		Win1000CareerMatches,
		Win5000CareerMatches,
		Win10000CareerMatches,
		WinACareerMatch,
		WinAllCareerMatches,
		Handicup,
		WinProfessional,
		WinWorldClass,
		WinAChallenge,
		Score20Goals,
		Score50Goals,
		Score100Goals,
		Score500Goals,
		Score1000Goals,
		Score5000Goals,
		Score10000Goals,
		Score50000Goals,
		Score100000Goals,
		Score500000Goals,
		MasterMiddle,
		Master3rd,
		Master2nd,
		MasterChampion,
		WinWorldCup,
		WinEuroCup,
		WinCopaAmerica,
		WinLeagueCup
	}
	/// <summary>
	/// The members count 0 to 3, so all (3) equals onlyInterstitial | onlyRewardVideo (1 | 2), even
	/// though the enum has no Flags attribute.
	/// </summary>
	public enum AdsAvailability
	{
		none,
		onlyInterstitial,
		onlyRewardVideo,
		all
	}
	public enum AdsType
	{
		none,
		interstitial,
		offerWall,
		rewardVideo
	}
	public enum AiStrategy
	{
		Uncknown,
		Attacking,
		Defencing,
		ChaseToRestore1x2,
		FinishOut,
		FinishJump,
		BlockCriticalShot
	}
	/// <summary>
	/// Several names share a number: Kit, Arm, Face and BootLeft are all 0, and Hands, HandLeft,
	/// Hair and BootRight are all 1. Such members compare equal, so a switch cannot hold both as
	/// case labels. Converting one of these values to text may return any of the names that share
	/// it.
	/// </summary>
	public enum BodyParts
	{
		Kit = 0,
		Hands = 1,
		Arm = 0,
		HandLeft = 1,
		HandRight = 2,
		Body = 2,
		Face = 0,
		Hair = 1,
		Boots = 3,
		BootLeft = 0,
		BootRight = 1
	}
	public enum ButtonType
	{
		Enter,
		Click,
		Swipe,
		Back,
		Switch
	}
	public enum Challange
	{
		Pending
	}
	public enum DbTable
	{
		Player,
		League,
		Match,
		Status,
		Sumarry,
		Stats,
		Challanges,
		WeekMatches,
		Achievements
	}
	/// <summary>
	/// Difficulty rises in declaration order from Dumb = 0 to Legendary = 5, so numeric comparisons
	/// follow this order.
	/// </summary>
	public enum Difficulty
	{
		Dumb,
		Amateur,
		SemiPro,
		Pro,
		World,
		Legendary
	}
	/// <summary>
	/// Opposite directions are negatives of each other, for example Right = 1 and Left = -1. As a
	/// result, -(int)Direction.Up equals (int)Direction.Down, and the sign tells the side.
	/// </summary>
	public enum Direction
	{
		None = 0,
		Right = 1,
		Left = -1,
		Up = 2,
		Down = -2
	}
	/// <summary>
	/// GameMode numbers the tournaments differently from TournamentMode. WorldCup = 3, Euro = 4,
	/// CopaAmerica = 5 and ChampionsLeague = 6, so casting between the two enums by number does not
	/// match names.
	/// </summary>
	public enum GameMode
	{
		Test,
		VsAi,
		VsPlayer,
		WorldCup,
		Euro,
		CopaAmerica,
		ChampionsLeague,
		Qualification,
		League,
		Friendly,
		MatchOfTheWeek,
		Challange,
		Tournament
	}
	public enum GroupViewItems
	{
		Games,
		Wins,
		Draws,
		Loses,
		GoalsF,
		GoalsA,
		GoalsD,
		Points,
		Team
	}
	public enum Hint
	{
		NONE,
		QuickPlay,
		WeeklyMatch,
		Tournament,
		Career,
		Challenge,
		Profile,
		Online,
		Shop,
		Boosts,
		Items,
		Settings,
		Difficulty
	}
	public enum HitLowBallState
	{
		Default,
		HitLowBall,
		NotHitLowBall
	}
	public enum Language
	{
		en_us,
		ka_ge
	}
	public enum MatchCategory
	{
		Qualification,
		League,
		Random,
		Friendly,
		Challange
	}
	/// <summary>
	/// Default is last here, at 6, so an unassigned PositionState holds PlayerBallAi (0), not
	/// Default.
	/// </summary>
	public enum PositionState
	{
		PlayerBallAi,
		PlayerAiBall,
		AiPlayerBall,
		BallPlayerAi,
		BallAiPlayer,
		AiBallPlayer,
		Default
	}
	public enum Scene
	{
		None,
		Loader,
		Menu,
		Game,
		Career,
		Tournament,
		Final,
		First,
		GameMultiPlayer
	}
	public enum ShareContentType
	{
		ResultWin,
		ResultDraw,
		ResultLose,
		PlayerProfile
	}
	public enum SoundMode
	{
		FxMusic,
		Fx,
		Off
	}
	public enum Standing
	{
		Champion,
		Runnerup,
		Third,
		Fourth,
		RelegationFirst,
		RelegationSecond,
		RelegationThird,
		RelegationFourth
	}
	public enum StatsParts
	{
		Speed,
		Stamina,
		Jump,
		Shoot
	}
	public enum TableAchievements
	{
		UserId,
		Value
	}
	public enum TableChallanges
	{
		HomeMatch,
		AwayMatch,
		HomePlayer,
		AwayPlayer,
		IsFinished,
		Claim
	}
	public enum TableLeague
	{
		Name,
		Index,
		Players
	}
	public enum TableMatch
	{
		HomePlayer,
		AwayPlayer,
		HomeScore,
		AwayScore,
		HomeSumarry,
		AwaySumarry,
		Category,
		Run,
		LeagueId
	}
	public enum TablePlayer
	{
		Name,
		League,
		IsProfessional,
		Games,
		Win,
		Draw,
		Lose,
		Score,
		GoalsAgainst,
		GoalsFor,
		GoalsDifference,
		Stats,
		Inventory,
		LastRunInfo,
		Level,
		Xp,
		Champion,
		Runnerup,
		Wallet,
		Honors,
		NormalizedName
	}
	public enum TableStatus
	{
		Working,
		Run,
		Leagues,
		RelegationTime,
		MatchOfTheWeekVersion,
		GameParams
	}
	public enum TableSumarry
	{
		Player,
		OutsCount,
		SaveCount,
		ShootCount,
		BarHitCount,
		PossesionCount
	}
	public enum TableUser
	{
		Player,
		Platform,
		Device
	}
	public enum TableWeekMatches
	{
		createdAt,
		HomePlayer,
		AwayPlayer
	}
	public enum Tabs
	{
		Settings,
		Home,
		Play,
		Career,
		Online,
		Store
	}
	/// <summary>
	/// Success is 0, so an unassigned TaskStatus reads as Success.
	/// </summary>
	public enum TaskStatus
	{
		Success,
		Error,
		Canceled,
		Timeout
	}
	public enum TileCategory
	{
		None,
		QuickPlay,
		MatchesOfTheWeek,
		AllTournaments,
		TournamentActive,
		WorldCup,
		Euro,
		CopaAmerica,
		ChampionsLeague,
		CareerLeagueTable,
		CareerNextMatch,
		League,
		Challenge,
		CreateRoom,
		FindRoom,
		History,
		ShopBuyPacks,
		ShopBoosts,
		ShopKits,
		Achievements,
		ShopAddMoreCoins,
		CustomizeStadium,
		Help,
		MoreApps,
		About,
		Statistics,
		Inventory
	}
	public enum TimerMode
	{
		Countdown,
		Countup
	}
	/// <summary>
	/// TournamentMode and TrophieItem list the same names in the same order. Both number them
	/// WorldCup 0, Euro 1, ChampionsLeague 2 and CopaAmerica 3, so a cast by number keeps the name.
	/// </summary>
	public enum TournamentMode
	{
		WorldCup,
		Euro,
		ChampionsLeague,
		CopaAmerica
	}
	public enum TrophieItem
	{
		WorldCup,
		Euro,
		ChampionsLeague,
		CopaAmerica
	}
	public enum View
	{
		None,
		Main,
		MainTabHome,
		MainTabPlay,
		MainTabCareer,
		MainTabOnline,
		MainTabSettings,
		Kickoff,
		FavoriteSelection,
		TournamentSelection,
		TournamentTeamSelection,
		TournamentGroup,
		TournamentTree,
		MatchOfTheWeek,
		StadiumSelection,
		BallSelection,
		Profile,
		ShopPlayers,
		ShopBoots,
		ShopKits,
		ShopBoosts,
		ShopPacks,
		InventoryPlayers,
		InventoryBoots,
		InventoryKits,
		InventoryBoosts,
		InventoryPacks,
		PersonalStatistics,
		Achievements,
		LocalTrophies,
		CareerTrophies,
		ChallengesHome,
		ChallengesSearch,
		LeagueTree,
		LeagueInfo,
		PlayerInfo,
		Prematch,
		LevelUp,
		CareerDialog,
		Dialog,
		GetMore,
		FinalResult,
		MatchResult,
		CareerHome,
		CareerLeague,
		CareerFixtures,
		CareerRelegation,
		CareerQualification
	}
}
