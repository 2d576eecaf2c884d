/*
 * Picks the splash background sprite and logo scale from the orientation the scene controller
 * reports. It does this once in Awake, then again in Update whenever the orientation changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class SplashScreenOrientation : MonoBehaviour
{
    public Sprite horizontal;
    public Sprite vertical;
    Image background;
    public Image logo;

    void Awake()
    {
        // Requires an Image on this object and an assigned logo.
        background = GetComponent<Image>();
        if (WSceneController.Instance.GetState() == WSceneController.ScreenOrientationState.LANDSCAPE)
        {
            background.sprite = horizontal;
            // Landscape uses a 1.5 logo scale. Every other state uses 2.5.
            logo.transform.localScale = (Vector3.one * 1.5f);
        }
        else
        {
            background.sprite = vertical;
            logo.transform.localScale = (Vector3.one * 2.5f);
        }
    }

    void Update(){
        if (WSceneController.Instance.GetState() == WSceneController.ScreenOrientationState.LANDSCAPE)
        {
            // Comparing the current sprite means the swap only happens on an actual orientation
            // change, not every frame.
            if (background.sprite != horizontal)
            {
                background.sprite = horizontal;
                logo.transform.localScale = (Vector3.one * 1.5f);
            }
        }
        else if(background.sprite != vertical)
        {
            background.sprite = vertical;
            logo.transform.localScale = (Vector3.one * 2.5f);
        }
    }
}
