using Allemex.Minifootball;
using Allemex.Minifootball.Menu.Panel;
using Allemex.Minifootball.Scenes;
using UnityEngine;
using UnityEngine.UI;
using static MiniFootball.Host.MenuUi;

namespace MiniFootball.Host
{
    public static partial class SceneBuilders
    {
        // Final: the result of the match just played. FinalController shows it in its one panel,
        // PanelResultController (inactive until the controller activates it), and offers Restart, Next
        // (labelled by the mode) and Back.
        public static void Final()
        {
            var final = SceneCamera<FinalController>(Scene.Final);
            final.previousScene = Scene.Menu;
            var canvas = Node(null, "Canvas");
            var result = Add<PanelResultController>(canvas, "PanelResult", false);
            final.panels = new PartialScene[] { result };
            result.view = View.FinalResult;
            MenuPanels.ResultView(result);

            final.buttonRestart = Button(canvas, "ButtonRestart", final.ButtonRestart).gameObject;
            final.buttonNext = Button(canvas, "ButtonNext", final.ButtonNext, "Next").gameObject;
            final.buttonBack = Button(canvas, "ButtonBack", final.ButtonBack).gameObject;
        }
    }
}
