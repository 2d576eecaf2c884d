/*
 * Mobile implementation of the Facebook hooks: after login it fetches the player's profile plus up
 * to 100 friends and invitable friends in one Graph call and passes the result to
 * LoadAllFacebookData. When the device is offline, the player is not logged in, init failed or the
 * profile call keeps failing, it fills WPlayer's friend list with three fake friends instead.
 * Connection error popups appear only while automaticLogin is false.
 */
using UnityEngine;
using Facebook.Unity;
using System.Collections.Generic;
using System;

public class WFacebookMobile : WAFacebook {
	
	private int profileRetries; // retries of the profile call after this login's first one failed


	public WFacebookMobile ()
	{


	}



	/// <summary>
	/// Friend lists are recreated before the request so data from an earlier login is dropped;
	/// profileRetries is reset so each login gets its own retries. The deferred app link is skipped
	/// in the editors.
	/// </summary>
	protected override void OnLoggedIn ()
	{
		WDebug.Log("on loggin call");
		if (WUtil.CheckInternetConnectivity()) {
			WPlayer.listFBFriendsUsingApp = new Dictionary<string, WFBUser>();
			WPlayer.listInvitableFBUFriends = new List<WFBUser>();
			
			if(Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
			{
				FB.GetAppLink(GetDeferredAppAppLinkData);
			}
			profileRetries = 0;
			FB.API("/me?fields=id,first_name,email,picture.type(square),friends.limit(100).fields(first_name,id,picture.type(square)),invitable_friends.limit(100).fields(first_name,id,picture.type(square))", HttpMethod.GET, SetProfileNameAndFriendData);
		} else {
			if (!automaticLogin) {
				ShowErrorConnectingToFacebook();
			}
			SetRandomFriends();
		}
	}
	
	protected override void OnNotLoggedIn ()
	{
		SetRandomFriends();
		
	}
	
	protected override void OnInitializationFailed ()
	{
		SetRandomFriends();
	}

	protected override void SetProfileNameAndFriendData (IGraphResult result)
	{
		WDebug.Log("SetProfileNameAndFriendData");
		if (result.Error != null) {
			// While online a failed profile call retries at once, twice at most; offline or after that
			// it falls back to fake friends.
			if (WUtil.CheckInternetConnectivity() && profileRetries++ < 2) {
				WDebug.LogError(result.Error);
				FB.API("/me?fields=id,first_name,email,picture.type(square),friends.limit(100).fields(first_name,id,picture.type(square)),invitable_friends.limit(100).fields(first_name,id,picture.type(square))", HttpMethod.GET, SetProfileNameAndFriendData);
			} else {
				if (!automaticLogin) {
					ShowErrorConnectingToFacebook();
				}
				SetRandomFriends();
			}
		} else {
			if (result.ResultDictionary != null) {
				// Copies the result dictionary into a new Dictionary before storing it as the
				// shared payload.
				Dictionary<string, object> data = new Dictionary<string, object>(result.ResultDictionary);
				LoadAllFacebookData(data);
			}
		}
	}
	
	public override void CallFBLogin ()
	{		
		// This loading popup is hidden by each failure path through ShowErrorConnectingToFacebook,
		// or by the login callback on cancel.
		WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupLoading, null);
		// Attemptint to Login To Facebook
		if (WUtil.CheckInternetConnectivity()) {
			if (IsFbInitialized ()) {
				LogInWithPublishPermissions();
			} else {
				ShowErrorConnectingToFacebook();
			}
		} else {
			ShowErrorConnectingToFacebook ();
		}
	}
	
	protected override void ShareLinkInternal (Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, Facebook.Unity.FacebookDelegate<IShareResult> callback = null)
	{
		if (WUtil.CheckInternetConnectivity()) {
			if (IsFbLoggedIn()) {
				// A null callback falls back to callbackShare; when offline or logged out, nothing
				// is shown.
				FB.ShareLink(contentURL, contentTitle, contentDescription, photoURL, callback != null ? callback : new FacebookDelegate<IShareResult> (callbackShare));
			}
		} else {
		}
	}


	/// <summary>
	/// Replaces the friend list with three fake friends with ids myFakeFriend0 to myFakeFriend2,
	/// empty scores, a random avatar and the image flagged as loaded.
	/// </summary>
	public void SetRandomFriends()
	{
		WPlayer.listFBFriendsUsingApp = new Dictionary<string, WFBUser>();
		for (int i = 0; i < 3; i++) {
			Dictionary<int, int> LevelsScores = new Dictionary<int, int>();
			WFBUser userData = new WFBUser("myFakeFriend" + i, GetRandomFriendName(), string.Empty, true, GetRandomAvatarImage(), LevelsScores);
			WPlayer.listFBFriendsUsingApp.Add(userData.fbID, userData);
		}
	}
	
	/// <summary>
	/// Redraws by recursion until the name is not used by any friend already in the list, so the
	/// fake friends get distinct names.
	/// </summary>
	public string GetRandomFriendName()
	{
		string nameFromPool = WGameSettings.fbFakeFriendsNames[UnityEngine.Random.Range(0, WGameSettings.fbFakeFriendsNames.Length)];
		foreach (var friend in WPlayer.listFBFriendsUsingApp) {
			if (friend.Value.fbName == nameFromPool) {
				return GetRandomFriendName();
			}
		}
		return nameFromPool;
	}
}
