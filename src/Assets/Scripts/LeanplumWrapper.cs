namespace Allemex.Minifootball
{
    /// <summary>
    /// The game's Leanplum variables with their default values: the AI of the career, the shop discount
    /// and badges, the splash. learnplumStarted tells whether Leanplum has started and served them.
    /// </summary>
    public class LeanplumWrapper
    {
        public static bool learnplumStarted;

        public static readonly LeanplumWrapper Instance = new LeanplumWrapper();

        public bool shouldLoadSplash = true;

        // Price multiplier of the shop catalogues
        public double discountPercentage = 1;

        public bool isBestSellerCoin;
        public int bestSellerCoinIndex = -1;

        public double AttackPercentOnTheStart = 0.5;
        public double ProbJumpBallTooNearToMyHead = 0.5;
        public double ProbJumpIfBallIsOnMidHeightFromTopToBottom = 0.5;
        public double ProbJumpIfBallIsOnMidHeightFromBottomToTop = 0.5;
        public double ProbKickIfBallIsCloseEnough = 0.5;
        public double ProbMandatoryBlock = 0.4;
        public double ProbJumpToBlockBallFlyingToOwnGate = 0.5;

        // Multipliers of the AI's stats
        public double SecondStatsMultiplierCareer = 1;
        public double SecondStatsMultiplierDifficulty = 1;
    }
}
