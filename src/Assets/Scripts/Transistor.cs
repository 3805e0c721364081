/*
 * A lazily created shared instance holding a key-value store, the last menu tab and tile, and the
 * data for a friendly match, a final and a tournament.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Allemex.Minifootball
{
	public class Transistor
	{
		static Transistor instance;

		MatchData _matchData;
		FinalData _finalData;
		TournamentData _tournamentData;

		Dictionary<string,object> storage = new Dictionary<string, object>();
		
		Tabs _lastMenuTabIndex = Tabs.Home;
		
		public Transistor ()
		{
		}

		/// <summary>
		/// The instance is created on first access, so reading Instance never returns null.
		/// </summary>
		public static Transistor Instance {
			get {
				if(object.ReferenceEquals(instance, null)){
					instance = new Transistor();
				}
				return instance;
			}
		}


		public void Set (string key, object value)
		{
			storage [key] = value;
		}
		
		/// <summary>
		/// A missing key gives null, so a stored null and an absent key look the same.
		/// </summary>
		public object Get (string key)
		{
			if(!storage.ContainsKey(key))
				return null;
			return storage [key];
		}

		public  Tabs LastMenuTab {
			get {
				return _lastMenuTabIndex;
			}
			set {
				_lastMenuTabIndex = value;
			}
		}

		public TileCategory LastMenuTile { get; set; }

		#region FRIENDLY GAME
		
		public MatchData MatchData {
			get {
				// When the field is unset, each read builds a new default MatchData that is not
				// stored, so changes to it are lost unless it is assigned back.
				if(object.ReferenceEquals(_matchData, null))
					return new MatchData ();
				return _matchData;
			}
			set {
				_matchData = value;
			}
		}
		
		/// <summary>
		/// Has the same effect as the MatchData setter; the final and tournament sections repeat
		/// this pattern.
		/// </summary>
		public void InitializeMatchData (MatchData data)
		{
			_matchData = data;
		}
		
		#endregion

		#region FINAL
		
		public FinalData FinalData {
			get {
				if(object.ReferenceEquals(_finalData, null))
					return new FinalData ();
				return _finalData;
			}
			set {
				_finalData = value;
			}
		}
		
		public void InitializeFinalData (FinalData data)
		{
			_finalData = data;
		}
		
		#endregion


		#region TOURNAMENT
		
		public TournamentData TournamentData {
			get {
				if(object.ReferenceEquals(_tournamentData, null))
					return new TournamentData ();
				return _tournamentData;
			}
			set {
				_tournamentData = value;
			}
		}
		
		public void InitializeTournamentData (TournamentData data)
		{
			_tournamentData = data;
		}
		
		#endregion

	}
}
