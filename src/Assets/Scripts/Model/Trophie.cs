/*
 * One trophy in the catalog: an Id, a display name and Number, which Trophies raises on unlock and
 * lowers on lock.
 */
using Newtonsoft.Json;

namespace Allemex.Minifootball.Model
{
    public class Trophie : IModel
    {
        public Trophie()
        {
        }

        public string Id
        {
            get; set;
        }

        public string Name
        {
            get; set;
        }

        public int Number
        {
            get; set;
        }
    }
}
