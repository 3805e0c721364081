namespace Allemex.Minifootball
{
    /// <summary>
    /// Tuning of play, career and economy. The server config may serve other values;
    /// these are the ones played with when it serves none.
    /// </summary>
    public class GameParams
    {
        // Stats difference (0..100 scale) at which a value reaches its Max or Min
        public float MaxPoints { get; set; } = 100;

        public float MaxSpeed { get; set; } = 13;
        public float MediumSpeed { get; set; } = 10;
        public float MinSpeed { get; set; } = 7;
        /// <summary>
        /// Each Possible bound sits one step outside the Min..Max range: 6 and 14 around 7..13.
        /// </summary>
        public float MaxSpeedPossible { get; set; } = 14;
        public float MinSpeedPossible { get; set; } = 6;

        public float MaxShoot { get; set; } = 13;
        public float MediumShoot { get; set; } = 10;
        public float MinShoot { get; set; } = 7;
        public float MaxShootPossible { get; set; } = 14;
        public float MinShootPossible { get; set; } = 6;

        /// <summary>
        /// Jump uses the same layout on a larger scale, with 380 and 580 around 400..560.
        /// </summary>
        public float MaxJump { get; set; } = 560;
        public float MediumJump { get; set; } = 480;
        public float MinJump { get; set; } = 400;
        public float MaxJumpPossible { get; set; } = 580;
        public float MinJumpPossible { get; set; } = 380;

        // Stamina lost over a whole match
        public float MaxStamina { get; set; } = 30;
        public float MediumStamina { get; set; } = 20;
        public float MinStamina { get; set; } = 10;
        /// <summary>
        /// Here the bounds are 5 and 35 around 10..30.
        /// </summary>
        public float MaxStaminaPossible { get; set; } = 35;
        public float MinStaminaPossible { get; set; } = 5;

        public float MinStatsPercent { get; set; } = 0.5f;
        public float BoostDuration { get; set; } = 10;

        public double AttackPercentOnTheStartLegendary { get; set; } = 0.7;
        public double OutHitPercent { get; set; } = 0.5;
        public float DefenceLowBallHitProb { get; set; } = 0.5f;
        public long TimeIntervalForJump { get; set; } = 1000;

        public int CoinsOnChallenge { get; set; } = 100;
        public int CoinsOnLevelUp { get; set; } = 50;
        public int QualificationScore { get; set; } = 15;
        public float RequestTimeout { get; set; } = 15;

        /// <summary>
        /// Within each mode a win gives more XP than a draw, and a draw more than a loss. League
        /// pays most, friendly least.
        /// </summary>
        public int XpOnWinLeague { get; set; } = 20;
        public int XpOnDrawLeague { get; set; } = 10;
        public int XpOnLoseLeague { get; set; } = 5;
        public int XpOnWinFriendly { get; set; } = 10;
        public int XpOnDrawFriendly { get; set; } = 5;
        public int XpOnLoseFriendly { get; set; } = 2;
        public int XpOnWinQualification { get; set; } = 15;
        public int XpOnDrawQualification { get; set; } = 7;
        public int XpOnLoseQualification { get; set; } = 3;

        // Divisors of the level difference added to the XP of a result
        public int XpOnWinFraction { get; set; } = 2;
        public int XpOnDrawFraction { get; set; } = 3;
        public int XpOnLoseFraction { get; set; } = 4;
    }
}
