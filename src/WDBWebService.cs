/*
 * Sends player, device and social data to a JSON web service and feeds the replies back into
 * WPlayer and Player. Each public method builds a dictionary of request fields, often using
 * DynamoDictionaryFormat to turn them into Key/Value entries. It then yields on UtilDoWWWRequest,
 * which posts the JSON and hands an error flag and the response text to a callback. Most callbacks
 * run that text through UtilIsRequestSuccsses to read the Request flag and the parsed fields. Code
 * after each yield runs only once the request callback has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.Purchasing;

public class WDBWebService : MonoBehaviour
{
	/// <summary>
	/// The base address comes from the WEBSERVICE_URL environment variable, with a fixed fallback.
	/// Method names are appended directly, so the base must end with a slash.
	/// </summary>
	static string webServiceUrl = Environment.GetEnvironmentVariable("WEBSERVICE_URL") ?? "http://webservice.example/";

	static WDBWebService instance;
	static object _lock = new object();
	/// <summary>
	/// Set from OnDestroy. Once it is true, Instance returns null for the rest of the run, so no
	/// new object is created after any instance has been destroyed.
	/// </summary>
	private static bool applicationIsQuitting = false;

	private enum HttpRequestType
	{
		POST,
		GET
	}

	protected WDBWebService() { } // guarantee this will be always a singleton only - can't use the constructor!

	/// <summary>
	/// Reuses an instance already in the scene. If more than one exists, it returns whichever one
	/// FindObjectOfType found. If none exists, it creates a named GameObject with this component
	/// and marks it DontDestroyOnLoad so it outlives scene changes.
	/// </summary>
	public static WDBWebService Instance
	{
		get
		{
			if (applicationIsQuitting)
			{
				return null;
			}
			lock(_lock)
			{
				if (instance == null)
				{
					instance = (WDBWebService)FindObjectOfType(typeof (WDBWebService));
					if (FindObjectsOfType(typeof(WDBWebService)).Length > 1)
					{
						return instance;
					}

					if (instance == null)
					{
						GameObject singleton = new GameObject();
						instance = singleton.AddComponent<WDBWebService>();
						singleton.name = "(singleton) "+ typeof(WDBWebService).ToString();
						DontDestroyOnLoad(singleton);
					}
				}
				return instance;
			}
		}
	}

	/// <summary>
	/// Runs when any instance is destroyed, including at exit, and makes Instance return null from
	/// then on.
	/// </summary>
	public void OnDestroy()
	{
		applicationIsQuitting = true;
	}

	/// <summary>
	/// Starts the coroutine on the singleton rather than on this component, so the save is tied to
	/// the persistent object's lifetime. WSavePlayerData adds entries to dataToSave.
	/// </summary>
	public void SavePlayerData(Dictionary<string, string> dataToSave, string log = "")
	{
		Instance.StartCoroutine(WSavePlayerData(dataToSave, log));
	}

	/// <summary>
	/// The caller's callback runs first. A spend is then recorded only when gold is negative and
	/// the server confirmed the sync: gold -30 records RecordGoldSpend(30, product). Positive
	/// amounts and failed syncs record nothing.
	/// </summary>
	public void SyncPlayerGold(int gold, string product, Action<bool, bool>actionToDo = null)
	{
		StartCoroutine(WSyncPlayerGold(gold, (connect, sync) => 
		{
			if (actionToDo != null)
				actionToDo(connect, sync);
			
			if (gold < 0 && sync)
			{
				WPlayer.RecordGoldSpend(gold * -1, product);
			}
		}));
	}

	public void WGetFBPlayerData()
	{
		StartCoroutine(WGetFBPlayerDataCoroutine());
	}

	/// <summary>
	/// On a reply whose Request flag is true, passes all parsed fields to WPlayer.SetLivesLists.
	/// Errors and timeouts are only logged.
	/// </summary>
	public IEnumerator WGetFBPlayerDataCoroutine()
	{
		Dictionary<string, object> dicTemp = new Dictionary<string, object>();
		dicTemp.Add("fbid", WPlayer.myFBUser.fbID);
		yield return StartCoroutine(UtilDoWWWRequest(HttpRequestType.POST, "GetFBPlayerData", dicTemp, (wwwError, wwwData) =>
		{
			if (wwwError)
			{
				WDebug.LogWarning("www WGetFBPlayerData error. error data: " + wwwData);
			}
			else
			{
				Dictionary<string, object> returnData = new Dictionary<string, object>();
				if (UtilIsRequestSuccsses(wwwData, out returnData))
				{
					
					WPlayer.SetLivesLists(returnData);

					WDebug.Log("www data: " + wwwData);
				}
			}
		}, 5f));
	}

	public void WSaveFBPlayerData(Dictionary<string, string> dataToSave)
	{
		StartCoroutine(WSaveFBPlayerDataCoroutine(dataToSave));
	}

	public void WGetFriendsLevels(int currentChapter=0)
	{
		WDebug.LogWarning("WGetFriendsLevels");
		StartCoroutine(WGetFriendsLevelsCoroutine(currentChapter));
	}



	/// <summary>
	/// A chapter of 0 means the chapter is derived from the number of stored level scores. That
	/// chapter's start and end levels are sent together with the friend list.
	/// </summary>
	public IEnumerator WGetFriendsLevelsCoroutine(int currentChapter)
	{

		if (currentChapter == 0)
		{
			currentChapter = WPlayer.GetChapterNumber(WPlayer.GetLevelScores().Count);
		}
		
		// GetChapters() is indexed by chapter number, so an unknown chapter throws here, before
		// any request is sent.
		int startLevel = WPlayer.GetChapters()[currentChapter].startLevel;
		int endLevel = WPlayer.GetChapters()[currentChapter].endLevel;
		WDebug.Log("startLevel = " + startLevel);
		WDebug.Log("endLevel = " + endLevel);

		Dictionary<string, object> dicTemp = new Dictionary<string, object>();
		dicTemp.Add("firstLevel", startLevel);
		dicTemp.Add("lastLevel", endLevel);
		dicTemp.Add("friendsList", WPlayer.GetFBFriendsUsingAppList());
		List<string> friendIds = WPlayer.GetFBFriendsUsingAppList();
		WDebug.Log("GetFBFriendsUsingAppList");
		foreach(string friend in friendIds)
		{
			WDebug.Log("friend = " + friend);
		}
		WDebug.Log("GetFBFriendsUsingAppList = " + WPlayer.GetFBFriendsUsingAppList());
		yield return StartCoroutine(UtilDoWWWRequest(HttpRequestType.POST, "GetFriendsLevels", dicTemp, (wwwError, wwwData) =>
		{
			WDebug.Log("www data: " + wwwData);
			if (wwwError)
			{
				
				WDebug.LogWarning("www GetFriendsLevels error. error data: " + wwwData);
			}
			else
			{
				WDebug.LogWarning("GetFriendsLevels");
				// Unlike the other calls, this reply is not checked for a Request flag. The
				// chapter is marked as loaded first, then the text is parsed into string keys that
				// map to int-to-int dictionaries.
				WPlayer.loadedSegmentsForFriendsLevels.Add(currentChapter);
				var jresult = Newtonsoft.Json.JsonConvert.DeserializeObject(wwwData);

				Dictionary<string, Dictionary<int, int>> alloweFbIDLevels = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, Dictionary<int, int>>>(jresult.ToString());
				WPlayer.SetFriendsLevelScores(alloweFbIDLevels);
			}
		}, 5f));
	}

	

	public IEnumerator WSaveFBPlayerDataCoroutine(Dictionary<string, string> dataToSave)
	{
		List<Dictionary<string, string>> saveData = DynamoDictionaryFormat<string>(dataToSave);
		Dictionary<string, object> dicTemp = new Dictionary<string, object>();
		dicTemp.Add("fbid", WPlayer.myFBUser.fbID);
		dicTemp.Add("dataToUpdate", saveData);
		yield return StartCoroutine(UtilDoWWWRequest(HttpRequestType.POST, "SaveFBPlayerData", dicTemp, (wwwError, wwwData) =>
		{
			if (wwwError)
			{
				WDebug.LogWarning("www WSaveFBPlayerData error. error data: " + wwwData);
			}
			else
			{
				Dictionary<string, object> returnData = new Dictionary<string, object>();
				if (UtilIsRequestSuccsses(wwwData, out returnData))
				{
					WDebug.Log("www data: " + wwwData);
				}
			}
		}, 5f));
	}

	/// <summary>
	/// Starts from the currently loaded Player, and a successful reply updates its fields.
	/// returnPlayerCallback runs after the request in every case, so on an error or timeout it
	/// receives that Player unchanged.
	/// </summary>
	public IEnumerator WGetPlayerData(Action<Player> returnPlayerCallback)
	{
		Dictionary<string, string> deviceData = GetPlayerDeviceData();
		List<Dictionary<string, string>> saveData = DynamoDictionaryFormat<string>(deviceData);
		Dictionary<string, object> dicTemp = new Dictionary<string, object>();
		dicTemp.Add("deviceID", SystemInfo.deviceUniqueIdentifier);
		dicTemp.Add("fbid", WPlayer.myFBUser.fbID);
		dicTemp.Add("playerData", saveData);

		Player returnPlayer = default(Player);
		returnPlayer = Player.GetCurrentLoadedUser();
		WDebug.Log("TEST GetCurrentLoadedUser = " + Newtonsoft.Json.JsonConvert.SerializeObject(returnPlayer));
		yield return StartCoroutine(UtilDoWWWRequest(HttpRequestType.POST, "GetAllUserData", dicTemp, (wwwError, wwwData) =>
		{
			WDebug.Log("www data: " + wwwData);
			if (wwwError)
			{
				WDebug.LogWarning("www WSGetPlayerData error. error data: " + wwwData);
			}
			else
			{
				Dictionary<string, object> returnData = new Dictionary<string, object>();
				if (UtilIsRequestSuccsses(wwwData, out returnData))
				{
					returnPlayer.UpdatePlayerDataFromDictionary(returnData);

					WDebug.Log("www data from user: " + wwwData);
				}

			}
		}, 5f));
		returnPlayerCallback(returnPlayer);
	}

	/// <summary>
	/// Adds LastSaveTime, Platform and Point to the caller's dictionary, which keeps them
	/// afterwards. Dictionary.Add throws on a duplicate key, so the dictionary must not already
	/// contain any of them.
	/// </summary>
	public IEnumerator WSavePlayerData(Dictionary<string, string> dataToSave, string logActionDescription="")
	{
		WDebug.Log("save user data");
		dataToSave.Add("LastSaveTime", WPlayer.lastSaveTime);
		dataToSave.Add("Platform", WUtil.GetPlayingPlatform());
		dataToSave.Add("Point", logActionDescription);
		List<Dictionary<string, string>> saveData = DynamoDictionaryFormat<string>(dataToSave);
		Dictionary<string, object> dicTemp = new Dictionary<string, object>();
		dicTemp.Add("deviceID", SystemInfo.deviceUniqueIdentifier);
		dicTemp.Add("fbid", WPlayer.myFBUser.fbID);
		dicTemp.Add("dataToUpdate", saveData);
		yield return StartCoroutine(UtilDoWWWRequest(HttpRequestType.POST, "SaveUserData", dicTemp, (wwwError, wwwData) =>
		{
			if (wwwError)
			{
				WDebug.LogWarning("www WSSaveUserData error. error data: " + wwwData);
			}
			else
			{
				Dictionary<string, object> returnData = new Dictionary<string, object>();
				if (UtilIsRequestSuccsses(wwwData, out returnData))
				{
					WDebug.Log("www data: " + wwwData);
				}
			}
		}, 5f));
	}

	/// <summary>
	/// Asks the service to create a record for fbid. The outcome is only logged and nothing reaches
	/// the caller.
	/// </summary>
	public IEnumerator WCreateNewFBUser(string fbid)
	{
		Dictionary<string, object> dicTemp = new Dictionary<string, object>();
		dicTemp.Add("fbid", fbid);
		yield return StartCoroutine(UtilDoWWWRequest(HttpRequestType.POST, "CreateNewFBUser", dicTemp, (wwwError, wwwData) =>
		{
			if (wwwError)
			{
				WDebug.LogWarning("www CreateNewFBUser error. error data: " + wwwData);
			}
			else
			{
				Dictionary<string, object> returnData = new Dictionary<string, object>();
				if (UtilIsRequestSuccsses(wwwData, out returnData))
				{
					WDebug.Log("www data: " + wwwData);
				}
			}
		}, 5f));
	}

	/// <summary>
	/// Works like WGetPlayerData, but also sends the level scores and garden as strings, and uses
	/// the given fbid instead of the current user's ID.
	/// </summary>
	public IEnumerator CreateUserWithFbId(string fbid, Action<Player> returnPlayerCallback)
	{
		Dictionary<string, string> deviceData = GetPlayerDeviceData();
		deviceData.Add("Levels", WPlayer.GetLevelScoresToString());
		deviceData.Add("Garden", WPlayer.GetGardenToString());


		List<Dictionary<string, string>> saveData = DynamoDictionaryFormat<string>(deviceData);
		WDebug.Log("Levels = " + WPlayer.GetLevelScoresToString());
		WDebug.Log("Garden = " + WPlayer.GetGardenToString());
		Dictionary<string, object> dicTemp = new Dictionary<string, object>();
		dicTemp.Add("deviceID", SystemInfo.deviceUniqueIdentifier);
		dicTemp.Add("fbid", fbid);
		dicTemp.Add("playerData", saveData);

		Player returnPlayer = default(Player);
		returnPlayer = Player.GetCurrentLoadedUser();

		yield return StartCoroutine(UtilDoWWWRequest(HttpRequestType.POST, "CreateUserWithFbId", dicTemp, (wwwError, wwwData) =>
			{


				if (wwwError)
				{

					WDebug.LogWarning("www CreateUserWithFbId error. error data: " + wwwData);
				}
				else
				{
					WDebug.Log("usao u else za CreateUserWithFbId");
					Dictionary<string, object> returnData = new Dictionary<string, object>();
					if (UtilIsRequestSuccsses(wwwData, out returnData))
					{
						returnPlayer.UpdatePlayerDataFromDictionary(returnData);
						WDebug.Log("CreateUserWithFbId www data: " + wwwData);
					}
				}
			}, 5f));
		returnPlayerCallback(returnPlayer);
	}

	/// <summary>
	/// actionToDo gets two flags. dbConnect is true whenever the request itself succeeded. sync is
	/// true only when the reply passes UtilIsRequestSuccsses and carries a Sync field that converts
	/// to true.
	/// </summary>
	public IEnumerator WSyncPlayerGold(int gold, Action<bool, bool> actionToDo)
	{
		Dictionary<string, string> deviceData = GetPlayerDeviceData();
		// Uses the indexer rather than Add because GetPlayerDeviceData already stored the local
		// gold under this key; this replaces it with the amount being synced.
		deviceData["Gold"] = gold.ToString();

		List<Dictionary<string, string>> saveData = DynamoDictionaryFormat<string>(deviceData);
		Dictionary<string, object> dicTemp = new Dictionary<string, object>();
		dicTemp.Add("deviceID", SystemInfo.deviceUniqueIdentifier);
		dicTemp.Add("fbid", WPlayer.myFBUser.fbID);
		dicTemp.Add("playerData", saveData);

		Dictionary<string, bool> result = new Dictionary<string, bool>();
		bool sync = false;
		bool dbConnect = false;
		yield return StartCoroutine(UtilDoWWWRequest(HttpRequestType.POST, "SyncPlayerGold", dicTemp, (wwwError, wwwData) =>
		{
			if (wwwError)
			{
				WDebug.LogWarning("www SyncPlayerGold error. error data: " + wwwData);
			}
			else
			{
				dbConnect = true;
				WDebug.Log("www data: " + wwwData);
				Dictionary<string, object> returnData = new Dictionary<string, object>();
				object syncDataObj;
				if (UtilIsRequestSuccsses(wwwData, out returnData) &&returnData.TryGetValue("Sync", out syncDataObj))
				{
					sync = Convert.ToBoolean(syncDataObj);

					object goldObj;
					// When the reply carries a Gold field, it overwrites the local gold amount.
					if (returnData.TryGetValue("Gold", out goldObj))
					{
						WPlayer.SetPlayerGold(Convert.ToInt32(goldObj));
					}
				}
			}
		}, 5f));
		result.Add("Connection", dbConnect);
		result.Add("Sync", sync);

		// Runs even on an error or timeout, where both flags stay false.
		actionToDo(dbConnect, sync);

	}

	/// <summary>
	/// Builds a fresh dictionary on each call, with every value as a string, so callers can add to
	/// it or overwrite entries without affecting later calls.
	/// </summary>
	public Dictionary<string, string> GetPlayerDeviceData()
	{
		Dictionary<string, string> dicTemp = new Dictionary<string, string>();
		dicTemp.Add("DeviceModel", SystemInfo.deviceModel);
		dicTemp.Add("DeviceName", SystemInfo.deviceName);
		dicTemp.Add("DeviceType", SystemInfo.deviceType.ToString());
		dicTemp.Add("DeviceID", SystemInfo.deviceUniqueIdentifier);
		dicTemp.Add("Gold", WPlayer.GetPlayerGold().ToString());
		dicTemp.Add("Potions", WPlayer.GetPlayerPotions().ToString());
		dicTemp.Add("Lives", WPlayer.GetPlayerLives().ToString());
		dicTemp.Add("Booster1", WPlayer.GetPlayerBoostersString(1));
		dicTemp.Add("Booster2", WPlayer.GetPlayerBoostersString(2));
		dicTemp.Add("Booster3", WPlayer.GetPlayerBoostersString(3));
		dicTemp.Add("LastSaveTime", WPlayer.lastSaveTime);
		dicTemp.Add("Last5LivesTime", WPlayer.last5LivesTime);
		dicTemp.Add("OperatingSystem", SystemInfo.operatingSystem);
		dicTemp.Add("Platform", Application.platform.ToString());
		dicTemp.Add("AppVersion", Application.version);
		dicTemp.Add("Language", Application.systemLanguage.ToString());
		return dicTemp;
	}

	/// <summary>
	/// Converts a map into the list shape the service expects, so {Gold: 5} becomes [{Key: Gold,
	/// Value: 5}]. An empty map gives an empty list. Every value must be non-null because ToString
	/// is called on it.
	/// </summary>
	public List<Dictionary<string, string>> DynamoDictionaryFormat<T>(Dictionary<string, T> data)
	{
		List<Dictionary<string, string>> entries = new List<Dictionary<string, string>>();
		foreach (KeyValuePair<string, T> kvp in data)
		{
			Dictionary<string, string> entry = new Dictionary<string, string>();
			entry.Add("Key", kvp.Key);
			entry.Add("Value", kvp.Value.ToString());
			entries.Add(entry);
		}
		return entries;
	}

	/// <summary>
	/// Produces the same shape for list values. The key is wrapped in a one-element list so both
	/// fields are List&lt;string&gt;: {Items: [a, b]} becomes [{Key: [Items], Value: [a, b]}]. The
	/// value list is stored by reference.
	/// </summary>
	public List<Dictionary<string, List<string>>> DynamoDictionaryFormatList(Dictionary<string, List<string>> data)
	{
		List<Dictionary<string, List<string>>> entries = new List<Dictionary<string, List<string>>>();
		foreach (KeyValuePair<string, List<string>> kvp in data)
		{
			Dictionary<string, List<string>> entry = new Dictionary<string, List<string>>();
			entry.Add("Key", new List<string>() { kvp.Key});
			entry.Add("Value", kvp.Value);
			entries.Add(entry);
		}
		return entries;
	}

	/// <summary>
	/// Encoding.ASCII replaces any non-ASCII character in the serialized JSON with '?'.
	/// </summary>
	byte[] UtilGetDataFromJson(Dictionary<string, object> data)
	{
		string json = Cylevex.MiniJSON.Json.Serialize(data);
		return System.Text.Encoding.ASCII.GetBytes(json);
	}
	/// <summary>
	/// Writes one byte per char, keeping codes 0–127 and turning the rest into '?', so "né" gives
	/// 'n' followed by '?' and the output length equals the string length.
	/// </summary>
	public static byte[] UtilStringToAscii(string s)
	{
		byte[] retval = new byte[s.Length];
		for (int ix = 0; ix < s.Length; ++ix)
		{
			char ch = s[ix];
			if (ch <= 0x7f) retval[ix] = (byte)ch;
			else retval[ix] = (byte)'?';
		}
		return retval;
	}
	Dictionary<string, string> UtilGetHttpHeaderJson()
	{
		Dictionary<string, string> dicTemp = new Dictionary<string, string>();
		dicTemp.Add("Content-Type", "application/json");
		return dicTemp;
	}


	/// <summary>
	/// GET appends a slash and sends no body, while POST sends a JSON body with a JSON content
	/// header. The loop polls once per frame, adding Time.deltaTime, and gives up once the total
	/// exceeds limitTime; at 60 frames per second a 5-second limit is about 300 frames. The
	/// callback receives (true, "") on a timeout, (true, error text) on a transport error, or
	/// (false, body) on success. The request is disposed before the callback runs.
	/// </summary>
	IEnumerator UtilDoWWWRequest(HttpRequestType requestType, string wwwMethod, Dictionary<string, object> dataToSend, Action<bool, string> actionToDo, float limitTime = 60.0f)
	{
		string url = string.Empty;
		float timer = 0.0f;
		bool isWWWFail = false;
		string resultData = string.Empty;
		WWW www = (requestType == HttpRequestType.GET) ? new WWW(url = webServiceUrl + wwwMethod + "/") : new WWW(url = webServiceUrl + wwwMethod, UtilGetDataFromJson(dataToSend), UtilGetHttpHeaderJson());
		while (!www.isDone)
		{
			if (timer > limitTime)
			{
				// www timed out!
				isWWWFail = true;
				break;
			}
			timer += Time.deltaTime;
			yield return null;
		}
		if (!isWWWFail)
		{
			if (www.error != null)
			{
				isWWWFail = true;
				resultData = www.error;
			}
			else
			{
				resultData = www.text;
			}
		}
		www.Dispose();
		actionToDo(isWWWFail, resultData);
	}

	/// <summary>
	/// Parses the text into a generic object, then re-parses its string form into a dictionary, and
	/// returns the Request field converted to bool. returnData holds every field whenever Request
	/// exists and is empty otherwise. Null or empty text, and any exception (which is logged), give
	/// false.
	/// </summary>
	bool UtilIsRequestSuccsses(string data, out Dictionary<string, object> returnData)
	{
		bool result = false;
		returnData = new Dictionary<string, object>();
		if (!String.IsNullOrEmpty(data))
		{
			try
			{
				var jresult = Newtonsoft.Json.JsonConvert.DeserializeObject(data);
				Dictionary<string, object> responseData = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, object>>(jresult.ToString());
				if (responseData.ContainsKey("Request"))
				{
					result = Convert.ToBoolean(responseData["Request"]);
					returnData = responseData;
				}
			}
			catch (Exception e)
			{
				WDebug.LogWarning("WWW Request exception: " + e.Message);
			}
		}
		return result;
	}
}
