/*
 * Scales the event system's drag threshold by screen DPI relative to 160 and never lowers it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RenriLia.Miscellaneous
{
	public class DragThresholdAdapter : MonoBehaviour {

		float standartDPI = 160;

		void Start () {

			int currentDragThreshold = EventSystem.current.pixelDragThreshold;
			// Example: a threshold of 10 at 480 dpi becomes 30; at 120 dpi, 7 is below 10, so it
			// stays 10, as it also does when dpi reports 0.
			EventSystem.current.pixelDragThreshold = Mathf.Max(currentDragThreshold, (int)(currentDragThreshold * Screen.dpi  / standartDPI));
		}
	}
}
