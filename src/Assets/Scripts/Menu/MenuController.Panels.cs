using System.Collections;

namespace Allemex.Minifootball.Menu
{
    public partial class MenuController
    {
        /// <summary>
        /// The enum value doubles as the index into panels.
        /// </summary>
        protected IEnumerator ActivatePanel(MainMenuPanels panel)
        {
            return ActivatePanel((int) panel);
        }
        private void ActionTileHistory()
        {

        }
    }
}
