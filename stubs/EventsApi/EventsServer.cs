// Stand-in for the events API server the game's EventSystemController talks to (HttpListener on
// 127.0.0.1). Requests are "{prefix}?method/param/...":
//   POST ?user                       registers a new user (201: user_name, user_passwd, auth_token, access_id)
//   GET  ?user/{name}/{passwd}       logs in (200: auth_token, access_id; 401 on a wrong name or password)
//   GET  ?events/{bundleID}/{version} the events of the events file, each with the server's time as
//                                    "now"; needs "Authorization: DCCS {access_id}:{signature}", the
//                                    signature being the hex HMAC-SHA1 of "GETevents"+bundleID+version
//                                    keyed with the user's auth_token; {"error": ...} otherwise.
// A request without a query gets the file of that name beside the events file (the banner images);
// banner names in the events file that are not URLs are answered as URLs on this server.
// Users are kept in memory only; the events file is read on each request.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace EventsApi
{
	public class EventsServer : IDisposable
	{
		class User
		{
			public string name;
			public string passwd;
			public string authToken;
			public int accessId;
		}

		public readonly int port;
		public readonly string eventsFile;

		readonly HttpListener _listener = new HttpListener();
		readonly Dictionary<string, User> _usersByName = new Dictionary<string, User>();
		readonly Dictionary<int, User> _usersById = new Dictionary<int, User>();
		Thread _thread;

		public EventsServer(int port, string eventsFile)
		{
			this.port = port;
			this.eventsFile = Path.GetFullPath(eventsFile);
			_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		}

		/// <summary>The address to point the game at (its apiURLPrefix).</summary>
		public string url
		{
			get { return "http://127.0.0.1:" + port + "/api.php"; }
		}

		public void Start()
		{
			_listener.Start();
			_thread = new Thread(serve) { IsBackground = true, Name = "EventsApi" };
			_thread.Start();
		}

		public void Dispose()
		{
			_listener.Close();
		}

		void serve()
		{
			while (_listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = _listener.GetContext();
				}
				catch (Exception)
				{
					return; // stopped
				}
				try
				{
					handle(context);
				}
				catch (Exception e)
				{
					// Stopped while answering, or the request could not be read.
					if (!_listener.IsListening) return;
					Console.Error.WriteLine("EventsApi: " + e.Message);
					try { answer(context, 500, error(500, e.Message)); } catch (Exception) { }
				}
			}
		}

		void handle(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			string query = request.Url.Query.TrimStart('?');
			Console.WriteLine("EventsApi: " + request.HttpMethod + " " + request.Url.PathAndQuery);
			if (query.Length == 0)
			{
				serveFile(context, Uri.UnescapeDataString(request.Url.AbsolutePath.TrimStart('/')));
				return;
			}

			string[] parts = query.Split('/');
			for (int i = 0; i < parts.Length; i++) parts[i] = Uri.UnescapeDataString(parts[i]);

			if (parts[0] == "user" && request.HttpMethod == "POST" && parts.Length == 1)
			{
				answer(context, 201, register());
			}
			else if (parts[0] == "user" && request.HttpMethod == "GET" && parts.Length == 3)
			{
				JsonObject result = login(parts[1], parts[2]);
				answer(context, (int)result["http_status"], result);
			}
			else if (parts[0] == "events" && request.HttpMethod == "GET" && parts.Length == 3)
			{
				string failure = checkSignature(request.Headers["Authorization"], request.HttpMethod + parts[0] + parts[1] + parts[2]);
				if (failure != null) answer(context, 401, error(401, failure));
				else answer(context, 200, events());
			}
			else
			{
				answer(context, 404, error(404, "unknown request: " + request.HttpMethod + " " + query));
			}
		}

		JsonObject register()
		{
			User user = new User();
			lock (_usersByName)
			{
				user.accessId = _usersById.Count + 1;
				user.name = "user" + user.accessId + "_" + randomHex(4);
				user.passwd = randomHex(8);
				user.authToken = randomHex(16);
				_usersByName[user.name] = user;
				_usersById[user.accessId] = user;
			}
			JsonObject result = new JsonObject();
			result["http_status"] = 201;
			result["user_name"] = user.name;
			result["user_passwd"] = user.passwd;
			result["auth_token"] = user.authToken;
			result["access_id"] = user.accessId;
			return result;
		}

		/// <summary>A login hands out a new auth token; the earlier one no longer signs.</summary>
		JsonObject login(string name, string passwd)
		{
			User user;
			lock (_usersByName)
			{
				if (!_usersByName.TryGetValue(name, out user) || user.passwd != passwd)
				{
					return error(401, "wrong user name or password");
				}
				user.authToken = randomHex(16);
			}
			JsonObject result = new JsonObject();
			result["http_status"] = 200;
			result["auth_token"] = user.authToken;
			result["access_id"] = user.accessId;
			return result;
		}

		/// <summary>Null when the header is signed by a known user's token, else why not.</summary>
		string checkSignature(string authorization, string stringToSign)
		{
			const string scheme = "DCCS ";
			if (authorization == null || !authorization.StartsWith(scheme)) return "missing authorization";
			string[] idAndSignature = authorization.Substring(scheme.Length).Split(':');
			int accessId;
			if (idAndSignature.Length != 2 || !int.TryParse(idAndSignature[0], out accessId)) return "malformed authorization";

			User user;
			lock (_usersByName)
			{
				if (!_usersById.TryGetValue(accessId, out user)) return "unknown access id";
			}
			using (HMACSHA1 hmac = new HMACSHA1(Encoding.ASCII.GetBytes(user.authToken)))
			{
				string expected = Convert.ToHexString(hmac.ComputeHash(Encoding.ASCII.GetBytes(stringToSign))).ToLowerInvariant();
				if (expected != idAndSignature[1].ToLowerInvariant()) return "bad signature";
			}
			return null;
		}

		/// <summary>The events file's list, each event with the server's time and its banners as URLs.</summary>
		JsonArray events()
		{
			JsonArray list = JsonNode.Parse(File.ReadAllText(eventsFile)).AsArray();
			string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
			foreach (JsonNode ev in list)
			{
				ev["now"] = now;
				JsonObject config = ev["config"] as JsonObject;
				if (config == null) continue;
				foreach (KeyValuePair<string, JsonNode> entry in config)
				{
					JsonObject banner = entry.Value as JsonObject;
					if (banner == null) continue;
					foreach (string key in new[] { "imgsd", "imghd" })
					{
						string image = (string)banner[key];
						if (image != null && !image.Contains("://")) banner[key] = "http://127.0.0.1:" + port + "/" + Uri.EscapeDataString(image);
					}
				}
			}
			return list;
		}

		void serveFile(HttpListenerContext context, string name)
		{
			string folder = Path.GetDirectoryName(eventsFile);
			string path = Path.Combine(folder, name);
			if (name.Length == 0 || name.Contains("/") || name.Contains("\\") || !File.Exists(path))
			{
				answer(context, 404, error(404, "no file: " + name));
				return;
			}
			byte[] bytes = File.ReadAllBytes(path);
			context.Response.StatusCode = 200;
			context.Response.ContentType = name.EndsWith(".png", StringComparison.OrdinalIgnoreCase) ? "image/png" : "application/octet-stream";
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}

		static JsonObject error(int status, string message)
		{
			JsonObject result = new JsonObject();
			result["http_status"] = status;
			result["error"] = message;
			return result;
		}

		static void answer(HttpListenerContext context, int status, JsonNode body)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(body.ToJsonString());
			context.Response.StatusCode = status;
			context.Response.ContentType = "application/json";
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}

		static string randomHex(int byteCount)
		{
			return Convert.ToHexString(RandomNumberGenerator.GetBytes(byteCount)).ToLowerInvariant();
		}
	}
}
