using Allemex.Minifootball.Scenes;
using static MiniFootball.Host.MenuUi;

namespace MiniFootball.Host
{
    public static partial class SceneBuilders
    {
        // PreLoader: the main camera carries the scene controller (as in every scene: code finds it through
        // Camera.main); it warms up settings, strings and leagues, then loads "Loader".
        public static void PreLoader()
        {
            MainCamera().AddComponent<PreLoaderController>();
        }
    }
}
