namespace Allemex.Minifootball
{
    // In the order of the rows of a stats view
    public enum StatsType
    {
        Speed,
        Stamina,
        Jump,
        Shoot
    }
}
