using UnityEngine;
using static MiniFootball.Host.MenuUi;

namespace MiniFootball.Host
{
    public static partial class SceneBuilders
    {
        // GameMultiPlayer: the online prototype. Its one script, TestPlayer (a UNET NetworkBehaviour, internal to the
        // game), sits on the player object that the local host spawns as its local player; a kinematic body lets
        // `show` print where the player is.
        public static void GameMultiPlayer()
        {
            MainCamera();
            var player = new GameObject("TestPlayer");
            Add(player, "Allemex.Minifootball.Networking.TestPlayer");
            player.AddComponent<Rigidbody2D>().isKinematic = true;
            EngineHost.SpawnLocalPlayer(player);
        }
    }
}
