/*
 * Builds a view of the career player from its inventory under playerModel, then runs the base tile
 * loading.
 */
using UnityEngine;

namespace Allemex.Minifootball.Menu.Tile
{
    public class TileChallenge : TileCareer
    {
        public GameObject playerModel;

        public override void LoadTile()
        {
            Utils.BuildPlayerViewFromModel(playerModel.transform, AppData.Career.Player.Inventory);
            base.LoadTile();
        }
    }
}
