using System;

namespace Allemex.Minifootball.Model
{
    // A row of the "get more coins" list: price is the coins it grants
    [Serializable]
    public class ItemCoin : IModel
    {
        /// <summary>
        /// Names are lower-case, unlike Item, and serialized keys follow these exact names.
        /// </summary>
        public string name { get; set; }
        public double price { get; set; }
        public string addr { get; set; }
    }
}
