/*
 * Holds the settings of one match: both players, the mode, time, league, stadiums and difficulty.
 */
using Allemex.Minifootball.Model;

namespace Allemex.Minifootball
{
	public class MatchData
	{
		private int[] _stadiumIndexes;
		/// <summary>
		/// The defaults set up a Test-mode match between two players, each owning a single kit
		/// item, with Time set to 60.
		/// </summary>
		public MatchData ()
		{
			Player1 = new Player (){ Name = "Brazil", Id = "Brazil", Inventory = new Inventory(){ Kit = new Kit (new Item () {
						Name = "Kit",
						Price = 2000,
						Addr = "Brazil"
					})}};
			Player2 = new Player (){ 
				Name = "Germany",
				Id = "Germany", 
				Inventory = new Inventory () {
					Kit = new Kit (new Item () {
						Name = "Kit",
						Price = 2000,
						Addr = "Germany"
					})}};
			
			this.GameMode = GameMode.Test;
			Time = 60;
		}
		
		public Player Player1 { get; set; }

		public Player Player2 { get; set; }

		public string CurrentStageName { get; set; }

		public GameMode GameMode { get; set; }

		public int Time { get; set; }

		public int LeagueNumber { get; set; }
	
		public int[] StadiumIndexes { 
			get {
				// While the field is unset, each read returns a new two-element array of zeros
				// that is not stored, so writes into it are lost unless the property is assigned.
				if(object.ReferenceEquals(_stadiumIndexes, null)){
					return new int[2];
				}
				return _stadiumIndexes;
			}
			set {
				_stadiumIndexes = value;
			}
		}
		
		public Difficulty Difficulty { get; internal set; }
	}

}
