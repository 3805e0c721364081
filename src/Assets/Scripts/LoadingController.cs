/*
 * A loading overlay that persists across scenes, reached through static helpers that do nothing
 * when no instance exists. Show and Hide switch the panel and the app-wide working status
 * together, with an optional localized caption.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Allemex.Minifootball
{
	class LoadingController : MonoBehaviour
	{
		public static LoadingController Instance;
		public GameObject PanelLoading;
		public Text labelLoadingText;

		void Awake ()
		{
			if(object.ReferenceEquals(Instance, null)){
				DontDestroyOnLoad(gameObject);
				Instance = this;
			}
			else if(!object.ReferenceEquals(Instance, this)){
				Destroy(this.gameObject);
			}

			this.enabled = false;
		}

		public void Show ()
		{
			AppData.SetWorkingStatus(true);
			// The caption is hidden here so one left from an earlier Show(label) call does not
			// reappear on a plain Show.
			labelLoadingText.gameObject.SetActive (false);
			PanelLoading.SetActive (true);
			this.enabled = true;
		}

		public void Show (string label)
		{
			AppData.SetWorkingStatus(true);
			labelLoadingText.text = AppData.Strings.Labels [label];
			labelLoadingText.gameObject.SetActive (true);
			PanelLoading.SetActive (true);
			this.enabled = true;
		}

		public void Hide ()
		{
			AppData.SetWorkingStatus(false);
			PanelLoading.SetActive (false);
			this.enabled = false;
		}


		GameObject temp;

		/// <summary>
		/// ReferenceEquals only tests for null and does not use Unity's destroyed-object check.
		/// </summary>
		public static void ShowLoading ()
		{
			if(!object.ReferenceEquals(Instance, null))
				Instance.Show ();
		}
		
		public static void ShowLoading (string label)
		{
			if(!object.ReferenceEquals(Instance, null))
				Instance.Show (label);
		}

		public static void HideLoading ()
		{
			if(!object.ReferenceEquals(Instance, null))
				Instance.Hide ();
		}
	}
}
