/*
 * While a pointer is held on this object, every frame activates root1 and deactivates root2.
 * SnapTo separately moves the scroll content so a target element lines up with the scroll view's
 * origin.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WPointerListener : MonoBehaviour,

IPointerDownHandler, IPointerUpHandler
{
    public GameObject root1;
    public GameObject root2;
    private bool _pressed;
    public ScrollRect scrollRect;
    public RectTransform contentPanel;

    public void OnPointerDown(PointerEventData eventData)
    {
        _pressed = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        _pressed = false;
    }

    void Update()
    {
        // After release the roots keep whatever state they last had.
        if (!_pressed)
            return;

        root1.transform.gameObject.SetActive(true);
        root2.transform.gameObject.SetActive(false);
    }

    public void SnapTo(RectTransform target)
    {
        // Forces layout so the world positions used below are current.
        Canvas.ForceUpdateCanvases();

        // Both positions are taken in the scroll view's local space, and their difference becomes
        // the content offset. For example, content at 0 and a target at 300 give an anchored x of
        // -300.
        contentPanel.anchoredPosition =
                (Vector2)scrollRect.transform.InverseTransformPoint(contentPanel.position)
                - 
                (Vector2)scrollRect.transform.InverseTransformPoint(target.position);
    }
}
