namespace Allemex.Minifootball.Menu.Panel
{
    // Tabs of the personal items panel, in the order of the shop's tabs
    public enum PersonalTabs
    {
        /// <summary>
        /// Underlying values run from 0 to 3 in declaration order, so reordering the members
        /// changes them.
        /// </summary>
        Faces,
        Boots,
        Kits,
        Packs
    }
}
