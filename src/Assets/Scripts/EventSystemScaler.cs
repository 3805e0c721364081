/*
 * Raises the EventSystem's pixel drag threshold on dense screens once at start, then removes this
 * component.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Allemex.Minifootball
{
	public class EventSystemScaler : MonoBehaviour
	{
		void Start()
		{
			var threshold = 10;

			var startDpi = 400;
			var stepForCount = 50;
			var countPointsMoveForWrite = 5;

			var curDpi = Screen.dpi;
			// For example, 500 dpi gives (500 - 400) / 50 = 2 steps and a threshold of 10 + 2 * 5
			// = 20; at 449 dpi or less it stays 10.
			var count = ((int)curDpi - startDpi) / stepForCount;

			if (count > 0)
				threshold += count * countPointsMoveForWrite;

			GetComponent<EventSystem>().pixelDragThreshold = threshold;

			Destroy(this);
		}
	}
}
