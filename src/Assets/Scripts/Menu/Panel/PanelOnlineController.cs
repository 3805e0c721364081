/*
 * Starts an online match the same way as its base kickoff panel, but sets the multiplayer game
 * scene first.
 */
namespace Allemex.Minifootball.Menu.Panel
{
	using UnityEngine;
	using UnityEngine.UI;

	public class PanelOnlineController : PanelKickoffController 
	{
		public override void ButtonStart()
		{
			LoadSceneName = Scene.GameMultiPlayer;
			base.ButtonStart();
			SoundController.PlayButtonClick(ButtonType.Enter);
		}
	}
}
