/*
 * Offsets the element horizontally in proportion to its distance from the map scroll view's
 * center, which gives a parallax shift as the map scrolls.
 */
using UnityEngine;

public class ParalaxMapElements : MonoBehaviour
{
    Vector3 startPosition;
    float distanceFromCenter;
    public float maxMove;
    float centerOfScreen;
    float percent;
    float halfScreen;

    void Start()
    {
        startPosition = this.transform.localPosition;
        // Center and half width are read once, so later resizing is not picked up.
        centerOfScreen = WSceneMap.instance.scrollRect.transform.position.x;
        halfScreen = WSceneMap.instance.backgroundRect.GetComponent<RectTransform>().rect.width / 2;
    }

    void Update()
    {
        distanceFromCenter = centerOfScreen - this.transform.position.x;
        percent = distanceFromCenter / halfScreen;

        // An element half a screen left of center gives percent 1. With maxMove 0.5 it shifts 50
        // units left of its start. z is reset to 0.
        this.transform.localPosition = new Vector3(startPosition.x - (percent * maxMove * 100), startPosition.y);
    }
}
