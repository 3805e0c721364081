/*
 * Moves a difficulty level, starting at SemiPro, one step at a time from streaks of match results.
 * UpdateDifficulty updates the streak counters first, then raises or lowers the level once a
 * streak exceeds RATE_LIMIT, and both counters restart after each change attempt, even one blocked
 * at a limit.
 */
namespace Allemex.Minifootball.ControllerModel
{
	public class QualificationDifficultyController
	{
		/// <summary>
		/// With this value, a second win in a row makes _winningRate 2 and raises the level.
		/// </summary>
		static readonly int RATE_LIMIT = 1;
		public static readonly Difficulty LOWER_LIMIT = Difficulty.Amateur;
		public static readonly Difficulty UPPER_LIMIT = Difficulty.Legendary;

		int _winningRate;
		int _losinggRate;
		Difficulty _difficulty;

		public int WinningRate
		{
			get
			{
				return _winningRate;
			}
		}

		public int LosinggRate
		{
			get
			{
				return _losinggRate;
			}
		}

		public Difficulty DifficultyLvl
		{
			get
			{
				return _difficulty;
			}
		}

		public QualificationDifficultyController ()
		{
			_winningRate = 0;
			_losinggRate = 0;
			_difficulty = Difficulty.SemiPro;
		}

		public void UpdateDifficulty(int scoreSign)
		{
			ChangeRates (scoreSign);


			if (_winningRate > RATE_LIMIT) 
			{
				IncreaseDifficulty ();
			} 
			if (_losinggRate > RATE_LIMIT)
			{
				DecreaseDifficulty ();
			}
		}

		void IncreaseDifficulty()
		{
			if (_difficulty < UPPER_LIMIT) 
			{
				_difficulty = _difficulty + 1;
			}
			resetCounters ();
		}

		void DecreaseDifficulty()
		{
			if (_difficulty > LOWER_LIMIT) 
			{
				_difficulty = _difficulty - 1;
			}
			resetCounters ();
		}

		void ChangeRates(int scoreSign)
		{
			// Any value other than 1, -1 or 0 leaves both counters unchanged.
			switch (scoreSign) 
			{
			case 1:
				_winningRate++;
				_losinggRate = 0;
				break;
			case -1:
				_losinggRate++;
				_winningRate = 0;
				break;
			case 0:
				_losinggRate = 0;
				_winningRate = 0;
				break;
			}
		}

		void resetCounters()
		{
			_winningRate = 0;
			_losinggRate = 0;
		}
	}
}
