// Stands in for Facebook's servers: the people who can sign in and their friends who don't play, their profiles and
// friendships (read from stubs/Facebook/fbusers.json, or the file named by env FB_USERS_FILE), the app requests sent
// between them while this program runs, and the Graph API paths the game asks (/me?fields=..., /me/apprequests, /{id}).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace Facebook.Unity
{
	internal class FacebookUser
	{
		public string id;
		public string name;
		public string email;
		public string picture;
		public List<string> friends = new List<string>();
		public bool plays = true; // false: a friend who doesn't play the game
	}

	internal static class FacebookUsers
	{
		// App requests waiting for their recipients: Graph id "<request>_<recipient>", recipient, sender, message.
		static readonly List<string[]> requests = new List<string[]>();
		static int lastRequest;

		internal static List<FacebookUser> Load()
		{
			return JsonConvert.DeserializeObject<List<FacebookUser>>(File.ReadAllText(UsersFile()));
		}

		static string UsersFile()
		{
			string path = Environment.GetEnvironmentVariable("FB_USERS_FILE");
			if (!string.IsNullOrEmpty(path))
				return path;
			foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
			{
				for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
				{
					string file = Path.Combine(dir.FullName, "stubs", "Facebook", "fbusers.json");
					if (File.Exists(file))
						return file;
				}
			}
			throw new FileNotFoundException("stubs/Facebook/fbusers.json not found (or set FB_USERS_FILE)");
		}

		internal static FacebookUser Find(string id)
		{
			return Load().FirstOrDefault(u => u.id == id);
		}

		// Friendship goes both ways: either one listing the other is enough.
		internal static List<FacebookUser> FriendsOf(FacebookUser user, List<FacebookUser> users)
		{
			return users.Where(u => u.id != user.id && (user.friends.Contains(u.id) || u.friends.Contains(user.id))).ToList();
		}

		internal static string SendRequest(FacebookUser from, IEnumerable<string> to, string message)
		{
			string request = (++lastRequest).ToString();
			foreach (string recipient in to)
				requests.Add(new[] { request + "_" + recipient, recipient, from.id, message });
			return request;
		}

		internal static FacebookResult Graph(FacebookUser me, string query, HttpMethod method)
		{
			string path = query;
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			int q = query.IndexOf('?');
			if (q >= 0)
			{
				path = query.Substring(0, q);
				foreach (string pair in query.Substring(q + 1).Split('&'))
				{
					int eq = pair.IndexOf('=');
					if (eq > 0)
						parameters[pair.Substring(0, eq)] = Uri.UnescapeDataString(pair.Substring(eq + 1));
				}
			}
			string[] parts = path.Trim('/').Split('/');
			string id = parts[0] == "me" ? me.id : parts[0];
			List<FacebookUser> users = Load();

			if (parts.Length == 1 && method == HttpMethod.DELETE)
			{
				int removed = requests.RemoveAll(r => r[0] == id && r[1] == me.id);
				if (removed == 0)
					return FacebookResult.Failed("Unsupported delete request: no object " + id);
				return new FacebookResult(new Dictionary<string, object> { { "success", true } });
			}
			if (parts.Length == 1 && method == HttpMethod.GET)
			{
				FacebookUser user = users.FirstOrDefault(u => u.id == id);
				if (user == null)
					return FacebookResult.Failed("Unsupported get request: no object " + id);
				string fields;
				if (!parameters.TryGetValue("fields", out fields))
					fields = "id,name";
				return new FacebookResult(Fields(user, fields, users));
			}
			if (parts.Length == 2 && parts[1] == "apprequests" && method == HttpMethod.GET)
			{
				string limit;
				int max = parameters.TryGetValue("limit", out limit) ? int.Parse(limit) : int.MaxValue;
				List<object> data = new List<object>();
				foreach (string[] r in requests.Where(r => r[1] == id).Take(max))
				{
					FacebookUser sender = users.FirstOrDefault(u => u.id == r[2]);
					data.Add(new Dictionary<string, object> {
						{ "id", r[0] },
						{ "from", new Dictionary<string, object> { { "id", r[2] }, { "name", sender != null ? sender.name : "" } } },
						{ "message", r[3] }
					});
				}
				return new FacebookResult(new Dictionary<string, object> { { "data", data } });
			}
			return FacebookResult.Failed("Unknown path components: " + path);
		}

		// "id,first_name,picture.type(square),friends.limit(100).fields(first_name,id)" → the user's fields in the Graph shape.
		static Dictionary<string, object> Fields(FacebookUser user, string fields, List<FacebookUser> users)
		{
			Dictionary<string, object> result = new Dictionary<string, object>();
			foreach (string field in SplitFields(fields))
			{
				int cut = field.IndexOfAny(new[] { '.', '(' });
				string name = cut >= 0 ? field.Substring(0, cut) : field;
				switch (name)
				{
				case "id":
					result["id"] = user.id;
					break;
				case "name":
					result["name"] = user.name;
					break;
				case "first_name":
					result["first_name"] = user.name.Split(' ')[0];
					break;
				case "email":
					if (user.email != null)
						result["email"] = user.email;
					break;
				case "picture":
					result["picture"] = new Dictionary<string, object> {
						{ "data", new Dictionary<string, object> { { "url", user.picture } } }
					};
					break;
				case "friends":
				case "invitable_friends":
					// the friends who play the game, or those who don't and can be invited
					string limit = Modifier(field, "limit");
					string friendFields = Modifier(field, "fields") ?? "id,name";
					List<object> data = new List<object>();
					foreach (FacebookUser friend in FriendsOf(user, users).Where(f => f.plays == (name == "friends")).Take(limit != null ? int.Parse(limit) : int.MaxValue))
						data.Add(Fields(friend, friendFields, users));
					result[name] = new Dictionary<string, object> { { "data", data } };
					break;
				}
			}
			return result;
		}

		// Splits at the commas that are outside parentheses.
		static List<string> SplitFields(string fields)
		{
			List<string> list = new List<string>();
			int depth = 0, start = 0;
			for (int i = 0; i <= fields.Length; i++)
			{
				if (i == fields.Length || (fields[i] == ',' && depth == 0))
				{
					if (i > start)
						list.Add(fields.Substring(start, i - start).Trim());
					start = i + 1;
				}
				else if (fields[i] == '(')
					depth++;
				else if (fields[i] == ')')
					depth--;
			}
			return list;
		}

		// The text inside ".name(...)" of a field, or null.
		static string Modifier(string field, string name)
		{
			int start = field.IndexOf("." + name + "(");
			if (start < 0)
				return null;
			start += name.Length + 2;
			int depth = 1;
			for (int i = start; i < field.Length; i++)
			{
				if (field[i] == '(')
					depth++;
				else if (field[i] == ')' && --depth == 0)
					return field.Substring(start, i - start);
			}
			return field.Substring(start);
		}
	}
}
