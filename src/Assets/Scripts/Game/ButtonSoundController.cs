/*
 * Ties a UI toggle to sound: Awake syncs the toggle and this object's audio mute with the saved
 * sound mode, and later switches mute it and stop or restart sound.
 */
using UnityEngine;
using UI = UnityEngine.UI;

namespace Allemex.Minifootball.Game
{
	public class ButtonSoundController : MonoBehaviour {

		void Awake(){
			// A checked toggle means sound off.
			GetComponent<UI.Toggle> ().isOn = (AppData.GameData.Settings.CurrentSoundMode == SoundMode.Off);
			ActionSoundSwitch (AppData.GameData.Settings.CurrentSoundMode == SoundMode.Off);
		}

		public void ButtonSoundSwitch(bool value){
			ActionSoundSwitch (value);
			SoundController.PlayButtonClick (ButtonType.Click);
		}

		void ActionSoundSwitch(bool value){
			if (value) {
				GetComponent<AudioSource> ().mute = true;
				SoundController.StopSound ();
			} else {
				GetComponent<AudioSource> ().mute = false;
				SoundController.PlaySound ();
			}
		}
	}
}
