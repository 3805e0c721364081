using System.Collections.Generic;

namespace Allemex.Minifootball.Model
{
    // A shop catalogue as the server config serves it: {"Supplies":[...]}
    public class ItemsCollection<T> : IModel
    {
        /// <summary>
        /// Stays null unless assigned or filled by deserialization.
        /// </summary>
        public List<T> Supplies { get; set; }
    }
}
