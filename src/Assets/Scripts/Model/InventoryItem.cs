using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Allemex.Minifootball.Model
{
    /// <summary>
    /// A slot of the inventory: the items owned for it and the one equipped.
    /// </summary>
    [Serializable]
    public class InventoryItem
    {
        public InventoryItem()
        {
            Catalog = new List<Item>();
        }

        public List<Item> Catalog { get; set; }

        public int EquipedItemIndex { get; set; }

        [JsonIgnore]
        public Item CurrentItemAddres
        {
            // Throws when EquipedItemIndex is outside Catalog, for example on an empty BoostSlot.
            // Only Catalog and the index are serialized.
            get { return Catalog[EquipedItemIndex]; }
        }

        public void Buy(Item item)
        {
            // There is no duplicate check. Buying an owned address again adds a second entry, and
            // Contains finds the first one.
            Catalog.Add(item);
        }

        // Equips an item, taking it into the catalog when it is not owned yet
        public void Equipe(Item item)
        {
            int index = Contains(item);
            if (index == -1)
            {
                Buy(item);
                // The bought item is appended, so its index is Count - 1.
                index = Catalog.Count - 1;
            }
            Equipe(index);
        }

        /// <summary>
        /// The index is not checked here. An out-of-range value fails only when CurrentItemAddres
        /// is read.
        /// </summary>
        public void Equipe(int index)
        {
            EquipedItemIndex = index;
        }

        // Index of the owned item with the same address, or -1
        public int Contains(Item item)
        {
            // Matching uses Addr only, and Name is ignored.
            return Catalog.FindIndex(p => p.Addr == item.Addr);
        }
    }

    [Serializable]
    public class Face : InventoryItem
    {
    }

    [Serializable]
    public class Boot : InventoryItem
    {
    }

    [Serializable]
    public class Kit : InventoryItem
    {
        public Kit()
        {
        }

        public Kit(Item item)
        {
            // The base constructor has already created Catalog, so the item is added to an empty
            // list.
            Catalog.Add(item);
        }
    }

    /// <summary>
    /// The boosts owned: one catalog entry per boost, used ones are removed.
    /// </summary>
    [Serializable]
    public class BoostSlot : InventoryItem
    {
    }
}
