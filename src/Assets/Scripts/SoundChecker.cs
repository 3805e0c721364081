/*
 * Starts the attached AudioSource on Awake unless the saved sound mode is Off.
 */
using UnityEngine;

namespace Allemex.Minifootball
{
	[RequireComponent(typeof(AudioSource))]
	public class SoundChecker : MonoBehaviour
	{
		void Awake ()
		{
			if(AppData.GameData.Settings.CurrentSoundMode != SoundMode.Off)
			GetComponent<AudioSource>().Play();
		}
	}
}
