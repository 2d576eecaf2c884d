// Stand-in for the game's web server: answers the methods that WDBWebService posts to
// (GetAllUserData, SaveUserData, SyncPlayerGold, CreateUserWithFbId, GetFBPlayerData,
// SaveFBPlayerData, GetFriendsLevels, CreateNewFBUser) on 127.0.0.1.
// Each player's fields are kept by device id and by Facebook id in a JSON file; gold is owned here.
// Usage: GameServer [port] [datafile]   (or GAMESERVER_PORT / GAMESERVER_DATA; defaults 8085, gameserver.json)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

class Data
{
	public Dictionary<string, JObject> Devices = new Dictionary<string, JObject>();
	public Dictionary<string, JObject> Facebook = new Dictionary<string, JObject>();
	public Dictionary<string, List<string>> LivesFromFriends = new Dictionary<string, List<string>>();
	public Dictionary<string, List<string>> AsksFromFriends = new Dictionary<string, List<string>>();
}

static class Program
{
	static Data data;

	static void Main(string[] args)
	{
		string port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAMESERVER_PORT") ?? "8085";
		string path = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("GAMESERVER_DATA") ?? "gameserver.json";
		data = File.Exists(path) ? JsonConvert.DeserializeObject<Data>(File.ReadAllText(path)) : new Data();

		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Console.WriteLine("GameServer listening on http://127.0.0.1:" + port + "/");
		while (true)
		{
			HttpListenerContext ctx = listener.GetContext();
			string method = ctx.Request.Url.AbsolutePath.Trim('/');
			string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
			string answer;
			try
			{
				JObject reply = Handle(method, JObject.Parse(body));
				ctx.Response.StatusCode = reply == null ? 404 : 200;
				answer = reply == null ? "unknown method" : reply.ToString(Formatting.None);
				File.WriteAllText(path, JsonConvert.SerializeObject(data, Formatting.Indented));
			}
			catch (Exception e)
			{
				ctx.Response.StatusCode = 400;
				answer = e.Message;
			}
			Console.WriteLine(method + " " + body + " -> " + ctx.Response.StatusCode + " " + answer);
			byte[] bytes = Encoding.UTF8.GetBytes(answer);
			ctx.Response.ContentType = "application/json";
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}
	}

	static JObject Handle(string method, JObject req)
	{
		string fbid = (string)req["fbid"] ?? "0";
		string deviceID = (string)req["deviceID"];
		JArray fields = (JArray)(req["playerData"] ?? req["dataToUpdate"]);
		JObject player;
		switch (method)
		{
			case "GetAllUserData":
				return Answer(Player(fbid, deviceID, fields, true), fbid);
			case "SaveUserData":
				Merge(Player(fbid, deviceID, null, false), fields, false);
				return Ok();
			case "SyncPlayerGold":
				player = Player(fbid, deviceID, fields, false);
				int gold = (int)player["Gold"] + int.Parse(Value(fields, "Gold"));
				bool sync = gold >= 0;
				if (sync)
					player["Gold"] = gold;
				JObject reply = Ok();
				reply["Sync"] = sync;
				reply["Gold"] = player["Gold"];
				return reply;
			case "CreateUserWithFbId":
				JObject device = Find(data.Devices, deviceID, fields, true);
				if (!data.Facebook.TryGetValue(fbid, out player))
					data.Facebook[fbid] = player = new JObject();
				player.Merge(device);
				Merge(player, fields, false);
				return Answer(player, fbid);
			case "GetFBPlayerData":
				JObject lists = Ok();
				lists["LivesFromFriends"] = new JArray(Take(data.LivesFromFriends, fbid));
				lists["AsksFromFriends"] = new JArray(Take(data.AsksFromFriends, fbid));
				return lists;
			case "SaveFBPlayerData":
				foreach (JToken f in fields)
				{
					Dictionary<string, List<string>> map = (string)f["Key"] == "LivesFromFriends" ? data.LivesFromFriends : (string)f["Key"] == "AsksFromFriends" ? data.AsksFromFriends : null;
					foreach (string friend in ((string)f["Value"]).Split(',').Where(s => map != null && s != ""))
					{
						if (!map.ContainsKey(friend))
							map[friend] = new List<string>();
						if (!map[friend].Contains(fbid))
							map[friend].Add(fbid);
					}
				}
				return Ok();
			case "GetFriendsLevels":
				int first = (int)req["firstLevel"], last = (int)req["lastLevel"];
				JObject friends = new JObject();
				foreach (string friend in req["friendsList"])
				{
					if (!data.Facebook.TryGetValue(friend, out player))
						continue;
					Dictionary<int, JObject> levels = JsonConvert.DeserializeObject<Dictionary<int, JObject>>((string)player["Levels"] ?? "") ?? new Dictionary<int, JObject>();
					JObject scores = new JObject();
					scores["0"] = levels.Count == 0 ? 0 : levels.Keys.Max();
					foreach (KeyValuePair<int, JObject> level in levels.Where(l => l.Key >= first && l.Key <= last))
						scores[level.Key.ToString()] = level.Value["pointsCollected"];
					friends[friend] = scores;
				}
				return friends;
			case "CreateNewFBUser":
				Find(data.Facebook, fbid, null, false);
				return Ok();
		}
		return null;
	}

	// The player is kept by Facebook id once the device has one ("0" means none), otherwise by device id.
	static JObject Player(string fbid, string deviceID, JArray fields, bool takeGold)
	{
		return fbid != "0" ? Find(data.Facebook, fbid, fields, takeGold) : Find(data.Devices, deviceID, fields, takeGold);
	}

	// An unknown player is registered with the device fields the request carries.
	static JObject Find(Dictionary<string, JObject> map, string id, JArray fields, bool takeGold)
	{
		JObject player;
		if (!map.TryGetValue(id, out player))
		{
			map[id] = player = new JObject();
			player["Gold"] = 0;
			Merge(player, fields, takeGold);
		}
		return player;
	}

	// Stores each Key/Value sent; gold changes only through SyncPlayerGold (or when a player is registered).
	static void Merge(JObject player, JArray fields, bool takeGold)
	{
		foreach (JToken f in fields ?? new JArray())
		{
			if ((string)f["Key"] != "Gold")
				player[(string)f["Key"]] = (string)f["Value"];
			else if (takeGold)
				player["Gold"] = int.Parse((string)f["Value"]);
		}
	}

	static string Value(JArray fields, string key)
	{
		return (string)fields.First(f => (string)f["Key"] == key)["Value"];
	}

	static List<string> Take(Dictionary<string, List<string>> map, string fbid)
	{
		List<string> ids;
		if (!map.TryGetValue(fbid, out ids))
			return new List<string>();
		map.Remove(fbid);
		return ids;
	}

	static JObject Answer(JObject player, string fbid)
	{
		JObject reply = (JObject)player.DeepClone();
		reply["FBID"] = fbid;
		reply["Request"] = true;
		return reply;
	}

	static JObject Ok()
	{
		JObject reply = new JObject();
		reply["Request"] = true;
		return reply;
	}
}
