/*
 * Serializable model for a purchasable pack: a name, a price, and head, kit and boots items.
 */
using System;

namespace Allemex.Minifootball.Model
{
    [Serializable]
    public class Pack : IModel
    {
        public string Name { get; set; }
        public int Price { get; set; }
        public Item Head { get; set; }
        public Item Kit { get; set; }
        public Item Boots { get; set; }
    }
}
