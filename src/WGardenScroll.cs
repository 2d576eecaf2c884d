/*
 * Garden ScrollRect whose empty OnScroll discards mouse-wheel scroll events, leaving the wheel to
 * the zoom.
 */
using UnityEngine;
using UnityEngine.EventSystems;




public class WGardenScroll : UnityEngine.UI.ScrollRect
{
	public override void OnScroll(PointerEventData data)
	{
	}

}
