/*
 * Holds the career data models. CareerLeague keeps a 20-player table, a lazily sorted copy of it
 * and lazily built home and away fixture arrays for the main player. CareerMatch and CareerPlayer
 * extend the shared match and player models with run, league and Parse data. Level computes
 * experience thresholds and raises the level-up event. Wallet tracks coins and reports each
 * change. The two structs serialize league standings to JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Allemex.Minifootball.Model;
using Newtonsoft.Json;
using Parse;
using UnityEngine;

namespace Allemex.Minifootball.Career
{
	public class CareerLeague
	{
		CareerPlayer[] _sortedPlayers;
		List<CareerMatch> _matches;

		/// <summary>
		/// Builds a local 20-player league; MainPlayerIndex is still 0 at this point, so the local
		/// user takes slot 0 and every other slot is a rival named by its index.
		/// </summary>
		public CareerLeague()
		{
			Id = "local";
			Name = "Test League";
			Index = 0;
			Players = new CareerPlayer[20];
			var mainPlayer = new CareerPlayer { Name = "localuser", Id = "localid" };
			Players[MainPlayerIndex] = mainPlayer;
			for (int i = 0; i < Players.Length; i++)
			{
				if (i != MainPlayerIndex)
				{
					Players[i] = new CareerPlayer();
					Players[i].Name = "Rival " + i;
				}
			}
		}

		public string Id { get; set; }

		public string Name { get; set; }

		public int Index { get; set; }

		public ParseObject Data;

		public CareerPlayer[] Players { get; set; }

        public int MainPlayerIndex;
		
		/// <summary>
		/// On first read it copies Players into a new array and sorts that copy, so Players keeps
		/// its order. The result is cached, and the setter sorts whatever array it receives.
		/// </summary>
		public CareerPlayer[] sortedPlayers
		{
			get {
				if (object.ReferenceEquals(_sortedPlayers, null))
				{
					_sortedPlayers = new CareerPlayer[Players.Length];
					for (int i = 0; i < Players.Length; i++)
						_sortedPlayers[i] = Players[i];
					Minifootball.Model.Player.SortTeams(_sortedPlayers);
				}
				return _sortedPlayers;
			}
			set { _sortedPlayers = value; Minifootball.Model.Player.SortTeams(_sortedPlayers); }
		}

		public List<CareerMatch> Matches
		{
			get
			{
				// Without assigned matches the getter caches a list holding one default match.
				if (_matches != null) return _matches;
				_matches = new List<CareerMatch>();
                _matches.Add(new CareerMatch());

				return _matches;
			}
			set
			{ _matches = value; }
		}
		CareerMatch[] _myMatches;

		/// <summary>
		/// Built once, with 19 slots for the other 19 players: each fixture puts the main player at
		/// home against the opponent index returned by Utils.GetMatchListByIndex for the main slot.
		/// </summary>
		public CareerMatch[] MyMatches
		{
			get
			{
				if (_myMatches != null) return _myMatches;
				_myMatches = new CareerMatch[19];
				var indexes = Utils.GetMatchListByIndex(MainPlayerIndex, 20);
				for (int i = 0; i < indexes.Count; i++)
				{
					var index = indexes[i];
                    _myMatches[i] = new CareerMatch
					{
						HomePlayer = Players[MainPlayerIndex],
						AwayPlayer = Players[index]
					};
				}
				return _myMatches;
			}
			set
			{ _myMatches = value; }
		}

		CareerMatch[] _awayMatches;

		/// <summary>
		/// Starts from MyMatches with home and away swapped. Each stored match where the main
		/// player is away then replaces the slot with the same home player and is swapped forward
		/// to position j, so real matches collect at the front in Matches order.
		/// </summary>
		public CareerMatch[] AwayMatches
		{
			get
			{
				if (_awayMatches != null) return _awayMatches;
				_awayMatches = new CareerMatch[19];
				for (int i = 0; i < MyMatches.Length; i++)
				{
					_awayMatches[i] = new CareerMatch
					{
						HomePlayer = MyMatches[i].AwayPlayer,
						AwayPlayer = MyMatches[i].HomePlayer
					};
				}
				int j = 0;
				for (int i = 0; i < Matches.Count; i++)
					if (Matches[i].AwayPlayer.Id == Players[MainPlayerIndex].Id)
						for (int k = 0; k < _awayMatches.Length; k++)
							if (Matches[i].HomePlayer.Id == _awayMatches[k].HomePlayer.Id)
							{
								_awayMatches[k] = Matches[i];
								SwapMatches(_awayMatches, j, k);
								j++;
								break;
							}
				return _awayMatches;
			}
			set
			{ _awayMatches = value; }
		}

		void SwapMatches(CareerMatch[] awayMatches, int curr, int j)
		{
			var t = awayMatches[j];
			awayMatches[j] = awayMatches[curr];
			awayMatches[curr] = t;
		}
	}

	public class CareerMatch : Match
	{
		private string id;
		private int run;
		private string leagueId;

		public CareerMatch()
		{
			HomePlayer = new CareerPlayer();
			AwayPlayer = new CareerPlayer();
			AwaySumarry = new Sumarry();
			HomeSumarry = new Sumarry();
		}

		/// <summary>
		/// Same as the default constructor, but also sets the run.
		/// </summary>
		public CareerMatch(int run)
		{
			HomePlayer = new CareerPlayer();
			AwayPlayer = new CareerPlayer();
			AwaySumarry = new Sumarry();
			HomeSumarry = new Sumarry();
			Run = run;
		}

		public string Id
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

		public int Run
		{
			get
			{
				return run;
			}
			set
			{
				run = value;
			}
		}

		public string LeagueId
		{
			get
			{
				return leagueId;
			}
			set
			{
				leagueId = value;
			}
		}

		public ParseObject Data;
	}

	[Serializable]
	public class CareerPlayer : Minifootball.Model.Player, ICloneable
	{
		[JsonIgnore]
		public ParseObject Data;

		public CareerPlayer()
		{
			Name = PlayersRandomName();
            Stats = new Stats();
            Inventory = new Inventory();
			Statistics = new Statistics();
			Level = new Level();
			HonorsList = new List<HonorForView>();
			LastRunInfo = new LastRunInfo();
			Wallet = new Wallet();
		}

		public bool IsProfessional { get; set; }

		public string LeagueId { get; set; }

		public Level Level { get; set; }

		public List<HonorForView> HonorsList { get; set; }

		public LastRunInfo LastRunInfo { get; set; }

		public Wallet Wallet { get; set; }

		[JsonIgnore]
		public List<ChallangeMatch> HomeChallangeMatches{ get; set; }

		[JsonIgnore]
		public List<ChallangeMatch> AwayChallangeMatches { get; set; }

		/// <summary>
		/// Unspent points are the level minus the sum of stats, floored at 0; a negative difference
		/// is also logged as an analytics error.
		/// </summary>
		public int SkillPoints
		{
			get
			{
				if (Level.Current - Stats.Sum < 0)
				{
					Analytics.LogEvent("error", "skillpoints mismatch", Id);
				}
				return Level.Current - Stats.Sum < 0 ? 0 : Level.Current - Stats.Sum;
			}
		}

		#region ICloneable implementation

		/// <summary>
		/// MemberwiseClone is shallow, so the clone shares Level, Wallet, Stats and the other
		/// reference members with the original.
		/// </summary>
		public object Clone()
		{
			return MemberwiseClone();
		}

		#endregion
	}

	[Serializable]
	public class Level : IModel
	{

		#region IModel implementation

		private event Action onLevelUp;

		/// <summary>
		/// Exposes the private event, so only this class can raise it.
		/// </summary>
		public event Action OnLevelUp
		{
			add { onLevelUp += value; }
			remove { onLevelUp -= value; }
		}

		public int Current { get;set; }

		public int Xp { get; set; }

		[JsonIgnore]
		public int MaxXp
		{
			get
			{
				return (Current + 1) * (Current + 2) * 25;
			}
		}

		[JsonIgnore]
		public int MinXp
		{
			get
			{
				return (Current) * (Current + 1) * 25;
			}
		}

		/// <summary>
		/// Negative values are ignored. Several levels can be gained at once and raise the event
		/// only once. For example, Xp 40 at level 0 plus 120 gives 160, which passes 50 and 150 and
		/// stops at level 2, where MaxXp is 300.
		/// </summary>
		public void AddXp(int value)
		{
			if (value < 0) return;
			Xp += value;
			if (MaxXp <= Xp)
			{
				while (MaxXp <= Xp)
				{
					Current++;
				}
				FireLevelUp();
            }
		}

		public void FireLevelUp()
		{
			Analytics.LogEvent("Player", "Level UP", Current.ToString());
			if (onLevelUp != null)
				onLevelUp();
		}

		public string FullJson()
		{
			return string.Format("Level: {0} / MinXP: {1} / MaxXp: {2} / Current: {3}", Current, MinXp, MaxXp, Xp);
		}

		#endregion
	}

	[Serializable]
	public class LastRunInfo : IModel
	{

		#region IModel implementation

		public int LastLeagueIndex { get; set; }

		public int LastLeaguePosition { get; set; }

		public int LastRun { get; set; }

		public bool Displayed { get; set; }

		#endregion
	}

	[Serializable]
	public class Wallet : IModel
	{

		#region IModel implementation

		/// <summary>
		/// Receives true after coins are added and false after they are removed or transferred.
		/// </summary>
		public event Action<bool> OnChange;

		public int Coins { get; set; }

		public void AddCoins(int amount)
		{
			Coins += amount;
			if (OnChange != null)
				OnChange(true);
		}

		public void RemoveCoins(int amount)
		{
			Coins -= amount;
			if (OnChange != null)
                OnChange(false);
		}

		/// <summary>
		/// Empties the wallet and returns the balance it held.
		/// </summary>
		public int TransferAll()
		{
			var c = Coins;
			Coins = 0;
			if (OnChange != null)
				OnChange(false);
			return c;
		}

		public void SaveInPrefs()
		{
			// Stores the wallet's string form under the local credit key.
			PreferencesManager.Instance.SetString("localcreditkey", ToString());
		}

		#endregion
	}

	public struct CareerPlayerInfo
	{
		public string Id { get; set; }

		public string Name { get; set; }

		public int Score { get; set; }

		public override string ToString()
		{
			return JsonConvert.SerializeObject(this);
		}
	}

	public struct CareerLeagueInfo
	{
		public CareerPlayerInfo[] Players { get; set; }

		public int Run { get; set; }

		public int Index { get; set; }

		public override string ToString()
		{
			return JsonConvert.SerializeObject(this);
		}

		public string PlayersString()
		{
			return JsonConvert.SerializeObject(Players);
		}
	}
}
