/*
 * Persistent holder of the current scene and of one back-button handler. Screens register through
 * static methods, which are ignored when no live instance exists. ButtonBack plays the back sound,
 * then calls whichever handler was registered last.
 */
using UnityEngine;
using System;

namespace Allemex.Minifootball
{
	public class NavigationController : MonoBehaviour
	{
		public static NavigationController Instance;
		public Scene current;

		void Awake ()
		{
			if(object.ReferenceEquals(Instance, null)){
				DontDestroyOnLoad(gameObject);
				Instance = this;
			}
			else if(!object.ReferenceEquals(Instance, this)){
				Destroy(this.gameObject);
			}
		}


		public void ButtonBack ()
		{
			SoundController.PlayButtonClick (ButtonType.Back);
			if(onBackPressed != null){
				onBackPressed ();
			}else{
				Debug.Log("Back button not implemented");
			}
		}

		Action onBackPressed;

		/// <summary>
		/// There is a single slot, so a new registration replaces the previous handler, and
		/// registering null leaves Back only logging.
		/// </summary>
		void _RegisterForBack (Action onBack)
		{
			onBackPressed = onBack;
		}

		void _RegisterForScene (Scene scene)
		{
			current = scene;
			Analytics.LogScene(scene);
		}

		public static void RegisterForScene (Scene scene)
		{
			if(Instance)
			Instance._RegisterForScene (scene);
		}

		public static void RegisterForBack (Action onBack)
		{
			if(Instance)
			Instance._RegisterForBack (onBack);
		}

	}
}
