/*
 * Plain counters of match events, with possession kept as a float rather than a count; the class
 * has no behavior of its own.
 */
using Newtonsoft.Json;

namespace Allemex.Minifootball.Model
{
    public class Sumarry : IModel
    {
        public Sumarry()
        {
        }

        public int OutsCount
        {
            get; set;
        }

        public int SaveCount
        {
            get; set;
        }

        public int ShootCount
        {
            get; set;
        }

        public int BarHitCount
        {
            get; set;
        }

        public float PossesionCount
        {
            get; set;
        }
    }
}
