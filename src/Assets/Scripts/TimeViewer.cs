/*
 * Shows the remaining career time each frame and switches colour while the career is locked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Allemex.Minifootball
{
	public class TimeViewer : MonoBehaviour
	{
		Text labelLeftTime;
		public Color startColor;
		public Color endColor;
		bool changed;

		void Start ()
		{
			labelLeftTime = GetComponent <Text>();
		}
		
		void Update ()
		{
			labelLeftTime.text = TimeController.Instance.leftTimeString;
			if (AppData.Career.ServerStatus.IsLocked) {
				// The flag sets endColor once per locked period, while startColor is reapplied on
				// every unlocked frame.
				if (!changed) {
					changed = true;
					labelLeftTime.color = endColor;
				}

			} else {
				changed = false;
				labelLeftTime.color = startColor;
			}
		}
	}
}
