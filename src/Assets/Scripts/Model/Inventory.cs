using System;

namespace Allemex.Minifootball.Model
{
    [Serializable]
    public class Inventory : IModel
    {
        // A new player wears the free face, boots and kit, and has no boost yet
        public Inventory()
        {
            // Every slot except Boost starts with one owned item at EquipedItemIndex 0, so
            // CurrentItemAddres works at once. Boost starts empty.
            Boot = new Boot { Catalog = { new Item { Name = "Boot", Addr = "1" } } };
            Kit = new Kit(new Item { Name = "Kit", Addr = "1" });
            Face = new Face { Catalog = { new Item { Name = "Face", Addr = "1" } } };
            Boost = new BoostSlot();
        }

        public Boot Boot { get; set; }
        public Kit Kit { get; set; }
        public Face Face { get; set; }
        public BoostSlot Boost { get; set; }
    }
}
