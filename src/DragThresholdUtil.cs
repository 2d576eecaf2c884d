/*
 * Raises the current event system's drag threshold in proportion to screen density and logs the
 * new value.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragThresholdUtil : MonoBehaviour {


	public static void Set()
	{
		int dragThreshold = EventSystem.current.pixelDragThreshold;
		// The threshold scales by dpi/200 but never drops. For example, 10 pixels at 400 dpi
		// becomes 20, while at 150 dpi it stays 10.
		EventSystem.current.pixelDragThreshold = Mathf.Max( dragThreshold, (int)( dragThreshold * Screen.dpi / 200f));

		WDebug.Log( "EventSystem.current.pixelDragThreshold = " + EventSystem.current.pixelDragThreshold);
	}
}
