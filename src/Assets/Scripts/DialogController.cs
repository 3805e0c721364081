/*
 * Shows one persistent modal dialog and sends its button presses to callbacks supplied by the
 * caller. Awake keeps the first instance across scene loads and destroys later copies. ShowDialog
 * sets the button captions and hands off to _ShowDialog, which picks a lone Ok button when both
 * callbacks are null and Confirm/Cancel otherwise. _ShowDialog then stores the callbacks, fills
 * the texts, shows the panel, enables the component and raises AppData's working flag.
 * DismisDialog clears the flag and the callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

namespace Allemex.Minifootball
{
	class DialogController: MonoBehaviour
	{
		#region PUBLIC VARIABLES
		public static DialogController 	Instance;

		public GameObject 				panelDialog;

		public Text 					labelTitle;
		public Text 					labelContent;
		public Text 					labelConfirm;
		public Text 					labelCancel;
		public Text						labelOk;
		#endregion

		#region PROTECTED VARIABLES
		protected Action 				onConfirm;
		protected Action 				onCancel;
		#endregion

		#region UNITY EXECUTION CYCLE
		void Awake()
		{
			if (object.ReferenceEquals(Instance, null))
			{
				DontDestroyOnLoad(gameObject);
				Instance = this;
			}
			else if (!object.ReferenceEquals(Instance, this))
			{
				Destroy(gameObject);
			}

			// The component stays disabled until a dialog is shown, so Update's Escape check runs
			// only while the panel is open.
			this.enabled = false;
		}
		#endregion

		#region ACTIONS
		public void ButtonConfirm()
		{
			SoundController.PlayButtonClick(ButtonType.Click);
			ActionConfirm();
		}

		private void ActionConfirm()
		{
			if (onConfirm != null)
				onConfirm();

			DismisDialog();
		}

		public void ButtonCancel()
		{
			SoundController.PlayButtonClick(ButtonType.Click);
			// The callback runs before DismisDialog, because DismisDialog sets onCancel to null.
			ActionCancel();
			DismisDialog();
		}

		private void ActionCancel()
		{
			if (onCancel != null)
				onCancel();
		}

		public void ButtonOk()
		{
			SoundController.PlayButtonClick(ButtonType.Click);
			ActionOk();
			panelDialog.SetActive(false);
		}

		private void ActionOk()
		{
			// The lone Ok button is shown only when both callbacks are null, so onCancel is
			// normally null here; DismisDialog then hides the panel.
			if (onCancel != null)
				onCancel();
			DismisDialog();
		}
		#endregion

		#region PUBLIC METHODS
		public void ShowDialog(string content, string title)
		{
			ShowDialog(content, title, null, null);
		}

		public void ShowDialog(string content, string title, Action actionConfirm, Action actionCancel, bool localise = true)
		{
			labelConfirm.text = AppData.Strings.Labels["Ok"];
			labelCancel.text = AppData.Strings.Labels["No"];
			_ShowDialog(content, title, actionConfirm, actionCancel, localise);
		}

		protected void _ShowDialog(string content, string title, Action actionConfirm, Action actionCancel, bool localise = true)
		{
			if (actionConfirm == null && actionCancel == null)
			{
				labelCancel.transform.parent.gameObject.SetActive(false);
				labelConfirm.transform.parent.gameObject.SetActive(false);
				labelOk.transform.parent.gameObject.SetActive(true);
			}
			else
			{
				labelCancel.transform.parent.gameObject.SetActive(true);
				labelConfirm.transform.parent.gameObject.SetActive(true);
				labelOk.transform.parent.gameObject.SetActive(false);
			}

			onConfirm = actionConfirm;
			onCancel = actionCancel;

			if (localise)
			{
				// When localise is true, title and content are keys into Strings.Labels, not
				// display text.
				labelTitle.text = AppData.Strings.Labels[title];
				labelContent.text = AppData.Strings.Labels[content];
			}
			else
			{
				labelTitle.text = title;
				labelContent.text = content;
			}

			panelDialog.SetActive(true);
			this.enabled = true;

			AppData.SetWorkingStatus(true);
			LoadingController.HideLoading();
		}

		public void ShowDialog(string content, string title, Action actionConfirm, Action actionCancel, string labelConfirm, string labelCancel, bool localise = true)
		{
			_ShowDialog(content, title, actionConfirm, actionCancel, labelConfirm, labelCancel, localise);
		}

		protected void _ShowDialog(string content, string title, Action actionConfirm, Action actionCancel, string textConfirm, string textCancel, bool localise = true)
		{
			// The custom captions are always looked up as label keys, whatever localise is.
			labelConfirm.text = AppData.Strings.Labels[textConfirm];
			labelCancel.text = AppData.Strings.Labels[textCancel];
			_ShowDialog(content, title, actionConfirm, actionCancel, localise);
		}
		#endregion

		#region PROTECTED METHODS
		private void DismisDialog()
		{
			this.enabled = false;
			onCancel = null;
			onConfirm = null;
			panelDialog.SetActive(false);
			AppData.SetWorkingStatus(false);
		}
		#endregion

		#region UNITY EXECUTION CYCLE
		void Update()
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				ButtonCancel();
			}
		}
		#endregion
	}
}
