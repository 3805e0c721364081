/*
 * Switches between panels with a row of tab buttons kept in two parallel arrays, Tabs and Panels.
 * A click on index i hides every panel and turns every tab label white, then shows panel i and
 * turns its label yellow. Activation selects tab 0. Tabs needs at least as many entries as Panels,
 * and each tab's first child must carry a Text.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Allemex.Minifootball.Menu.Panel
{
    public class PanelTabsController : PartialScene
    {

        public Button[] Tabs;
        public GameObject[] Panels;

        protected override IEnumerator RoutineActivate()
        {
            this.OnTabClick(0);
            yield return null;
        }

        public void ButtonTabClick(int indx)
        {
            this.OnTabClick(indx);
        }

        /// <summary>
        /// Virtual, so subclasses can add behaviour around the switch.
        /// </summary>
        protected virtual void OnTabClick(int indx)
        {
            this.RefreshAllPanel();
            this.RefreshAllTabs();
            this.Panels[indx].SetActive(true);
            this.Tabs[indx].transform.GetChild(0).GetComponent<Text>().color = AppData.ColorYellow;
        }

        private void RefreshAllTabs()
        {
            for (int i = 0; i < this.Panels.Length; i++)
            {
                this.Tabs[i].transform.GetChild(0).GetComponent<Text>().color = Color.white;
            }
        }

        private void RefreshAllPanel()
        {
            for (int i = 0; i < this.Panels.Length; i++)
            {
                this.Panels[i].SetActive(false);
            }
        }

    }

}
