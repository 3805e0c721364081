namespace Allemex.Minifootball.Career
{
	// League numbers as Utils.LeagueNumberIntoName reads them: 1 is the top league
	public enum LeagueIndex
	{
		/// <summary>
		/// Explicit 1 so the value matches league numbers rather than 0.
		/// </summary>
		LaLiga = 1
	}

	// Final places in a league table, counted from 0
	public enum LeagueLaLigaPlace
	{
		First,
		Second,
		Third
	}
}
