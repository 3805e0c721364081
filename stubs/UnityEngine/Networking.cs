// Stand-in for the Unity engine's UNET networking (UnityEngine.Networking) and the namespaces the game only imports:
// one local host that is both the server and the client.
using System;

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CommandAttribute : Attribute { }

    public class NetworkBehaviour : MonoBehaviour
    {
        public bool isClient { get; internal set; }
        public bool isLocalPlayer { get; internal set; }
        public virtual void OnStartServer() { }
        public virtual void OnStartClient() { }
    }

    public static class NetworkServer
    {
        public static bool active { get; internal set; }
    }

    public static class NetworkClient
    {
        public static bool active { get; internal set; }
    }
}

namespace UnityEngine.Networking.Types { internal static class Unused { } }
namespace UnityEngine.Networking.Match { internal static class Unused { } }
namespace UnityEngine.SocialPlatforms { internal static class Unused { } }

namespace UnityEngine
{
    using UnityEngine.Networking;

    public static partial class EngineHost
    {
        /// <summary>Spawns the object as the local player of a local host: the server and the client start,
        /// then each NetworkBehaviour on it gets OnStartServer and OnStartClient (after the scene's Awake/OnEnable
        /// when called from a scene builder).</summary>
        public static void SpawnLocalPlayer(GameObject player)
        {
            if (Engine.suspend > 0) { Engine.afterLoad.Add(() => SpawnLocalPlayer(player)); return; }
            NetworkServer.active = NetworkClient.active = true;
            foreach (var nb in player.GetComponents<NetworkBehaviour>())
            {
                nb.isClient = nb.isLocalPlayer = true;
                Engine.Message(nb, "OnStartServer");
                Engine.Message(nb, "OnStartClient");
            }
        }
    }
}
