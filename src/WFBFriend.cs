/*
 * Shows one friend's name and profile picture. MyStart requests the picture when it is not yet
 * loaded, and Update then polls about once a second until the friend record reports it loaded,
 * assigns the sprite and stops polling.
 */
using UnityEngine;
using UnityEngine.UI;

public class WFBFriend : MonoBehaviour
{
    public WFBUser friend;

    public Text friendName;
    public Image image;
    float timer =0;
    bool imageLoaded = false;

	void Update ()
	{
        if (!imageLoaded)
        {
            // The timer is checked before it is advanced, so the first check runs on the first
            // frame after more than one second has built up.
            if (timer > 1)
            {
                CheckIsImageLoaded();
                timer = 0;
            }
            timer += Time.deltaTime;
        }


    }

    public void MyStart()
    {
        imageLoaded = false;
        SetFriendBox();
        timer = 0;
        WDebug.Log("friend = " + friend.fbName + " isImageLoaded = " + friend.isImageLoaded);
        if (!friend.isImageLoaded)
        {
            WDebug.Log("StartLoading1FriendImage");
            WSingletoneFacebook.Instance.StartLoading1FriendImage(friend);
        }
       
    }

    void SetFriendBox()
    {
        WDebug.Log("SetFriendBox");
        friendName.text = friend.fbName;

        image.sprite = friend.isImageLoaded ? friend.profilePictureSprite : null;
    }

    void CheckIsImageLoaded()
    {
        WDebug.Log("CheckIsImageLoaded");
        if (friend != null && friend.isImageLoaded)
        {
            imageLoaded = true;
            WDebug.Log("friend = " + friend.fbName + " isImageLoaded = " + friend.isImageLoaded + "setting image");

            image.sprite = friend.profilePictureSprite;
        }
    }
}
