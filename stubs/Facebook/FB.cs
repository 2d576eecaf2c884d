// Stands in for the Facebook SDK for Unity (Facebook.Unity.FB): init, sign-in of one local user (env FB_USER picks
// the id, default the first user of stubs/Facebook/fbusers.json), Graph API, app requests, sharing, app links
// (env FB_APP_LINK) and app events. Callbacks run during the call; a failed Graph call answers on the next frame.
// The sign-in is remembered in Application.persistentDataPath, as the SDK keeps its access token on the device; a kept
// sign-in whose user is no longer in the users file still counts as signed in, and Graph refuses it (an expired token).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
	public sealed class FB
	{
		static FacebookUser me;
		static int lastPost;

		FB()
		{
		}

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return me != null; }
		}

		static string SessionFile
		{
			get { return Path.Combine(Application.persistentDataPath, "FacebookSession.txt"); }
		}

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			IsInitialized = true;
			if (File.Exists(SessionFile))
			{
				string id = File.ReadAllText(SessionFile).Trim();
				me = FacebookUsers.Find(id) ?? new FacebookUser { id = id, name = id };
			}
			Debug.Log("FB.Init" + (me != null ? ": signed in as " + me.id + " (" + me.name + ")" : ": not signed in"));
			if (onInitComplete != null)
				onInitComplete();
		}

		public static void ActivateApp()
		{
			Debug.Log("FB.ActivateApp");
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			List<FacebookUser> users = FacebookUsers.Load();
			string id = Environment.GetEnvironmentVariable("FB_USER");
			FacebookUser user = string.IsNullOrEmpty(id) ? users.FirstOrDefault() : users.FirstOrDefault(u => u.id == id);
			FacebookResult result;
			if (user == null)
			{
				result = FacebookResult.Failed("No Facebook user " + id);
			}
			else
			{
				me = user;
				Directory.CreateDirectory(Application.persistentDataPath);
				File.WriteAllText(SessionFile, me.id);
				List<object> granted = new List<object>();
				if (permissions != null)
					granted.AddRange(permissions);
				result = new FacebookResult(new Dictionary<string, object> { { "user_id", me.id }, { "granted_permissions", granted } });
			}
			Debug.Log("FB.LogInWithReadPermissions: " + (user != null ? "signed in as " + me.id + " (" + me.name + ")" : result.Error));
			if (callback != null)
				callback(result);
		}

		public static void LogOut()
		{
			Debug.Log("FB.LogOut" + (me != null ? ": " + me.id : ""));
			me = null;
			File.Delete(SessionFile);
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			FacebookResult result = me != null && FacebookUsers.Find(me.id) != null ? FacebookUsers.Graph(me, query, method)
				: FacebookResult.Failed("An active access token must be used to query information about the current user.");
			if (result.Error != null)
				Debug.Log("FB.API " + method + " " + query + ": " + result.Error);
			if (callback == null)
				return;
			// The game retries a failed call from its callback; answering on the next frame keeps that a retry per frame.
			if (result.Error != null)
				NextFrame.Call(() => callback(result));
			else
				callback(result);
		}

		public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			SendRequest(message, to, title, callback);
		}

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			SendRequest(message, to, title, callback);
		}

		// With no recipients given the dialog would let the player pick: this one picks every friend.
		static void SendRequest(string message, IEnumerable<string> to, string title, FacebookDelegate<IAppRequestResult> callback)
		{
			FacebookResult result;
			if (me == null)
			{
				result = FacebookResult.Failed("Not signed in");
				Debug.Log("FB.AppRequest: " + result.Error);
			}
			else
			{
				List<string> recipients = to != null ? to.ToList() : FacebookUsers.FriendsOf(me, FacebookUsers.Load()).Select(u => u.id).ToList();
				string request = FacebookUsers.SendRequest(me, recipients, message);
				Debug.Log("FB.AppRequest " + request + " from " + me.id + " to [" + string.Join(",", recipients) + "] \"" + title + "\": " + message);
				result = new FacebookResult(new Dictionary<string, object> { { "request", request }, { "to", recipients } });
			}
			if (callback != null)
				callback(result);
		}

		public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
		{
			FacebookResult result;
			if (me == null)
			{
				result = FacebookResult.Failed("Not signed in");
			}
			else
			{
				string post = me.id + "_" + (++lastPost);
				result = new FacebookResult(new Dictionary<string, object> { { "postId", post } });
			}
			Debug.Log("FB.ShareLink " + contentURL + " \"" + contentTitle + "\" \"" + contentDescription + "\" " + photoURL + ": " + (result.Error ?? "posted"));
			if (callback != null)
				callback(result);
		}

		public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
		{
			Dictionary<string, object> link = new Dictionary<string, object>();
			string url = Environment.GetEnvironmentVariable("FB_APP_LINK");
			if (!string.IsNullOrEmpty(url))
				link["url"] = url;
			callback(new FacebookResult(link));
		}

		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
			string line = "FB.LogAppEvent " + logEvent;
			if (valueToSum != null)
				line += " " + valueToSum.Value.ToString(CultureInfo.InvariantCulture);
			if (parameters != null)
				line += " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + Convert.ToString(p.Value, CultureInfo.InvariantCulture))) + "}";
			Debug.Log(line);
		}
	}
}
