using System;
using UnityEngine;

namespace MiniFootball.Host
{
    public static partial class SceneBuilders
    {
        // GameMultiPlayer: the online prototype. Its one script, TestPlayer (a UNET NetworkBehaviour, internal to the
        // game), sits on the player object that the local host spawns as its local player; a kinematic body lets
        // `show` print where the player is.
        public static void GameMultiPlayer()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            var player = new GameObject("TestPlayer");
            player.AddComponent(Type.GetType("Allemex.Minifootball.Networking.TestPlayer, MiniFootball"));
            player.AddComponent<Rigidbody2D>().isKinematic = true;
            EngineHost.SpawnLocalPlayer(player);
        }
    }
}
