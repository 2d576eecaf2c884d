/*
 * Wraps a WAFacebook implementation (a WFacebookMobile) in a scene-wide singleton component that
 * forwards login, sharing, request and event calls to it. It also turns the profile stored in
 * WAFacebook.facebookData into game state. GetFBData starts a coroutine that matches the signed-in
 * Facebook id against the stored player, switching to or creating a database player. That
 * coroutine then fills WPlayer.myFBUser's name and picture, builds the friend and invitable-friend
 * WFBUser lists, and flags them as loaded. Pictures download in GetUserImage, with a random avatar
 * on error. Instance finds or creates the single component and returns null once OnDestroy has set
 * the quitting flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine.UI;
using System.Linq;

public class WSingletoneFacebook : MonoBehaviour
{
	private static WSingletoneFacebook _instance;
    /// <summary>
    /// Every login, request, sharing and logging method on this class only forwards to this object.
    /// </summary>
    WAFacebook facebook = new WFacebookMobile();

	/// <summary>
	/// Instances come from the scene or from AddComponent in Instance, not from new.
	/// </summary>
	protected WSingletoneFacebook()
    {
        // protected constructor
    }

	public void StartInit()
	{
		facebook.StartInit();
	}


#region IsFbInitialized

	public bool IsFbInitialized()
	{
		return facebook.IsFbInitialized();
    }

#endregion

    public void testCorutine() {
        facebook.test();
    }

	public IEnumerator test ()
	{
		WDebug.Log ("test korutina");
		// Logs and resumes one frame later; testy runs it as a coroutine.
		yield return null;
	}
	public void testy ()
	{
		StartCoroutine (test ());
	}


	public void GetFBData()
	{
		// The coroutine reads WAFacebook.facebookData as it is when it runs. Without an "id"
		// entry, fbID becomes "default".
		StartCoroutine(GetFBDataCoroutine());
	}

    /// <summary> For testing of new facebook code
    /// removal code.
    /// </summary>
	public void StartTestFb()
	{
        // Fills the WPlayer collections with fixed ids, sets both loaded flags and opens the
        // send-lives popup, without contacting Facebook.
        WPlayer.myFBUser.fbID = "10000000000000001";

            WPlayer.listFBFriendsUsingApp.Add("123",new WFBUser("123", "123", string.Empty, false, null, null, 0));
            WPlayer.listFBFriendsUsingApp.Add("456", new WFBUser("456", "456", string.Empty, false,null, null, 0));
            WPlayer.listFBFriendsUsingApp.Add("789", new WFBUser("789", "789", string.Empty, false, null, null, 0));
            WPlayer.listFBFriendsUsingApp.Add("147",new WFBUser("147", "147", string.Empty, false, null, null, 0));
            WPlayer.listFBFriendsUsingApp.Add("258", new WFBUser("258", "258", string.Empty, false, null, null, 0));
            WPlayer.listFBFriendsUsingApp.Add("369", new WFBUser("369", "369", string.Empty, false, null, null, 0));
            WPlayer.listFBFriendsUsingApp.Add("321", new WFBUser("321", "321", string.Empty, false, null, null, 0));
            WPlayer.listFBFriendsUsingApp.Add("654", new WFBUser("654", "654", string.Empty, false, null, null, 0));
            WPlayer.listFBFriendsUsingApp.Add("987", new WFBUser("987", "987", string.Empty, false, null, null, 0));
            WPlayer.listFBFriendsUsingApp.Add("963", new WFBUser("963", "963", string.Empty, false, null, null, 0));
            WPlayer.listFBFriendsUsingApp.Add("852", new WFBUser("852", "852", string.Empty, false, null, null, 0));
            WPlayer.listFBFriendsUsingApp.Add("741", new WFBUser("741", "741", string.Empty, false, null, null, 0));

            WPlayer.listInvitableFBUFriends.Add(new WFBUser("123", "123", string.Empty, false, null, null, 0));
            WPlayer.listInvitableFBUFriends.Add(new WFBUser("456", "456", string.Empty, false, null, null, 0));
            WPlayer.listInvitableFBUFriends.Add(new WFBUser("789", "789", string.Empty, false, null, null, 0));
            WPlayer.listInvitableFBUFriends.Add(new WFBUser("741", "741", string.Empty, false, null, null, 0));
            WPlayer.listInvitableFBUFriends.Add(new WFBUser("852", "852", string.Empty, false, null, null, 0));
            WPlayer.listInvitableFBUFriends.Add(new WFBUser("963", "963", string.Empty, false, null, null, 0));


            WPlayer.listFBLivesFromFriends.Add("123");
            WPlayer.listFBLivesFromFriends.Add("456");



            WAFacebook.invitableFriendsLoaded = true;
            
            WPlayer.listFBAsksFromFriends.Add("123");
            WAFacebook.cylevexFriendsLoaded = true;


            // Shown only after both loaded flags are set, so the popup finds the friend lists
            // marked ready.
            WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupSendLives, new object[] { 0 });
	}

    public IEnumerator TestGetFBData() {
        WDebug.Log("TestGetFBData");
        Player playerFromDb = default(Player);
        WPlayer.myFBUser.fbID = "10000000000000001";
        // Waits for the web service to finish; the callback stores the returned player, which is
        // then passed as both arguments to SetWPlayerClass.
        yield return StartCoroutine(WDBWebService.Instance.CreateUserWithFbId("10000000000000001", (returnPlayer) =>
        {
            playerFromDb = returnPlayer;
        }));
        Player.SetWPlayerClass(playerFromDb, playerFromDb);

    }


    string GetListInString(List<string> ids) {
        // Joins with no trailing comma, for example ["1","2"] gives "1,2", and an empty list gives
        // "".
        return string.Join(",", ids.ToArray());
    }

    public void TestSendLives()
    {
        WDebug.Log("TestSendLives");
        WPlayer.myFBUser.fbID = "456";
        List<string> FBFriendsWhoPlayGame = new List<string>
        {
            "10000000000000001",
            "123",
            "789",
            "147",
            "258"

        };
        Dictionary<string, string> dictionary = new Dictionary<string, string>
        {
              {"LivesFromFriends",GetListInString(FBFriendsWhoPlayGame)}
        };
        // Saves a single "LivesFromFriends" field holding the joined id list for the fbID set
        // above.
        WDBWebService.Instance.WSaveFBPlayerData(dictionary);
    }
    public void TestGetLives()
    {
        WDebug.Log("TestGetLives");
        WPlayer.myFBUser.fbID = "10000000000000001";
        WDBWebService.Instance.WGetFBPlayerData();
    }

    /// <summary>
    /// Three cases follow on the stored fbID. Stored "555" with a signed-in id of "777" switches
    /// accounts, stored "0" or "" creates a user, and stored "777" takes neither branch.
    /// </summary>
    private IEnumerator GetFBDataCoroutine()
    {
		WDebug.Log ("GetFBDataCoroutine");
		object value = string.Empty;
		object objectFbId = string.Empty;

		if (WAFacebook.facebookData.TryGetValue("id", out objectFbId))
		{
			string fbid = objectFbId.ToString();
                    // if not empty, user can be logged in this profile or on another
			if (!WPlayer.myFBUser.fbID.Equals(fbid) && !WPlayer.myFBUser.fbID.Equals("0") && !WPlayer.myFBUser.fbID.Equals(string.Empty))
			{
				// The DB fetch that follows asks for the account that signed in, not the old one.
				WPlayer.myFBUser = new WFBUser(fbid, string.Empty, string.Empty,false, null, null, 0);
				var playerFromDb = default(Player);
				yield return StartCoroutine (WDBWebService.Instance.WGetPlayerData((returnPlayer) =>
					{
						playerFromDb = returnPlayer;
					}));
                        // b.1. if user already exists in DB, log back to that profile
                        // code located in method after DB operation is complete (because FB comes slowlier then DB returns)

				playerFromDb.fbID = fbid;
				// The database player carries the Facebook id before it replaces the game's player
				// data, so the stored account and the signed-in one agree.
				Player.SetWPlayerClass(playerFromDb, playerFromDb);
				// Records the account switch under the key "switchingFBUsers" with no payload.
				WSaveLoad.Instance.SaveData ("switchingFBUsers", null);

				WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupInfo, new System.Object[]{WLocalization.Get ("success"), WLocalization.Get ("fb_connected")});

			}
			else if (WPlayer.myFBUser.fbID.Equals("0") || WPlayer.myFBUser.fbID.Equals(string.Empty)) // b.2. or create new user from FB data
			{
				WDebug.Log ("FIRST FB LOGIN; fbid = " + fbid);

                WPlayer.myFBUser.fbID = fbid;

				var playerFromDb = default(Player);
				// Starts from the currently loaded user, so if the creation callback is never
				// invoked, SetWPlayerClass receives the local player.
				playerFromDb = Player.GetCurrentLoadedUser();
				yield return StartCoroutine (WDBWebService.Instance.CreateUserWithFbId(fbid, (returnPlayer) =>
					{
						playerFromDb = returnPlayer;
					}));
				
                Player.SetWPlayerClass(playerFromDb,playerFromDb);
				WSaveLoad.Instance.SaveData ("firstFBLogin", null);

				WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupInfo, new System.Object[]{WLocalization.Get ("success"), WLocalization.Get ("fb_connected")});

			}
			// Reached after either branch and also when the ids already matched, so fbID always
			// equals the signed-in id here.
			WPlayer.myFBUser.fbID = fbid;
		}
        else {
            // "default" is neither "0" nor empty, so a later run that has a real id takes the
            // account-switch branch.
            WPlayer.myFBUser.fbID = "default";
        }
        // The loading popup closes here, before the name, picture and friends are processed. Those
        // steps need no database round trip, though the picture download continues afterwards.
        WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupLoading);
        WDebug.Log ("PROSAO KRITICAN FB DEO, nakon ovog dela mogu da vratim kontrolu igracu");
        WDebug.Log("FB LOGIN done;  WPlayer.myFBUser.fbID = " + WPlayer.myFBUser.fbID);
		if (WAFacebook.facebookData.TryGetValue("first_name", out value))
		{
			WPlayer.myFBUser.fbName = value.ToString();
		}
		else
		{
			WPlayer.myFBUser.fbName = "default";
		}

		WDebug.Log ("WPlayer.myFBUser.fbID = " + WPlayer.myFBUser.fbID);
		WDebug.Log ("WPlayer.myFBUser.fbName = " + WPlayer.myFBUser.fbName);
            //dobavljanje slike

		object tempImgRaw = 0;
		// The casts require the nested picture and data maps to be Dictionary<string, object>; any
		// other stored type throws InvalidCastException.
		if (WAFacebook.facebookData.TryGetValue("picture", out tempImgRaw))
		{
			var tempImgHeader = ((Dictionary<string, object>)WAFacebook.facebookData["picture"]);
			object tempHelp = 0;
			if (tempImgHeader.TryGetValue("data", out tempHelp))
			{
				var fbImageData = ((Dictionary<string, object>)tempImgHeader["data"]);
				WPlayer.myFBUser.imageUrl = fbImageData["url"].ToString();
				// The download runs on its own coroutine, and this method does not wait for it.
				StartCoroutine(GetUserImage());
			}
			else
			{
				WPlayer.myFBUser.profilePictureSprite = WAFacebook.GetRandomAvatarImage();
			}
		}
		else
		{
			WPlayer.myFBUser.profilePictureSprite = WAFacebook.GetRandomAvatarImage();
		}
       
            //PRIJATELJI KOJA IGRAJU
		object objFriends = 0;
		if (WAFacebook.facebookData.TryGetValue("friends", out objFriends))
		{
			var friendsPage = ((Dictionary<string, object>)WAFacebook.facebookData["friends"]);
			objFriends = 0;
			if (friendsPage.TryGetValue("data", out objFriends))
			{
				var friends = ((List<object>)friendsPage ["data"]);

				// Counts only the entries in this page's data list, so an empty list gives 0 even
				// when the response also carries a summary total.
				WAFacebook.numberOfFbFriends = friends.Count;
				WAFacebook.cylevexFriendsLoaded = true;
				// StartCoroutine runs a coroutine up to its first yield at once, and
				// GetFacebookFriendData does all its work before its only yield. The friend list
				// is therefore filled when this call returns.
				LoadFacebookFriendsData(friends);
			}
		}

            //PRIJATELJI KOJA NE IGRAJU
		object objInvFriends = 0;
		if (WAFacebook.facebookData.TryGetValue("invitable_friends", out objInvFriends))
		{
			var invitableFriendsPage = ((Dictionary<string, object>)WAFacebook.facebookData["invitable_friends"]);
			objInvFriends = 0;

			if (invitableFriendsPage.TryGetValue("data", out objInvFriends))
			{
				var friends = ((List<object>)invitableFriendsPage ["data"]);
				LoadFacebookInvitableFriendsData(friends);
				WDebug.Log ("invitable friends - true - " + friends.Count);
			}
			else
			{
				WDebug.Log ("tryget data failed");
			}


		}
		else
		{
			WDebug.Log ("invitable friends - false");
		}

		// Set even when no invitable data was found, so nothing waiting on the flag is left
		// pending.
		WAFacebook.invitableFriendsLoaded = true;

		// Clears pending requests through the wrapped implementation once the profile has been
		// processed.
		DeleteAllRequests();

		// Ends after one fixed-update step.
		yield return new WaitForFixedUpdate ();

    }

    /// <summary>
    /// For testing 
    /// </summary>
	public void TestLoadFacebookInvitableFriends()
    {
        string facbookDataPage1 = "{\"id\":\"10000000000000001\",\"first_name\": \"Alex\",\"email\":\"alex@mail.example\"," +
            "\"picture\": {\"data\": {\"is_silhouette\": false,\"url\": " +
            "\"https://images.example/avatar1.jpg\"}}," +
          "\"friends\": {\"data\": [],\"summary\": {\"total_count\": 238}},\"invitable_friends\": {\"data\": [" +

          "{\"first_name\": \"Sam\",\"id\": \"INVITABLE_FRIEND_TOKEN_PLACEHOLDER\",\"picture\": {\"data\": " +
          "{\"is_silhouette\": false,\"url\": \"https://images.example/avatar2.jpg\"}}}" +

          "],\"paging\": {\"cursors\": {\"before\": \"CURSOR_PLACEHOLDER\",\"after\": " +
          "\"CURSOR_PLACEHOLDER\"},\"next\": \"https://graph.facebook.com/v2.8/10000000000000001/invitable_friends?access_token=ACCESS_TOKEN_PLACEHOLDER&pretty=0&fields=first_name%2Cid%2Cpicture.type%28square%29&limit=1&after=CURSOR_PLACEHOLDER\"}" +
          "}}";


        // Newtonsoft parses the fixed sample. The code proceeds only when WAFacebook.facebookData
        // has an "invitable_friends" entry, but the friends themselves are read from the parsed
        // sample.
        var sampleData = JsonConvert.DeserializeObject<Dictionary<string, object>>(facbookDataPage1);
		object objInvFriends = 0;
		if (WAFacebook.facebookData.TryGetValue("invitable_friends", out objInvFriends))
		{
			var invitableFriendsPage = ((Dictionary<string, object>)sampleData ["invitable_friends"]);
			objInvFriends = 0;

			if (invitableFriendsPage.TryGetValue("data", out objInvFriends))
			{
				var friends = ((List<object>)invitableFriendsPage ["data"]);
				LoadFacebookInvitableFriendsData(friends);
				WDebug.Log ("invitable friends - true - " + friends.Count);
			}
            else
            {
                WDebug.Log ("tryget data failed");
            }


		}
        else
        {
            WDebug.Log ("invitable friends - false");
        }

		WAFacebook.invitableFriendsLoaded = true;

    }

    /// <summary>
    /// Starting creation of object of type WFBUser for facebook 
    /// friends who play the game (FB data is received from FB Api)
    /// </summary>
    /// <param name="friends"></param>
    private void LoadFacebookFriendsData( List<object>  friends)
    {
        StartCoroutine(GetFacebookFriendData(friends));   
    }

    /// <summary>
    /// Starting creation of object of type WFBUser for facebook 
    /// friends who !play the game (FB data is received from FB Api)
    /// </summary>
    /// <param name="invitableFriends"></param>
    private void LoadFacebookInvitableFriendsData(List<object> invitableFriends)
    {
		
        StartCoroutine(GetFacebookInvitableFriendsData(invitableFriends));
    }

    /// <summary>
    /// Creating object of type WFBUser for facebook 
    /// friends who play the game (FB data is received from FB Api)
    /// </summary>
    /// <param name="friends"></param>
    private IEnumerator GetFacebookFriendData(List<object> friends)
    {
  		// The first pass resets tempFriendsLevels and gives each friend id an empty level map.
  		// Dictionary.Add throws if the same id appears twice. The id string it builds ends with a
  		// comma, for example "1,2,".
  		WAFacebook.tempFriendsLevels = new Dictionary<string, Dictionary<int, int>>();
        string fbCylevexFriendsForDB = string.Empty;

		foreach(object value in friends )
		{
			var fb = ((Dictionary<string, object>)value);
			fbCylevexFriendsForDB += fb ["id"].ToString () + ",";
			WAFacebook.tempFriendsLevels.Add(fb ["id"].ToString (),new Dictionary<int, int>());
		}

        string fbID = string.Empty;
        string fbName = string.Empty;
        string fbPicture = string.Empty;
        foreach (var value in friends)
        {
            var fb = ((Dictionary<string, object>)value);    
            // Each friend needs id, first_name and picture.data.url; a missing key throws
            // KeyNotFoundException and stops the remaining friends.
            fbID = fb["id"].ToString();
            fbName = fb["first_name"].ToString();
            var fbPictureWrap = ((Dictionary<string, object>)fb["picture"]);
            var fbImageData = ((Dictionary<string, object>)fbPictureWrap["data"]);
            fbPicture = fbImageData["url"].ToString();
            // The random avatar shows until GetUserImage replaces it with the downloaded picture.
            WFBUser newFBFriend = new WFBUser(fbID, fbName, fbPicture, false, WAFacebook.GetRandomAvatarImage(), null, 0);

            StartCoroutine(GetUserImage(newFBFriend));
            WPlayer.listFBFriendsUsingApp.Add(fbID, newFBFriend);

        }

        WAFacebook.cylevexFriendsLoaded = true;
        // Requested only after every friend has been added to listFBFriendsUsingApp.
        WDBWebService.Instance.WGetFriendsLevels(0);
        yield return new WaitForFixedUpdate ();
    }



    /// <summary>
    /// Creating object of type WFBUser for facebook 
    /// friends who !play the game (FB data is received from FB Api)
    /// </summary>
    /// <param name="fbWokainvitableFriends"></param>
    private IEnumerator GetFacebookInvitableFriendsData(List<object> fbWokainvitableFriends)
    {
		// Parses the same fields as the playing friends but starts no picture download. Entries
		// are appended to listInvitableFBUFriends, which is not cleared here.
		WDebug.Log ("LoadFacebookInvitableFriendsData");
        string fbID = string.Empty;
        string fbName = string.Empty;
        string fbPicture = string.Empty;
		foreach (var value in fbWokainvitableFriends)
        {
            var fb = ((Dictionary<string, object>)value);    
            fbID = fb["id"].ToString();
            fbName = fb["first_name"].ToString();
            var fbPictureWrap = ((Dictionary<string, object>)fb["picture"]);
            var fbImageData = ((Dictionary<string, object>)fbPictureWrap["data"]);
            fbPicture = fbImageData["url"].ToString();

			WFBUser newFBFriendNotInGame = new WFBUser(fbID, fbName, fbPicture, false, WAFacebook.GetRandomAvatarImage(), null, 0);
            WPlayer.listInvitableFBUFriends.Add(newFBFriendNotInGame);

        }
		yield return new WaitForFixedUpdate ();
    }


	public IEnumerator StartLoadingInvitableFriendImages (List<WFBUser> friends)
	{
		// Downloads one image at a time, each waiting for the previous one, and skips friends
		// whose picture already loaded.
		for (int i = 0; i < friends.Count; i++)
		{
			if (friends [i].isImageLoaded)
			{
				continue;
			}
			WFBUser fbuser = friends [i];
			yield return StartCoroutine (GetUserImage (fbuser));
		}
	}

	public void StartLoading1FriendImage (WFBUser friend)
	{
		StartCoroutine (StartLoading1FriendImageCoroutine (friend));
	}

	public IEnumerator StartLoading1FriendImageCoroutine (WFBUser friend)
	{
		// Nothing is fetched for a friend whose picture is already in place.
		if (friend.isImageLoaded)
		{	
			yield break;
		}
		yield return StartCoroutine (GetUserImage (friend));
	}

    /// <summary>
    /// Creating corutine for loading user image that is used in game
    /// </summary>
	IEnumerator GetUserImage(WFBUser fbuser = null)
    {
		// With no argument, the current player's own picture is loaded.
		WDebug.Log ("GetUserImage");
		bool currentUser = false;
		if (fbuser == null) {
			fbuser = WPlayer.myFBUser;
			currentUser = true;
		} 
        WWW wwwImage = new WWW(fbuser.imageUrl);

		yield return wwwImage;
		// On error, isImageLoaded stays false, so a later call through the loading methods tries
		// the download again.
		if (wwwImage.error != null)
		{
			fbuser.profilePictureSprite = WAFacebook.GetRandomAvatarImage();
			WDebug.Log ("GetRandomAvatarImage");
		}
		else
		{				
			// The sprite covers the whole texture, for example a 50x50 image gives Rect(0, 0, 50,
			// 50). The default Vector2 puts the pivot at the bottom-left corner.
			fbuser.profilePictureSprite = Sprite.Create (wwwImage.texture, new Rect (0, 0, wwwImage.texture.width, wwwImage.texture.height), new Vector2 ());
			fbuser.isImageLoaded = true;

			WDebug.Log ("VELICINA SLIKE SA FB " + wwwImage.bytes.Length);
		}			
        // Releases the request's resources once the sprite or avatar is set.
        wwwImage.Dispose();
    }



    /// <summary>
    /// Call login on FB
    /// </summary>
    public void CallFBLogIn()
    {
        facebook.CallFBLogin();
    }

	/// <summary>
	/// Call logout on FB
	/// </summary>
	public void CallFBLogOut()
    {
		facebook.CallFbLogout();
    }

    /// <summary>
    /// Informs if successfuly logged on Facebook
    /// </summary>
    /// <returns>Bool</returns>
    public bool IsFbLoggedIn()
	{
		return facebook.IsFbLoggedIn();
	}

    /// <summary>
    /// Auxiliary method for sharing links
    /// </summary>
    /// <param name="title">Link we want to share</param>
	public void ShareLink(string title)
	{
		facebook.ShareLink(title);
    }

	public void EventLog(string eventName, float value, Dictionary<string, object> eventParameters)
	{
		facebook.EventLog(eventName, value, eventParameters);
	}
    /// <summary>
    /// Sending WRequesting data from Facebook
    /// </summary>
    /// <param name="ids">list of facebook friends that are available for data request</param>
	public void InviteFriends(List<string> ids)
	{
		facebook.InviteFriends(ids);
	}

    /// <summary>
    /// Sending WRequesting data from Facebook
    /// </summary>
    /// <param name="friendsIDs">list of facebook friends that are available for data request</param>
    public void SendLifeToFriends(string[] friendsIDs, bool ask = false)
    {
		facebook.SendLifeToFriends(friendsIDs,ask);
    }

	public void SendLifeToOneFriend(string id)
    {
		facebook.SendLifeToOneFriend(id);
    }

    /// <summary>
    /// Sending WRequesting data from Facebook
    /// </summary>
    /// <param name="friendsIDs">list of facebook friends that are available for data request</param>
	public void SendAskForLifeToFriends(string[] friendsIDs)
    {
		facebook.SendAskForLifeToFriends(friendsIDs);
    }

	public void SendKeyRequestToFriends()
	{
		facebook.SendKeyRequestToFriends();
	}


	public void SendKeyToOneFriend(string id)
	{
		facebook.SendKeyToOneFriend(id);
	}



    /// <summary>
    /// Informs facebook friend passed the level in which a player is playing
    /// </summary>
    /// <param name="ids">Facebook ids</param>
    public void FriendPassed(List<string> ids)
    {
		facebook.FriendPassed(ids);
    }



    /// <summary>
    /// Auxiliary method for deleting all postRequest that are availalbe for friends
    /// </summary>
    public void DeleteAllRequests()
    {		
		facebook.DeleteAllRequests();
    }

    /// <summary>
    /// Auxiliary method for loading all facebook data such as nema of a possibble friends, friends count 
    /// Depends on what permissions the properties are
    /// </summary>
    public void LoadAllFacebookData()
    {
        // Passes null to the wrapped loader.
        facebook.LoadAllFacebookData(null);
    }


    /// <summary>
    /// Called only when Instance creates a new object, not for a component already in the scene.
    /// </summary>
    protected virtual void Initialize()
	{

	}

	public static WSingletoneFacebook Instance
	{

		get
		{
			// The flag is static and never reset, so after OnDestroy every later access returns
			// null.
			if (applicationIsQuitting)
			{
				WDebug.LogWarning("[Singleton] Instance '" + typeof(WSingletoneFacebook) +
					"' already destroyed on application quit." +
					" Won't create again - returning null.");
				return null;
			}
			lock (_lock)
			{
				if (_instance == null)
				{
					// The scene is searched first, and only when nothing is found is a new object
					// created. When more than one exists, the error is logged and the first one
					// found is returned without DontDestroyOnLoad.
					_instance = (WSingletoneFacebook)FindObjectOfType(typeof(WSingletoneFacebook));

					if (FindObjectsOfType(typeof(WSingletoneFacebook)).Length > 1)
					{
						WDebug.LogError("[Singleton] Something went really wrong " +
							" - there should never be more than 1 singleton!" +
							" Reopening the scene might fix it.");
						return _instance;
					}

					if (_instance == null)
					{
						GameObject singleton = new GameObject();
						singleton.name = "(singleton) " + typeof(WSingletoneFacebook).ToString();
						_instance = singleton.AddComponent<WSingletoneFacebook>();
						_instance.Initialize();
						// Keeps the created object alive across scene loads, so the cached
						// _instance stays valid.
						DontDestroyOnLoad(singleton);
						WDebug.Log("[Singleton] An instance of " + typeof(WSingletoneFacebook) +
							" has been created with DontDestroyOnLoad.");
					}
					else
					{
						WDebug.Log("[Singleton] Using instance already created: " +
							_instance.gameObject.name);
					}
				}
				if (_instance == null)
				{
					WDebug.Log ("Facebook instanca vraca null");
				}
				return _instance;
			}
		}
	}


	public void OnDestroy()
	{
		WDebug.Log ("facebook on destroy called");
		// Any destroyed instance sets the flag, not only the one being destroyed at application
		// quit.
		applicationIsQuitting = true;
	}

	private static object _lock = new object();
	private static bool applicationIsQuitting = false;
}
