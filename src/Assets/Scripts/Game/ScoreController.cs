/*
 * Plain home and away goal counter, not a Unity component. Incriment adds one to the side named by
 * the bool (true for home), and both totals can also be set directly.
 */
namespace Allemex.Minifootball.Game
{
    public class ScoreController
    {
        /// <summary>
        /// Starts at 0–0 unless other totals are passed.
        /// </summary>
        public ScoreController(int homeScore = 0, int awayScore = 0)
        {
            this.homeScore = homeScore;
            this.awayScore = awayScore;
        }

        int homeScore;
        public int HomeScore
        {
            get
            {
                return homeScore;
            }
            set
            {
                homeScore = value;
            }
        }

        int awayScore;
        public int AwayScore
        {
            get
            {
                return awayScore;
            }
            set
            {
                awayScore = value;
            }
        }

        public void Incriment(bool home)
        {
            if (home)
                homeScore++;
            else
                awayScore++;
        }
    }
}
