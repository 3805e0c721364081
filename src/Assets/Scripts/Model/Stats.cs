/*
 * Holds the four attribute values of a player.
 */
using System;
using Newtonsoft.Json;

namespace Allemex.Minifootball.Model
{

    [Serializable]
	public class Stats : IModel
	{
		public Stats()
        {
		}

		public int Speed { get; set; }
		public int Stamina { get; set; }
		public int Jump { get; set; }
		public int Shoot { get; set; }
		/// <summary>
		/// Sum is computed, so it is kept out of JSON; values 3, 2, 1 and 4 give 10.
		/// </summary>
		[JsonIgnore]
		public int Sum{ get{return Speed + Shoot + Jump + Stamina;}}
	}
}
