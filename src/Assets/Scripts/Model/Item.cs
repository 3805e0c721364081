using System;

namespace Allemex.Minifootball.Model
{
    /// <summary>
    /// Serializable model; every field is a settable property, so serializers fill it by name.
    /// </summary>
    [Serializable]
    public class Item : IModel
    {
        public string Name { get; set; }
        public string Addr { get; set; }
        /// <summary>
        /// Whole-number price, unlike ItemCoin, which uses a double.
        /// </summary>
        public int Price { get; set; }
        public int Speed { get; set; }
        public int Shoot { get; set; }
        public int Jump { get; set; }
        public int Stamina { get; set; }
    }
}
