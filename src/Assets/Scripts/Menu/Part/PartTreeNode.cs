/*
 * A tree node that stores its stage, group and index and returns them through a callback when
 * clicked. SetValues must be called first, or the click does nothing.
 */
using UnityEngine;

using UnityEngine.UI;
using Allemex.Minifootball.Model;
using System;
using Allemex.Minifootball.Career;

namespace Allemex.Minifootball.Menu.Part {
	public class PartTreeNode : MonoBehaviour {
		protected Action <int, int, int> onClick;

		int stage;
		int group;
		int index;

		public void SetValues (int stage, int group, int index, Action <int, int, int> onClick) {
			this.stage = stage;
			this.group = group;
			this.index = index;
			this.onClick = onClick;
		}

		public void OnClick () {
			if (onClick != null) {
				SoundController.PlayButtonClick (ButtonType.Click);
				onClick (stage, group, index);
			}
		}
	}
}
