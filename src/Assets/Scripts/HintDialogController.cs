/*
 * Shows one modal dialog that persists across scenes, with a localized title and content and
 * either a Confirm/Cancel pair or a lone Ok button. Callers reach it through Instance and call a
 * ShowDialog overload. That call stores the callbacks, reveals the panel, enables the component
 * and sets the app's working status to true. A button press or the Escape key plays a click and
 * runs the matching stored callback. DismisDialog then clears both callbacks, hides the panel and
 * sets the working status back to false.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
	
namespace Allemex.Minifootball
{
	class HintDialogController : MonoBehaviour
	{
		public static HintDialogController Instance;
		public GameObject panelDialog;
		public Text labelTitle;
		public Text labelContent;
		public Text labelConfirm;
		public Text labelCancel;
		public Text labelOk;

		public bool HintDialogIsActive{ get; private set; }

		/// <summary>
		/// The first instance survives scene loads and becomes Instance, and any later copy
		/// destroys its own game object. Every copy starts disabled, so Update ignores Escape until
		/// a dialog is shown.
		/// </summary>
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

		/// <summary>
		/// The callback runs before DismisDialog because dismissing sets both stored actions to
		/// null.
		/// </summary>
		public void ButtonConfirm ()
		{
			SoundController.PlayButtonClick (ButtonType.Click);
			ActionConfirm ();
			DismisDialog ();
		}

		void ActionConfirm ()
		{
			if(onConfirm != null) onConfirm ();
		}

		public void ButtonCancel ()
		{
			SoundController.PlayButtonClick (ButtonType.Click);
			ActionCancel ();
			DismisDialog ();
		}

		void ActionCancel ()
		{
			if(onCancel != null) onCancel ();
		}
		
		public void ButtonOk ()
		{
			SoundController.PlayButtonClick (ButtonType.Click);
			ActionOk ();
			DismisDialog ();
		}
		
		void ActionOk ()
		{
			if(onCancel != null) onCancel ();
		}

		/// <summary>
		/// The button captions come from the Ok and Cancel label keys. Content and title are also
		/// label keys, and _ShowDialog looks them up.
		/// </summary>
		public void ShowDialog (string content, string title, Action actionConfirm, Action actionCancel)
		{
			labelConfirm.text = AppData.Strings.Labels ["Ok"];
			labelCancel.text = AppData.Strings.Labels ["Cancel"];
			labelConfirm.text = AppData.Strings.Labels ["Ok"];
			
			_ShowDialog (content, title, actionConfirm, actionCancel);
		}

		protected Action onConfirm;
		protected Action onCancel;

		protected void _ShowDialog (string content, string title, Action actionConfirm, Action actionCancel)
		{
			// With no callbacks at all, only the Ok button is shown. Passing either callback shows
			// Confirm and Cancel instead.
			if(actionConfirm == null && actionCancel == null){
				labelCancel.transform.parent.gameObject.SetActive(false);
				labelConfirm.transform.parent.gameObject.SetActive(false);
				labelOk.transform.parent.gameObject.SetActive(true);
			}else{
				labelCancel.transform.parent.gameObject.SetActive(true);
				labelConfirm.transform.parent.gameObject.SetActive(true);
				labelOk.transform.parent.gameObject.SetActive(false);
			}
			onConfirm = actionConfirm;
			onCancel = actionCancel;
			labelTitle.text = AppData.Strings.Labels [title];
			labelContent.text = AppData.Strings.Labels [content];
			panelDialog.SetActive (true);
			this.enabled = true;
			HintDialogIsActive = true;
			AppData.SetWorkingStatus(true);
			LoadingController.HideLoading ();
		}

		public void ShowDialog (string content, string title, Action actionConfirm, Action actionCancel, string labelConfirm, string labelCancel)
		{
			_ShowDialog (content, title, actionConfirm, actionCancel, labelConfirm, labelCancel);
		}

		protected void _ShowDialog (string content, string title, Action actionConfirm, Action actionCancel, string textConfirm, string textCancel)
		{
			labelConfirm.text = AppData.Strings.Labels [textConfirm];
			labelCancel.text = AppData.Strings.Labels [textCancel];
			
			_ShowDialog (content, title, actionConfirm, actionCancel);
		}

		void DismisDialog ()
		{
			this.enabled = false;
			onCancel = null;
			onConfirm = null;
			panelDialog.SetActive (false);
			HintDialogIsActive = false;
			AppData.SetWorkingStatus(false);
		}

		void Update ()
		{
			if(Input.GetKeyDown (KeyCode.Escape)){
				ButtonCancel ();
			}
		}
	}

}
