using Allemex.Minifootball.Scenes;
using UnityEngine;

namespace MiniFootball.Host
{
    public static partial class SceneBuilders
    {
        // PreLoader: the main camera carries the scene controller (as in every scene: code finds it through
        // Camera.main); it warms up settings, strings and leagues, then loads "Loader".
        public static void PreLoader()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            camera.AddComponent<PreLoaderController>();
        }
    }
}
