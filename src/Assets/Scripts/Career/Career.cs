/*
 * Holds one career (league, player, server status and the week's matches) and tells listeners when
 * its data changes. A new career's Player is the league's entry at MainPlayerIndex.
 */
using System;
using Allemex.Minifootball.Model;

namespace Allemex.Minifootball.Career
{
	public class Career
	{
		public Career()
		{
			League = new CareerLeague();
			Player = League.Players[League.MainPlayerIndex];
			ServerStatus = new Status();
		}

		public event Action OnCareerDataChanged;

		public bool IsMainCareer { get; set; }

		public bool IsUptodate { get; set; }

		public CareerPlayer Player { get; set; }

		public CareerLeague League { get; set; }

		public Status ServerStatus { get; set; }

		public LastLeagueInfo LastLeagueInfo { get; set; }

		public Match[] MatchesOfTheWeek { get; set; }

		/// <summary>
		/// The main career is stored before the event fires, so listeners run after the save.
		/// </summary>
		public void CareerDataChanged()
		{
			// Only the player's own career is kept between runs (AppData reads it back)
			if (IsMainCareer)
				PreferencesManager.Instance.SetString("careerplayerkey", Player.ToString());
			if (OnCareerDataChanged != null)
				OnCareerDataChanged();
		}
	}
}
