using Parse;
using Newtonsoft.Json;

namespace Allemex.Minifootball.Model
{
    /// <summary>
    /// Both properties read their Parse fields by name and have no setters here.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn),
	ParseClassName("Honor")]
    public class Honor : ParseObject
    {
        public Honor()
        {
        }

		[JsonProperty,ParseFieldName("Index")]
		public int Index
		{
			get{
                return GetProperty<int>("Index");
			}
		}

		[JsonProperty,ParseFieldName("Position")]
		public int Position
		{
			get{
                return GetProperty<int>("Position");
			}
		}
    }
}
