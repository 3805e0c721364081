namespace Allemex.Minifootball.Model.Boost
{
    // In the order of the boost buttons of a match
    public enum Boosts
    {
        /// <summary>
        /// Values 0 to 3 follow the button positions, so reordering members remaps the buttons.
        /// </summary>
        Jump,
        Shoot,
        Speed,
        Stamina
    }
}
