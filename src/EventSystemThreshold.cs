/*
 * Sets the drag threshold to 0.06 inch in pixels from the screen DPI, never below 5 pixels, so a
 * reported DPI of 0 gives 5.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EventSystemThreshold : MonoBehaviour {

    // Use this for initialization
    void Start ()
    {
        int threshold = Mathf.RoundToInt(Screen.dpi * 0.06f);
        var eventSys = GetComponent<EventSystem>();
        eventSys.pixelDragThreshold = Mathf.Max(5, threshold);
	}
}
