using System;

namespace Allemex.Minifootball.Model
{
    /// <summary>
    /// Plain serializable holder used for display, with no Parse dependency.
    /// </summary>
    [Serializable]
    public class HonorForView
    {
        public HonorForView()
        {
        }

        public int Index { get; set; }

        public int Champion { get; set; }

        public int Runnerup { get; set; }
    }
}
