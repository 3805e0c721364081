/*
 * Holds a player's match record as the Parse class "Statistics". Games, Win, Draw, GoalsFor and
 * GoalsAgainst are stored fields that read as 0 when missing. Lose, Score and GoalsDifference are
 * computed from them on each read, and AutoGoals and MostGoals live only in memory.
 */
using Parse;
using Newtonsoft.Json;

namespace Allemex.Minifootball.Model
{
    [JsonObject(MemberSerialization.OptIn),
	ParseClassName("Statistics")]
    public class ParseStatistics : ParseObject
    {
        public ParseStatistics()
        {
        }

		[JsonProperty,ParseFieldName("Games")]
		public int Games
		{ 
			get{
                if (ContainsKey ("Games")) {
                    return GetProperty<int> ("Games");
                }
                return 0;
			}set{
				SetProperty<int>(value, "Games");
			}
		}

		[JsonProperty,ParseFieldName("Win")]
		public int Win
		{ 
			get{
                if (ContainsKey ("Win")) {
                    return GetProperty<int> ("Win");
                } 
                return 0;
            }set{
				SetProperty<int>(value, "Win");
			}
		}

		[JsonProperty,ParseFieldName("Draw")]
        public int Draw {
            get{
                if (ContainsKey ("Draw")) {
                    return GetProperty<int> ("Draw");
                }                return 0;
            }set{
				SetProperty<int>(value, "Draw");
			}
		}

		/// <summary>
		/// Derived, not stored: 10 games with 6 wins and 2 draws give 2 losses.
		/// </summary>
		public int Lose {
			get { return Games - Win - Draw; }
		}

		/// <summary>
		/// Three points per win and one per draw, so 6 wins and 2 draws score 20.
		/// </summary>
		public int Score {
			get { return 3 * Win + Draw; }
		}

		[JsonProperty,ParseFieldName("GoalsFor")]
		public int GoalsFor
		{ 
			get{
                if (ContainsKey ("GoalsFor")) {
                    return GetProperty<int> ("GoalsFor");
                }                return 0;
            }set{
				SetProperty<int>(value, "GoalsFor");
			}
		}

		[JsonProperty,ParseFieldName("GoalsAgainst")]
		public int GoalsAgainst
		{ 
			get{
                if (ContainsKey ("GoalsAgainst")) {
                    return GetProperty<int> ("GoalsAgainst");
                }                return 0;
            }set{
				SetProperty<int>(value, "GoalsAgainst");
			}
		}

		public int GoalsDifference {
			get { return GoalsFor - GoalsAgainst; }
		}

        /// <summary>
        /// These are plain properties without Parse or JSON attributes, so they are neither saved
        /// with the object nor included by ToJson.
        /// </summary>
        public int AutoGoals { get; set; }

        public int MostGoals { get; set; }

        /// <summary>
        /// Stores the owning player as a pointer under the "Player" key.
        /// </summary>
        public void SetOwner(ParsePlayer owner)
        {
            this["Player"] = owner;
        }

        public string ToJson()
        {
            // With opt-in serialization only members marked JsonProperty are written, so the
            // derived values and the two in-memory counters are left out.
            return JsonConvert.SerializeObject(this);
        }



        public override string ToString()
        {
            return string.Format("[ParseStatistics: Games={0}, Win={1}, Draw={2}, Lose={3}, Score={4}, GoalsFor={5}, GoalsAgainst={6}, GoalsDifference={7}, AutoGoals={8}, MostGoals={9}]", Games, Win, Draw, Lose, Score, GoalsFor, GoalsAgainst, GoalsDifference, AutoGoals, MostGoals);
        }

    }
}
