/*
 * Wraps the Facebook Unity SDK for the game: initialization, login, sharing, app events, deep
 * links, and app-request dialogs for invites, lives and keys. StartInit drives initialization, and
 * its callback dispatches to the abstract OnLoggedIn, OnNotLoggedIn or OnInitializationFailed that
 * a subclass supplies. Each request method opens an FB.AppRequest dialog whose result goes through
 * appRequestCallback. That method then calls a per-feature callback with the data captured when
 * the dialog was opened. Those callbacks update WPlayer lists and save comma-joined ids through
 * WDBWebService, while profile payloads are kept in the static facebookData shared by all
 * instances.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using System;
using Cylevex.MiniJSON;
using System.Linq;

/// <summary>
/// Subclasses supply login, profile loading and sharing; this base holds the shared SDK plumbing
/// and, as a MonoBehaviour, receives Unity's OnApplicationPause message.
/// </summary>
public abstract class WAFacebook : MonoBehaviour {
	
	public static bool invitableFriendsLoaded;
	/// <summary>
	/// Set false after an interactive login attempt; the subclass shows connection error popups
	/// only while it is false.
	/// </summary>
	protected bool automaticLogin;
	public delegate void myAppRequestDelegate(object data); // define a delegate for Request callbacks
	/// <summary>
	/// Last profile payload handed to LoadAllFacebookData, shared across all instances.
	/// </summary>
	public static Dictionary<string, object> facebookData;
	public static int numberOfFbFriends = 0;
	public static bool cylevexFriendsLoaded = false;
	public static Dictionary<string, Dictionary<int,int>> tempFriendsLevels;

	static Dictionary<string, int> DictFriends;

	private static InitDelegate initDelegate;
	
	#region abstract methods
	protected abstract void OnLoggedIn();
	
	protected abstract void OnNotLoggedIn();

	protected abstract void OnInitializationFailed();

	protected abstract void SetProfileNameAndFriendData(IGraphResult result);

	public abstract void CallFBLogin();
	#endregion
	
	protected abstract void ShareLinkInternal(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, 
	                                          FacebookDelegate<IShareResult> callback = null);

	/// <summary>
	/// On a later call the SDK is already initialized, so only the activation event is sent and no
	/// login hook runs.
	/// </summary>
	public void StartInit()
	{
		if (!FB.IsInitialized) {
			// Initialize the Facebook SDK
			FB.Init(InitCallback, OnHideUnity, null);

		} else {
			// Already initialized, signal an app activation App Event
			FB.ActivateApp();
		}
	}
	
	/// <summary>
	/// Runs once FB.Init completes; each branch calls exactly one of the three abstract hooks, so
	/// the subclass gets to set up friends data even when init fails.
	/// </summary>
	void InitCallback ()
	{
		if (FB.IsInitialized) {
			FB.ActivateApp();
			if (FB.IsLoggedIn) {
				OnLoggedIn();
			} else {
				OnNotLoggedIn();
			}
			
		} else {
			OnInitializationFailed();
		}
	}
	
	/// <summary>
	/// Called by the SDK when its UI covers the game; timeScale 0 freezes time-based updates until
	/// the game is shown again and it is set back to 1.
	/// </summary>
	void OnHideUnity (bool isGameShown)
	{
		if (!isGameShown) {
			// Pause the game - we will need to hide
			Time.timeScale = 0;

		} else {
			// Resume the game - we're getting focus again
			Time.timeScale = 1;
		}
	}
	
	public bool IsFbInitialized()
	{
		if (FB.IsInitialized) {
			return true;
		} else {
			return false;
		}
	}
	
	#region FB Load data

	public void LoadAllFacebookData(Dictionary<string, object> dataDict = null)
	{
		WDebug.Log("LoadAllFacebookData");
		// A null argument keeps the previously stored payload; the load itself is delegated to
		// WSingletoneFacebook.
		if (dataDict != null) {
			facebookData = dataDict;
		}

		WSingletoneFacebook.Instance.GetFBData();
	}

	public void test()
	{
		WDebug.Log("usao u void test");
		WSingletoneFacebook.Instance.testy();
	}
	
	/// <summary>
	/// Random.Range with int bounds excludes the upper bound, so the index always falls inside the
	/// avatar array.
	/// </summary>
	public static Sprite GetRandomAvatarImage()
	{
		WDebug.Log("FB no picture data");
		return WQuests.Instance.avatarImages[UnityEngine.Random.Range(0, WQuests.Instance.avatarImages.Length)];
	}
	
	private void LoadReceivedLivesAndAsks()
	{
	}
	#endregion

	/// <summary>
	/// True only when the SDK is both initialized and logged in; an uninitialized SDK reports false
	/// without reading IsLoggedIn.
	/// </summary>
	public bool IsFbLoggedIn()
	{
		if (FB.IsInitialized) {
			if (FB.IsLoggedIn) {
				return true;
			} else {
				return false;
			}
		} else {
			return false;
		}
	}
	
	public void CallFbLogout()
	{
		FB.LogOut();
	}
	
	/// <summary>
	/// Requests the three read permissions profile, email and friends; the SDK reports back through
	/// LoginReadPermissionCallback.
	/// </summary>
	protected void LogInWithPublishPermissions()
	{
		WDebug.Log("LogInWithPublishPermissions()");
		List<string> permissions = new List<string>();
		permissions.Add("public_profile");
		permissions.Add("email");
		permissions.Add("user_friends");
		FB.LogInWithReadPermissions(permissions, LoginReadPermissionCallback);
	}
	
	/// <summary>
	/// Success is judged from the SDK state rather than the result object, so a cancelled or failed
	/// login both hide the loading popup and show the connection-problem popup.
	/// </summary>
	protected void LoginReadPermissionCallback(ILoginResult result)
	{
		automaticLogin = false;
		if (IsFbLoggedIn()) {
			OnLoggedIn();
		} else {
			WDebug.Log("User cancelled login");


			WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupLoading);
			WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupInfo, new object[] {
					WLocalization.Get("failed"),
					WLocalization.Get("connection_problem")
			});
		}
	}
	
	#region Share Link
	/// <summary>
	/// The title argument goes into the description slot, with a fixed content title, link and
	/// image; the subclass decides whether the share dialog actually opens.
	/// </summary>
	public void ShareLink(string title)
	{
		ShareLinkInternal(new Uri("https://share.example/app-link"),"Cylevex Cylevex", title, 	new Uri("https://cdn.example/share_image.jpg"),
		                  new FacebookDelegate<IShareResult>(callbackShare)
		                  );
	}
	
	/// <summary>
	/// Only failures and cancellations are logged; a completed share takes no action.
	/// </summary>
	protected void callbackShare(IShareResult result)
	{
		if (!String.IsNullOrEmpty(result.Error)) {
			WDebug.Log("Share fail");
		} else if (result.ResultDictionary != null) {
			// Share succeeded without postID
			object rawObject;
			if (result.ResultDictionary.TryGetValue("cancelled", out rawObject)) {
				WDebug.Log("Request cancelled");
			} else {
			}

		}
	}
	
	#endregion
	
	/// <summary>
	/// Events logged before initialization are dropped, not queued.
	/// </summary>
	public void EventLog(string eventName, float value, Dictionary<string, object> eventParameters)
	{
		if (FB.IsInitialized)
			FB.LogAppEvent(eventName, value, eventParameters);
	}


	#region Helpers
	/// <summary>
	/// Maps a locale code of the form language_REGION to a Unity language; any unlisted code,
	/// including null, falls back to English. For example "fr_CA" gives French and "pl_PL" gives
	/// English.
	/// </summary>
	protected SystemLanguage GetLanguageFromFB(string languageFromString)
	{
		switch (languageFromString) {
		case "en_GB":
			return SystemLanguage.English;
		case "en_IN":
			return SystemLanguage.English;
		case "en_PI":
			return SystemLanguage.English;
		case "en_UD":
			return SystemLanguage.English;
		case "en_US":
			return SystemLanguage.English;
		case "es_CL":
			return SystemLanguage.Spanish;
		case "es_CO":
			return SystemLanguage.Spanish;
		case "es_ES":
			return SystemLanguage.Spanish;
		case "es_LA":
			return SystemLanguage.Spanish;
		case "es_MX":
			return SystemLanguage.Spanish;
		case "es_VE":
			return SystemLanguage.Spanish;
		case "de_DE":
			return SystemLanguage.German;
		case "fr_CA":
			return SystemLanguage.French;
		case "fr_FR":
			return SystemLanguage.French;
		case "id_ID":
			return SystemLanguage.Indonesian;
		case "ja_JP":
			return SystemLanguage.Japanese;
		case "ja_KS":
			return SystemLanguage.Japanese;
		case "ko_KR":
			return SystemLanguage.Korean;
		case "pt_BR":
			return SystemLanguage.Portuguese;
		case "pt_PT":
			return SystemLanguage.Portuguese;
		case "ru_RU":
			return SystemLanguage.Russian;
		case "sr_RS":
			return SystemLanguage.SerboCroatian;
		case "da_DK":
			return SystemLanguage.Danish;
		case "it_IT":
			return SystemLanguage.Italian;
		case "uk_UA":
			return SystemLanguage.Ukrainian;
		case "be_BY":
			return SystemLanguage.Belarusian;
		case "nl_NL":
			return SystemLanguage.Dutch;
		case "nl_BE":
			return SystemLanguage.Dutch;
		case "sv_SE":
			return SystemLanguage.Swedish;
		default:
			return SystemLanguage.English;
		}
	}
	#endregion
	#region Request mess

	/// <summary>
	/// Unity calls this on pause and resume; only a resume (pauseStatus false) records an
	/// activation, initializing the SDK first when needed so the event is still sent.
	/// </summary>
	public void OnApplicationPause (bool pauseStatus)
	{
		if (!pauseStatus) {
			if (FB.IsInitialized) {
				FB.ActivateApp();
			} else {
				//Handle FB.Init
				FB.Init( () => {FB.ActivateApp();} );
			}
		}
	}
	#endregion

	#region My App Link
	
	/// <summary>
	/// Both app-link handlers serialize the result dictionary back to JSON so WDeepLinksController
	/// parses the same text whatever the source; an error stops before any deep link is handled.
	/// </summary>
	public void GetAppLinkData(IAppLinkResult result)
	{
		if (result.Error != null) {
			WDebug.LogError(result.Error);
			return;
		}
		
		if (result.ResultDictionary != null) {
			string appData = Json.Serialize(result.ResultDictionary);
			WDebug.LogWarning("FB appData: " + appData);
			
			WDeepLinksController.DeserializeDeepLink(appData);
		}
	}
	
	/// <summary>
	/// Used for the deferred link fetched on login; differs from GetAppLinkData only in its log
	/// text.
	/// </summary>
	public void GetDeferredAppAppLinkData(IAppLinkResult result)
	{
		if (result.Error != null) {
			WDebug.LogError(result.Error);
			return;
		}
		
		if (result.ResultDictionary != null) {
			string appData = Json.Serialize(result.ResultDictionary);
			WDebug.LogWarning("FB DeferredApp appData: " + appData);
			
			WDeepLinksController.DeserializeDeepLink(appData);
		}
	}
	
	private void GetFacebookAppLinkData()
	{
		FB.GetAppLink(GetAppLinkData);
	}
	
	#endregion
	
	/// <summary>
	/// Hides the loading popup before showing the info popup, so a pending login spinner does not
	/// stay over the error.
	/// </summary>
	protected void ShowErrorConnectingToFacebook()
	{
		
		WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupLoading);
		WSingletonePopupController.Instance.ShowPopup(WSingletonePopupController.PopupType.PopupInfo, new object[] {
				WLocalization.Get("failed"),
				WLocalization.Get("connection_problem")
		});
	}
	
	/// <summary>
	/// The success callback gets data only when the dialog result has a "request" key; cancel,
	/// error, a null dictionary or any other result record nothing.
	/// </summary>
	public void appRequestCallback(IAppRequestResult result, myAppRequestDelegate callback, object data)
	{
		if (result.Error != null) {
			WDebug.LogError(result.Error);
			return;
		}
		
		if (result.ResultDictionary != null) {
			
			
			foreach (KeyValuePair<string, object> pair in result.ResultDictionary) {
				
				WDebug.Log(pair.Key + " - " + pair.Value);
				
			}
			
			object rawObject;
			
			// The cancelled check comes first, so a result carrying both keys counts as cancelled.
			if (result.ResultDictionary.TryGetValue("cancelled", out rawObject)) {
				WDebug.Log("Request cancelled");
			} else if (result.ResultDictionary.TryGetValue(
			              "request",
			              out rawObject)) {
				
				// data is whatever the opener captured when showing the dialog; each callback
				// casts it back to the type its opener passed, so the two must stay in step.
				callback(data);
				
				WDebug.Log("Request sent: " + callback);
			} else {
				WDebug.Log("Request something else " + result.RawResult);
				
				return;
			}
		}
	}
	#region Invite Your Friends
	
	/// <summary>
	/// The dialog is opened and the popups hidden at once, without waiting for the player's choice;
	/// the friend list travels through as the callback data.
	/// </summary>
	public void InviteFriends(List<string> friendsIDs)
	{
		FB.AppRequest(
			"Come and play Cylevex Cylevex with me!",
			friendsIDs, null, null, null, string.Empty, "Viola's Quest",
			delegate (IAppRequestResult result) {appRequestCallback(result, InviteFriendsCallback, friendsIDs);
			});

		WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupLoading);
		WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupInviteFriends);
	}
	
	public void InviteFriendsCallback(object o)
	{
		// The cast must match the List<string> that InviteFriends passes.
		List<string> recievedIDs = (List<string>)o;

		//call to server to banned new sended invites
		WPlayer.BannedInviteAdd(recievedIDs);
	}
	#endregion
	
	#region Send Lives To Friends

	
	/// <summary>
	/// ask only selects the callback: answering friends who asked also clears their asks. Both
	/// paths send the same message and hide both popups right away.
	/// </summary>
	public void SendLifeToFriends(string[] friendsIDs, bool ask)
	{
		if (ask) {
			FB.AppRequest(
				"Here is a life",
				friendsIDs, null, null, null, string.Empty, "Viola's Quest",
				delegate(IAppRequestResult result) {appRequestCallback(result, SendLifeToFriendsWhoAskedCallback, friendsIDs);});
		} else {
			
			FB.AppRequest(
				"Here is a life",
				friendsIDs, null, null, null, string.Empty, "Viola's Quest",
				delegate(IAppRequestResult result) {appRequestCallback(result, SendLifeToFriendsCallback, friendsIDs);});
		}

		WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupLoading);
		WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupSendLives);
	}


	/// <summary>
	/// Records the recipients as already sent a life and saves them under LivesFromFriends; for ids
	/// {"11","22"} the saved value is "11,22".
	/// </summary>
	private void SendLifeToFriendsCallback(object o)
	{
		string[] recievedIDs = (string[])o;
		WPlayer.BannedSendLivesAdd(recievedIDs.ToList());
		Dictionary<string, string> dict = new Dictionary<string, string>();
		dict.Add("LivesFromFriends", GetListInString(recievedIDs));
		WDBWebService.Instance.WSaveFBPlayerData(dict);
		
		
	}
	
	
	/// <summary>
	/// Same steps as SendLifeToFriendsCallback plus removal of the recipients from the pending
	/// asks.
	/// </summary>
	private void SendLifeToFriendsWhoAskedCallback(object o)
	{
		string[] recievedIDs = (string[])o;
		WPlayer.BannedSendLivesAdd(recievedIDs.ToList());
		WPlayer.AsksFromFriendsRemove(recievedIDs.ToList());
		Dictionary<string, string> dict = new Dictionary<string, string>();
		dict.Add("LivesFromFriends", GetListInString(recievedIDs));
		WDBWebService.Instance.WSaveFBPlayerData(dict);
		
		
	}
	#endregion
	
	#region Send Lives To friends
	
	/// <summary>
	/// Uses the Open Graph SEND overload with a single recipient; the lone id string is the
	/// callback data.
	/// </summary>
	public void SendLifeToOneFriend(string id)
	{			
		FB.AppRequest(
		WLocalization.GetWithoutCaps("good_luck"),

			OGActionType.SEND, 
			"YOUR_SEND_LIFE_OBJECT_ID", 
			new string[]{id}, string.Empty, "Cylevex Cylevex",
			delegate(IAppRequestResult result) {appRequestCallback(result, SendLifeToOneFriendCallback, id);});
		
		return;
	}
	/// <summary>
	/// Wraps the single id in a list so it goes through the same ban and save steps as the
	/// multi-friend path.
	/// </summary>
	private void SendLifeToOneFriendCallback(object o)
	{
		string recievedIDs =(string)o;
		
		
		List<string> friendsToIncrease = new List<string>{recievedIDs};
		WPlayer.BannedSendLivesAdd(friendsToIncrease );
		
		Dictionary<string, string> dict = new Dictionary<string, string>();
		dict.Add("LivesFromFriends", GetListInString(friendsToIncrease.ToArray()));
		WDBWebService.Instance.WSaveFBPlayerData(dict);
		
		
		
		
		
	}
	#endregion
	#region Ask from your friends for lives
	
	public void SendAskForLifeToFriends(string[] friendsIDs)
	{			
		
		FB.AppRequest(
			"Please send me a life",
			friendsIDs, null, null, null, string.Empty, "Viola's Quest",
			delegate(IAppRequestResult result) {appRequestCallback(result, SendAskForLifeToFriendsCallback, friendsIDs);});

		WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupLoading);
		WSingletonePopupController.Instance.HidePopup(WSingletonePopupController.PopupType.PopupSendLives);
	}
	
	
	/// <summary>
	/// Saved under AsksFromFriends rather than LivesFromFriends, and added to the ask ban list
	/// instead of the send ban list.
	/// </summary>
	private void SendAskForLifeToFriendsCallback(object o)
	{
		string[] recievedIDs = (string[])o;
		
		
		WPlayer.BannedAskForLivesAdd(recievedIDs.ToList());
		
		Dictionary<string, string> dict = new Dictionary<string, string>();
		dict.Add("AsksFromFriends", GetListInString(recievedIDs));
		WDBWebService.Instance.WSaveFBPlayerData(dict);
		
	}
	#endregion
	#region Send Key Request to friends
	
	/// <summary>
	/// No recipient list is given, so the player picks friends in the dialog; the result itself is
	/// passed as callback data because the chosen ids exist only in its "to" entry.
	/// </summary>
	public void SendKeyRequestToFriends()
	{

		FB.AppRequest(
			WLocalization.GetWithoutCaps("key_request_desc"),
			OGActionType.ASKFOR, "YOUR_SEND_KEY_OBJECT_ID",null, string.Empty,  "Cylevex Cylevex",
			delegate(IAppRequestResult result) {
				appRequestCallback(result, SendKeyRequestToFriendsCallback, result);}
			);
	}


	/// <summary>
	/// Runs only after appRequestCallback found a "request" key, so the result dictionary is
	/// non-null here.
	/// </summary>
	private void SendKeyRequestToFriendsCallback(object o)
	{
		IAppRequestResult recievedResult = (IAppRequestResult)o;
		
		
		
		
		object reqTo;
		
		// The "to" value is a list or a comma string of ids; any other type counts as no recipients.
		if (recievedResult.ResultDictionary.TryGetValue("to", out reqTo)) {
			string myRecievers = "";
			WDebug.Log("reqTo: " + reqTo);
			//build String from all recievers
			IEnumerable<string> recievers = reqTo is string ? ((string)reqTo).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
				: reqTo is IEnumerable<object> ? ((IEnumerable<object>)reqTo).Select(r => r.ToString()) : null;
			if (recievers == null) {
				//no recievers!
				WDebug.Log("There is no players selected");
				return;
			} else {
				//recievers selected!
				bool firstFound = false;
				// Joins the ids with commas; firstFound stays false when the sequence is empty,
				// for example a "to" string made only of commas splits into nothing.
				foreach (var reciever in recievers) {
					if (!firstFound) {
						myRecievers += reciever;
						firstFound = true;
					} else {
						myRecievers += "," + reciever;
					}
				}
				
				if (!firstFound) {
					WDebug.Log("There is no players selected");
					return;
				}
			}
			WDebug.Log("Send Gate KEY request succsses");
		} else {
			WDebug.Log("Send Gate KEY request FALSE: empty friends list");
		}
	}
	#endregion
	#region Send Key to one Friend
	
	/// <summary>
	/// Mirrors SendLifeToOneFriend with the key object; its callback takes no further action.
	/// </summary>
	public void SendKeyToOneFriend(string id)
	{
		FB.AppRequest(
			WLocalization.GetWithoutCaps("good_luck_key"),

			OGActionType.SEND, 
			"YOUR_SEND_KEY_OBJECT_ID",  
			new string[]{id}, null,"Cylevex Cylevex",
			delegate(IAppRequestResult result) {appRequestCallback(result, SendKeyToOneFriendCallback, id);}
			);
		
		return;
	}

	protected void SendKeyToOneFriendCallback(object o)
	{
		string recievedIDs = (string)o;

	}
	#endregion

	#region Friend Pass
	
	/// <summary>
	/// Opens the dialog only when online and logged in, otherwise returns silently; no callback
	/// data is needed, so null is passed.
	/// </summary>
	public void FriendPassed(List<string> friendsIDs)
	{			
		if (WUtil.CheckInternetConnectivity()) {
			if (IsFbLoggedIn()) {
				FB.AppRequest(
					"UH - OH!" + WPlayer.myFBUser.fbName + " has just passed you!Play and catch up!",
					friendsIDs, null, null, null, null, "Cylevex Cylevex",
					delegate(IAppRequestResult result) {appRequestCallback(result, FriendPassedCallback, null);});
			}
		}
	}
	
	
	protected void FriendPassedCallback(object o)
	{
	}
	#endregion
	
	#region Delete app request
	private int deleteRequestsRetries; // retries after a failed read of the requests
	public void DeleteAllRequests()
	{
		// Fetches at most 1000 pending requests in one page; each returned id is then deleted by
		// its own Graph call.
		FB.API("/me/apprequests?limit=1000", HttpMethod.GET, DeleteRequestsCallback);
	}
	
	private void DeleteRequestsCallback(IGraphResult result)
	{
		if (result.Error != null) {
			WDebug.LogError(result.Error);
			//Let's just try again, twice at most
			if (deleteRequestsRetries++ < 2) {
				DeleteAllRequests();
			} else {
				deleteRequestsRetries = 0;
			}
			return;
		}
		// A successful read resets the counter so a later call gets fresh retries.
		deleteRequestsRetries = 0;
		
		if (result.ResultDictionary != null) {
			//Check if any requests were returned
			object rawObject = string.Empty;
			
			if (result.ResultDictionary.TryGetValue("data", out rawObject)) {
				
				// The casts assume data is a list whose entries are dictionaries; entries without
				// an id are skipped.
				List<object> listObjects = (List<object>)((IDictionary<string, object>)result.ResultDictionary)["data"];
				
				
				for (int e = 0; e < listObjects.Count; e++) {
					rawObject = string.Empty;
					
					Dictionary<string, object> dictObject = (Dictionary<string, object>)listObjects[e];
					if (dictObject.TryGetValue("id", out rawObject)) {
						DeleteOneRequest(dictObject["id"].ToString());
					}
					
				}
				
				
			}
			
		}
	}

	private void DeleteOneRequest(string requestID)
	{
		// Each delete runs on its own; a failure only logs a warning and is not retried.
		FB.API("/" + requestID, HttpMethod.DELETE, DeleteOneRequestCallback);
	}

	private void DeleteOneRequestCallback(IGraphResult result)
	{
		if (result.Error != null) {
			WDebug.LogWarning("Delete REQ ERROR " + result.Error);
			return;
		}
		
		if (result.ResultDictionary != null) {
			string appData = Json.Serialize(result.ResultDictionary);
			WDebug.LogWarning("Delete REQ OK" + appData);
		}
	}


	#endregion

	/// <summary>
	/// An empty array gives an empty string.
	/// </summary>
	private string GetListInString(string[] ids)
	{
		return String.Join(",", ids);
	}
}
