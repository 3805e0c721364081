/*
 * Sets the relegation label from the localized string table each time the panel initializes, then
 * finishes at once.
 */
using Allemex.Minifootball.Menu.Panel;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


namespace Allemex.Minifootball.Career
{
    public class PanelRelegation : PartialScene
    {
        public Text labelRelegation;

        protected override IEnumerator Initialize()
        {

            labelRelegation.text = AppData.Strings.Labels["CareerDialogContentRelegation"];   
            yield break;
        }
    }
}
