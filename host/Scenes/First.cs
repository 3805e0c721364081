using Allemex.Minifootball;
using Allemex.Minifootball.Menu;
using Allemex.Minifootball.Menu.Panel;
using Allemex.Minifootball.Scenes;
using static MiniFootball.Host.MenuUi;

namespace MiniFootball.Host
{
    public static partial class SceneBuilders
    {
        // First (the first start only): FirstRunController and its one panel, PanelFavouriteSelection, shown from the
        // start; its SelectionController picks the favourite team, ButtonStart keeps it and loads Menu.
        public static void First()
        {
            var controller = SceneCamera<FirstRunController>(Scene.First);
            var canvas = Node(null, "Canvas");
            var panel = Add<PanelFavouriteSelection>(canvas, "PanelFavouriteSelection");
            panel.view = View.FavoriteSelection;
            panel.HomeSelection = Team<SelectionController>(panel.gameObject, "Team");
            Button(panel.gameObject, "ButtonStart", panel.ButtonStart, "Next");
            controller.panels = new PartialScene[] { panel };
        }
    }
}
