/*
 * Shows one friend's name and picture inside a scrolling list. A picture load starts when the box
 * comes into view, and the box then polls about once a second until the friend record reports the
 * picture loaded. Visibility is judged every frame from the box's and its parent's vertical
 * positions added together. alreadyBeenHere lets the load request fire once per visit, and
 * clearing it from outside allows another request on the next visible frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class WFriendBox : MonoBehaviour
{
    public WFBUser friend;

    public Text friendName;
    public Image image;
    float timer;
    bool isImgForThisBoxLoaded = false;
    public bool isVisible;
    public bool alreadyBeenHere = false;
    bool alreadyBeenHereEver = false;
    void Start()
    {
        SetFriendBox();
        timer = 0;
        CheckIsImageLoaded();
    }

    void SetFriendBox()
    {
        friendName.text = friend.fbName;

        image.sprite =  friend.isImageLoaded ?  friend.profilePictureSprite : null;
    }

    void Update()
    {
        CheckVisibility();
        CheckAndStartImageLoading();
        CheckAndSetLoadedImage();
    }

    void CheckVisibility()
    {
        // For example, a parent at y = -300 and a box at y = 100 add up to -200, which is within
        // ±220, so the box counts as visible.
        if (transform.parent.GetComponent<RectTransform>().localPosition.y + GetComponent<RectTransform>().localPosition.y >
            220)
        {
            isVisible = false;
        }
        else if (transform.parent.GetComponent<RectTransform>().localPosition.y + GetComponent<RectTransform>().localPosition.y <
            -220)
        {
            isVisible = false;
        }
        else
        {
            isVisible = true;
        }
    }

    void CheckAndStartImageLoading()
    {
        if (!alreadyBeenHere && isVisible && gameObject.activeSelf)
        {
            alreadyBeenHere = true;

            // On a repeat visit the loaded flag is cleared, so polling starts again and the sprite
            // is set again.
            if (alreadyBeenHereEver)
            {
                isImgForThisBoxLoaded = false;
            }
                

            alreadyBeenHereEver = true;
                WSingletoneFacebook.Instance.StartLoading1FriendImage(friend);
        }
    }

    void CheckAndSetLoadedImage()
    {
        if (!isImgForThisBoxLoaded)
        {
            if (timer > 1)
            {
                CheckIsImageLoaded();
                timer = 0;
            }
            timer += Time.deltaTime;
        }
    }

    void CheckIsImageLoaded()
    {
        if (friend != null && friend.isImageLoaded)
        {
            isImgForThisBoxLoaded = true;

            gameObject.SetActive(false);
            gameObject.SetActive(true);


            gameObject.transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = friend.profilePictureSprite;
        }
    }
}
