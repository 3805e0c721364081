using System;
using System.Collections.Generic;

namespace MiniFootball.Host
{
    /// <summary>
    /// The scenes as the game's Unity scenes set them up: one builder per scene name (a file each in Scenes/),
    /// creating the objects and setting the references that the scene's scripts use.
    /// </summary>
    public static partial class SceneBuilders
    {
        public static Dictionary<string, Action> All() => new Dictionary<string, Action>
        {
            ["PreLoader"] = PreLoader,
            ["Loader"] = Loader,
            ["First"] = First,
            ["Menu"] = Menu,
            ["Game"] = Game,
            ["Final"] = Final,
            ["Career"] = Career,
            ["Tournament"] = Tournament,
            ["GameMultiPlayer"] = GameMultiPlayer,
        };
    }
}
