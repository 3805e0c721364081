/*
 * Wraps a list of packs that is created empty on first read of Supplies, so assigning null yields
 * a new empty list later; get(i) indexes that list directly.
 */
using Allemex.Minifootball.Model;
using System.Collections.Generic;

namespace Allemex.Minifootball.Model
{
    public class PacksCollection : IModel
    {
        private List<Pack> supplies { get; set; }

        public Pack get(int i)
        {
            return Supplies[i];
        }

        public List<Pack> Supplies { 
            get
            {
                if ( null == supplies )
                {
                    supplies = new List<Pack>();
                }
                return supplies;
            }
            set
            {
                supplies = value;
            }

        }
    }
}
