/*
 * Holds the constant string keys under which game data is saved to preferences, gathered in one
 * static class.
 */
using System;
using Allemex.Minifootball.Model;
using UnityEngine;

namespace Allemex.Minifootball.Util
{
    public static class PlayerPrefKeys
    {
        /// <summary>
        /// C# inlines const values into callers at compile time, so code in another assembly keeps
        /// the old text until it is rebuilt.
        /// </summary>
        public const String SHORT_SAVE_AFFIX = "short";
        public const String FAVORITE_TEAM_KEY = "favoriteteamkey";
        public const String PLAYED_STADIUMS_INDEX = "playedstadiumindex";
        /// <summary>
        /// The stored text identifies the saved entry, not the constant's name. Changing a value
        /// leaves data saved under the old string unreachable through the new key, so keep each
        /// value exactly as written, even where it differs from its name.
        /// </summary>
        public const String ACHIEVEMENTS_KEY = "achievmentskey";
        public const String TROPHIES_KEY = "trophieskey";
        public const String LOCAL_STATISTICS_KEY = "localstatisticskey";
        public const String LOCAL_CREDIT_KEY = "localcreditkey";
        public const String PLAYER_INVENTORY_KEY = "playerinventorykey";
        public const String INVENTORY = "inventory";
        public const String CAREER_PLAYER_KEY = "careerplayerkey";
        public const String TOURNAMENT_LAST_ACTIVE = "tournamentlastactive";
        /// <summary>
        /// Declaring with string or String makes no difference, since both name System.String.
        /// </summary>
        public const string TOURNAMENT_WORLD_CUP = "tournamentworldcup";
        public const string TOURNAMENT_CHAMPIONS_CUP = "tournamentchampionscup";
        public const string TOURNAMENT_COPA_AMERICA_CUP = "tournamentcopaamericacup";
        public const string TOURNAMENT_EUROPEAN_CUP = "tournamenteuropeancup";
        public const String MATCH_OF_THE_WEEK = "matchoftheweek";
        public const String MATCH_OF_THE_WEEK_VERSION = "matchoftheweekversion";
        /// <summary>
        /// The value keeps its exact spelling and casing, because an entry is found only by this
        /// precise text.
        /// </summary>
        public const String DIFFICULTY_CHANGED = "difficultuChange";
        public const String WINNING_RATE_KEY = "winningRate";
        public const String LOSING_RATE_KEY = "losingRate";
        public const String LAST_MATCH_CAREER_KEY = "lastmatchcareerkey";
        public const String LAST_MATCH_CAREER_KEY_PLUS = "lastmatchcareerpluskey";
        public const String LAST_MATCH_CHALLANGE_KEY = "lastMatchChallange";
        public const String NAME_CHANGED_KEY = "playerNameChanged";
        public const String CAPTURE_MODE = "mfcapturemode";
        public const String TRANSACTION_ID_KEY = "transactionidkey";
        public const String OLD_CHALLENGES_LIST_KEY = "oldchallengeskey";
        public const String SETTINGS_KEY = "settingskey";
        public const String LAST_LEAGUE_INFO = "lastleagueinfokey";
    }
}
