/*
 * Drives an edge button that moves the map to the next or previous part. Each frame a coroutine
 * checks that the scroll view sits at the matching edge (or the map is narrower than the viewport)
 * and that another part exists. While the map is dragged or the button held there, horizontal
 * mouse movement builds up a pull. A pull past a quarter screen, or a held press, fills a timer
 * and progress image. After loadingTime seconds the adjacent part loads and the loop ends. Button
 * brightness follows the pull.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class WLoadingMapIndicator : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler,IPointerExitHandler
{
    /// <summary>
    /// Accumulated drag past the edge, positive when dragging away from the button's side, in Mouse
    /// X axis units.
    /// </summary>
    float nextMapScrollVector;
    UnityEngine.UI.ScrollRect scrollRectComponent;
    private Image loadingMapProgress;
    public bool isNext;
    /// <summary>
    /// Seconds of sustained pull or press needed to switch parts.
    /// </summary>
    float loadingTime = 0.5f;
    Image buttonImage;
    Button button;
    float mapChangeTimer;
    bool buttonPressed;
    bool buttonHighlighted;
    PointerEventData pd;

    void Start()
    {
        scrollRectComponent = WSceneMap.instance.scrollRect.GetComponent<UnityEngine.UI.ScrollRect>();

        pd = new PointerEventData(EventSystem.current);

        button = GetComponent<Button>();
        // The Button is left non-interactable. Presses arrive through OnPointerDown on this
        // component instead.
        button.interactable = false;
        buttonImage = GetComponent<Image>();

        // Without a child named Progress only a warning is logged, and the fill display below is
        // skipped.
        Transform loadingMapProgressTransform = transform.Find("Progress");
        GameObject loadingMapProgressObject = loadingMapProgressTransform != null ? loadingMapProgressTransform.gameObject : null;

        if (loadingMapProgressObject != null)
        {
            loadingMapProgress = loadingMapProgressObject.GetComponent<Image>();
        }
        else
        {
            Debug.LogWarning("Nema progress-a u dugmetu");
        }

        StartCoroutine(ScrollToChangeMap());
    }

    IEnumerator ScrollToChangeMap()
    {        
        while (true)
        {
            if (isNext)
            {
                // The next button reacts at the right edge (above 0.99). A map narrower than the
                // viewport counts as at the edge anywhere.
                if (scrollRectComponent.horizontalNormalizedPosition > 0.99f || WSceneMap.instance.backgroundRect.rect.width < WSceneMap.instance.viewPort.rect.width)
                {
                    if (WSceneMap.currentMapPart < WSceneMap.lastMapPart)
                    {
                        if (WSceneMap.mapRectIsDraging || buttonPressed)
                        {
                            if (Input.GetMouseButton(0))
                            {
                                // Dragging left (negative Mouse X) grows the pull toward the next
                                // part.
                                nextMapScrollVector -= Input.GetAxis("Mouse X");
                            }


                            if (mapChangeTimer > loadingTime)
                            {
                                WSceneMap.LoadMapPart(WSceneMap.currentMapPart + 1);
                                // Breaking ends the coroutine, so the indicator stops reacting
                                // after it triggers a load.
                                break;
                            }
                        }
                    }
                    else
                    {
                        // No further part exists, so the pull is discarded.
                        nextMapScrollVector = 0;
                    }
                }
                else
                {
                    nextMapScrollVector = 0;
                }
            }
            else
            {
                // The previous button mirrors the logic: left edge below 0.01, and only above part
                // 1.
                if (scrollRectComponent.horizontalNormalizedPosition < 0.01f || WSceneMap.instance.backgroundRect.rect.width < WSceneMap.instance.viewPort.rect.width)
                {
                    if (WSceneMap.currentMapPart > 1)
                    {
                        if (WSceneMap.mapRectIsDraging || buttonPressed)
                        {
                            if (Input.GetMouseButton(0))
                            {
                                // Dragging right grows the pull toward the previous part.
                                nextMapScrollVector += Input.GetAxis("Mouse X");
                            }


                            if (mapChangeTimer > loadingTime)
                            {
                                WSceneMap.LoadMapPart(WSceneMap.currentMapPart - 1);
                                break;
                            }
                        }
                    }
                    else
                    {
                        nextMapScrollVector = 0;
                    }
                }
                else
                {
                    nextMapScrollVector = 0;
                }
            }

            // Releasing the mouse clears both the pull and the press, so a held button charges
            // only until release.
            if (Input.GetMouseButtonUp(0))
            {
                nextMapScrollVector = 0;
                buttonPressed = false;
            }

            // The pull is scaled by 20 against a quarter screen. On a 1080-pixel-wide screen the
            // threshold is 270, so a pull above 13.5 charges. Scrolling is locked meanwhile, and
            // open popups or dialogues block charging.
            if (nextMapScrollVector * 20 > Screen.width / 4f && !WSingletonePopupController.Instance.IsAnyPopupOpened() && !WDialogueManager.Instance.isAnyDialogueActive())
            {
                mapChangeTimer += Time.deltaTime;
                scrollRectComponent.horizontal = false;
            }
            else if (buttonPressed)
            {
                // A held button charges even with no pull.
                mapChangeTimer += Time.deltaTime;
            }
            else if (nextMapScrollVector <= 0)
            {
                // No pull resets the timer and unlocks horizontal scrolling.
                nextMapScrollVector = 0;
                mapChangeTimer = 0;
                scrollRectComponent.horizontal = true;
            }
            else if (mapChangeTimer > 0)
            {
                // A small pull below threshold drains the timer at half speed instead of resetting
                // it.
                mapChangeTimer -= (Time.deltaTime / 2);
            }


            if (!WSingletonePopupController.Instance.IsAnyPopupOpened() && !WDialogueManager.Instance.isAnyDialogueActive())
            {
                if (buttonHighlighted)
                {
                    buttonImage.color = Color.white;
                }
                else
                {
                    // Brightness runs from 0.75 at zero pull to 1.0 at the threshold. For example,
                    // a pull of 6.75 on a 1080-wide screen gives 0.875.
                    buttonImage.color = Color.white * (0.75f + (nextMapScrollVector * 20 / (Screen.width / 4f) * 0.25f));
                }
            }

            if (loadingMapProgress != null)
            {
                // Fill goes from 0 to 1 over loadingTime. With 0.5 s, a timer of 0.25 shows half.
                loadingMapProgress.fillAmount = mapChangeTimer / loadingTime;
            }
            yield return null;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Cleared only by the mouse-up check inside the coroutine.
        buttonPressed = true;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        buttonHighlighted = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        buttonHighlighted = false;
    }
}
