// Stand-in for every web host the game code names: the kill-switch service, the game web API (unlockables,
// achievements, data store), its sign-in service and the stats host. One HTTP server on 127.0.0.1 that keeps
// real state for one test user. The engine stand-in's WWW sends it `http://127.0.0.1:<port>/<host><path>?<query>`.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using System.Web;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;

namespace Server
{
	public class StubServer
	{
		// The TEST ids of GC_Achievements.IdForAchievement.
		public const int FirstAchievementId = 52103;
		public const int LastAchievementId = 52151;

		public bool KillSwitch = Setting("STUB_KILL_SWITCH", "false").ToLowerInvariant() is "true" or "1";
		public int KillCacheTime = int.Parse(Setting("STUB_KILL_CACHE_TIME", "60"), CultureInfo.InvariantCulture);
		public string ServiceName = Setting("STUB_SERVICE_NAME", "stubgame");
		public string ServiceSecret = Setting("STUB_SERVICE_SECRET", "stub-secret-0123456789");
		public string UserId = Setting("STUB_USER_ID", "test-user-1");
		public string DisplayName = Setting("STUB_USER_NAME", "Test User");
		public HashSet<string> SecretIds = new HashSet<string>(Setting("STUB_SECRET_IDS", "52122,52151").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
		public string StateFile = Setting("STUB_SERVER_STATE", "");
		// When set, the kill-switch answer instead of the XML built from KillSwitch and KillCacheTime.
		public string KillSwitchBody;

		class UserState
		{
			public Dictionary<string, float> Progress { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, Dictionary<string, string>> Data { get; set; } = new Dictionary<string, Dictionary<string, string>>();
		}

		class State
		{
			public bool SignedIn { get; set; }
			public Dictionary<string, UserState> Users { get; set; } = new Dictionary<string, UserState>();
		}

		static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		readonly object gate = new object();
		State state = new State();
		readonly List<string> statsRequests = new List<string>();
		HttpListener listener;
		Thread thread;

		public int Port { get; private set; }

		public static string Setting(string name, string fallback)
		{
			string value = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(value) ? fallback : value;
		}

		public static int PortFromSettings()
		{
			return int.Parse(Setting("STUB_SERVER_PORT", "8765"), CultureInfo.InvariantCulture);
		}

		public void Start()
		{
			Start(PortFromSettings());
		}

		public void Start(int port)
		{
			if (StateFile != "" && File.Exists(StateFile))
			{
				state = JsonSerializer.Deserialize<State>(File.ReadAllText(StateFile));
			}
			Port = port;
			listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			thread = new Thread(Serve) { IsBackground = true, Name = "StubServer" };
			thread.Start();
		}

		public void Stop()
		{
			if (listener == null)
			{
				return;
			}
			listener.Close();
			thread.Join(2000);
			listener = null;
		}

		// ---- accessors for tests

		public bool SignedIn
		{
			get { lock (gate) { return state.SignedIn; } }
		}

		public void SignIn()
		{
			lock (gate) { state.SignedIn = true; Save(); }
		}

		public void SignOut()
		{
			lock (gate) { state.SignedIn = false; Save(); }
		}

		// Back to what a new server holds: signed out, no progress or data, no stats requests (settings stay).
		public void Reset()
		{
			lock (gate) { state = new State(); statsRequests.Clear(); Save(); }
		}

		public string[] StatsRequests
		{
			get { lock (gate) { return statsRequests.ToArray(); } }
		}

		// Progress the signed-in user has on the server for an unlockable id, or null when none was sent.
		public float? Progress(string id)
		{
			lock (gate)
			{
				float value;
				return User().Progress.TryGetValue(id, out value) ? value : null;
			}
		}

		// What R7 stored for the user in a slot ("private", label) or ("public", label), or null.
		public Dictionary<string, string> Data(string type, string label)
		{
			lock (gate)
			{
				Dictionary<string, string> slot;
				return User().Data.TryGetValue(SlotKey(type, label), out slot) ? new Dictionary<string, string>(slot) : null;
			}
		}

		// ---- the server

		void Serve()
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				int status = 500;
				try
				{
					status = Handle(context);
				}
				catch (Exception e)
				{
					Console.WriteLine("StubServer error: " + e.Message);
					try
					{
						Answer(context.Response, 500, "text/plain", e.Message);
					}
					catch (Exception)
					{
					}
				}
				Console.WriteLine("StubServer " + context.Request.HttpMethod + " " + context.Request.RawUrl + " -> " + status);
			}
		}

		int Handle(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			HttpListenerResponse response = context.Response;
			string raw = request.RawUrl;
			int q = raw.IndexOf('?');
			string path = q < 0 ? raw : raw.Substring(0, q);
			string query = q < 0 ? "" : raw.Substring(q + 1);
			// The first path segment is the original host; routes use the path after it.
			int slash = path.IndexOf('/', 1);
			string rest = slash < 0 ? "/" : Uri.UnescapeDataString(path.Substring(slash));
			NameValueCollection form = HttpUtility.ParseQueryString(query);
			if (request.HttpMethod == "POST")
			{
				using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
				{
					form.Add(HttpUtility.ParseQueryString(reader.ReadToEnd()));
				}
			}

			lock (gate)
			{
				if (rest.EndsWith("/killswitch.xml"))
				{
					string xml = KillSwitchBody ?? "<killswitch><kill>" + (KillSwitch ? "true" : "false") + "</kill><cacheTime>" + KillCacheTime + "</cacheTime></killswitch>";
					return Answer(response, 200, "text/xml", xml);
				}
				if (rest == "/id/status")
				{
					return Json(response, StatusAnswer());
				}
				if (rest == "/id/signout")
				{
					state.SignedIn = false;
					Save();
					return Json(response, StatusAnswer());
				}
				if (rest.StartsWith("/id/") && rest.EndsWith("/signin"))
				{
					state.SignedIn = true;
					Save();
					return Answer(response, 200, "text/html", "<html><body>Signed in as " + WebUtility.HtmlEncode(DisplayName) + ".</body></html>");
				}
				string[] s = rest.Split('/');
				if (s.Length == 4 && s[1] == "games" && s[3] == "s")
				{
					statsRequests.Add(raw.Substring(1));
					return Answer(response, 200, "text/plain", "");
				}
				if (s.Length > 2 && s[1] == "gapi")
				{
					Dictionary<string, object> answer = Api(request.HttpMethod, s.Skip(2).ToArray(), form);
					if (answer != null)
					{
						return Json(response, answer);
					}
				}
				return Answer(response, 404, "text/plain", "not found");
			}
		}

		// Answers a web API request (segments after /gapi/), or null for an unknown route.
		Dictionary<string, object> Api(string method, string[] s, NameValueCollection form)
		{
			bool get = method == "GET";
			bool post = method == "POST";
			string svc;
			if (get && s.Length == 2 && s[0] == "unlockables")
			{
				svc = s[1];
			}
			else if (s[0] == "achievements" && ((get && s.Length == 2) || (post && s.Length == 3)))
			{
				svc = s[1];
			}
			else if (get && s.Length == 5 && s[0] == "data" && s[2] == "fetch" && (s[3] == "private" || s[3] == "public"))
			{
				svc = s[1];
			}
			else if (post && s.Length == 5 && s[0] == "data" && s[1] == "store" && (s[3] == "private" || s[3] == "public"))
			{
				svc = s[2];
			}
			else
			{
				return null;
			}
			if (svc != ServiceName)
			{
				return Fail("unknown service");
			}
			if (s[0] == "unlockables")
			{
				List<object> unlockables = new List<object>();
				for (int id = FirstAchievementId; id <= LastAchievementId; id++)
				{
					Dictionary<string, object> item = Item(id.ToString(CultureInfo.InvariantCulture));
					item["id"] = id.ToString(CultureInfo.InvariantCulture);
					unlockables.Add(item);
				}
				return new Dictionary<string, object> { { "success", true }, { "unlockables", unlockables } };
			}
			if (!state.SignedIn)
			{
				return Fail("not signed in");
			}
			UserState user = User();
			if (s[0] == "achievements" && get)
			{
				if (form["from"] == "children")
				{
					// This service has no child services.
					return new Dictionary<string, object> { { "success", true }, { "achievements", new Dictionary<string, object>() } };
				}
				List<object> achievements = new List<object>();
				for (int id = FirstAchievementId; id <= LastAchievementId; id++)
				{
					string key = id.ToString(CultureInfo.InvariantCulture);
					float progress;
					user.Progress.TryGetValue(key, out progress);
					Dictionary<string, object> item = Item(key);
					item["unlockableId"] = key;
					item["progress"] = progress;
					item["unlocked"] = progress >= 100;
					achievements.Add(item);
				}
				return new Dictionary<string, object> { { "success", true }, { "achievements", achievements } };
			}
			if (s[0] == "achievements")
			{
				return s[2] == "update" ? UpdateAchievements(user, form) : UpdateAchievement(user, s[2], form);
			}
			if (get)
			{
				Dictionary<string, string> slot;
				// A public slot is addressed by SHA1(idctaId + service + secret + label); the server uses the user id.
				string key = s[3] == "public" ? "public/" + s[4] : SlotKey("private", s[4]);
				if (!user.Data.TryGetValue(key, out slot))
				{
					return Fail("no data");
				}
				return new Dictionary<string, object> { { "success", true }, { "value", slot } };
			}
			Dictionary<string, string> stored = ParseObject(form["value"]);
			if (stored == null)
			{
				return Fail("value is not a JSON object");
			}
			user.Data[SlotKey(s[3], s[4])] = stored;
			Save();
			return new Dictionary<string, object> { { "success", true } };
		}

		// R4 and R5: POST achievements/<svc>/<id> with timestamp, progress ("unlock" or a number),
		// unlockableName, checksum and, for a parent, serviceName.
		Dictionary<string, object> UpdateAchievement(UserState user, string id, NameValueCollection form)
		{
			string name = form["serviceName"] ?? ServiceName;
			string progress = form["progress"] ?? "";
			string unlockableName = form["unlockableName"] ?? "";
			if (name != ServiceName)
			{
				return Fail("unknown service");
			}
			if (unlockableName != id || !IsAchievement(id))
			{
				return Fail("unknown unlockable");
			}
			if (!ChecksumMatches(form["checksum"], name + ServiceSecret + progress + form["timestamp"] + unlockableName))
			{
				return Fail("bad checksum");
			}
			float value;
			if (!ParseProgress(progress, out value))
			{
				return Fail("bad progress");
			}
			user.Progress[id] = value;
			Save();
			return new Dictionary<string, object> { { "success", true } };
		}

		// R3: POST achievements/<svc>/update with timestamp, unlockableNames "a|b", progress "p|q", checksum.
		Dictionary<string, object> UpdateAchievements(UserState user, NameValueCollection form)
		{
			string names = form["unlockableNames"] ?? "";
			string progress = form["progress"] ?? "";
			if (!ChecksumMatches(form["checksum"], ServiceName + ServiceSecret + progress + form["timestamp"] + names))
			{
				return Fail("bad checksum");
			}
			string[] ids = names.Split('|');
			string[] values = progress.Split('|');
			float[] parsed = new float[values.Length];
			if (ids.Length != values.Length)
			{
				return Fail("names and progress differ in count");
			}
			for (int i = 0; i < ids.Length; i++)
			{
				if (!IsAchievement(ids[i]) || !ParseProgress(values[i], out parsed[i]))
				{
					return Fail("bad entry " + ids[i]);
				}
			}
			for (int i = 0; i < ids.Length; i++)
			{
				user.Progress[ids[i]] = parsed[i];
			}
			Save();
			return new Dictionary<string, object> { { "success", true } };
		}

		// ---- helpers

		Dictionary<string, object> Item(string id)
		{
			string name = "achievement_" + id;
			string title = "Achievement " + id;
			string description = "Description of achievement " + id;
			bool secret = SecretIds.Contains(id);
			return new Dictionary<string, object>
			{
				{ "name", secret ? Encode(name) : name },
				{ "title", secret ? Encode(title) : title },
				{ "description", secret ? Encode(description) : description },
				{ "pointsValue", 10 },
				{ "serviceId", ServiceName },
				{ "isSecret", secret },
			};
		}

		// The client decodes secret text as base64 of Blowfish ECB without padding, keyed by the first 16
		// characters of the service secret (Unlockable.Decode trims the result), so the text is padded with spaces.
		public string Encode(string text)
		{
			byte[] key = Encoding.ASCII.GetBytes(ServiceSecret.Substring(0, 16));
			byte[] plain = Encoding.ASCII.GetBytes(text.PadRight((text.Length + 7) / 8 * 8));
			BufferedBlockCipher cipher = new BufferedBlockCipher(new BlowfishEngine());
			cipher.Init(true, new KeyParameter(key));
			return Convert.ToBase64String(cipher.DoFinal(plain));
		}

		// Checksums are SHA-1 of the UTF-8 text, sent as hex (lower-case expected; case is ignored).
		public static string Sha1Hex(string text)
		{
			return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
		}

		static bool ChecksumMatches(string checksum, string text)
		{
			return checksum != null && string.Equals(checksum, Sha1Hex(text), StringComparison.OrdinalIgnoreCase);
		}

		// "unlock" is 100; a number may use '.' or ',' as the decimal mark; the value is kept within 0..100.
		static bool ParseProgress(string text, out float value)
		{
			value = 100;
			if (text == "unlock")
			{
				return true;
			}
			if (!float.TryParse(text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value) || float.IsNaN(value))
			{
				return false;
			}
			value = Math.Clamp(value, 0, 100);
			return true;
		}

		bool IsAchievement(string id)
		{
			int number;
			return int.TryParse(id, NumberStyles.None, CultureInfo.InvariantCulture, out number) && number >= FirstAchievementId && number <= LastAchievementId;
		}

		// A stored value keeps its strings; other JSON values are kept as their JSON text.
		static Dictionary<string, string> ParseObject(string json)
		{
			try
			{
				using (JsonDocument document = JsonDocument.Parse(json ?? ""))
				{
					if (document.RootElement.ValueKind != JsonValueKind.Object)
					{
						return null;
					}
					Dictionary<string, string> result = new Dictionary<string, string>();
					foreach (JsonProperty property in document.RootElement.EnumerateObject())
					{
						JsonElement v = property.Value;
						result[property.Name] = v.ValueKind == JsonValueKind.String ? v.GetString() : v.ValueKind == JsonValueKind.Null ? "" : v.GetRawText();
					}
					return result;
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		string SlotKey(string type, string label)
		{
			if (type == "public")
			{
				return "public/" + Sha1Hex(UserId + ServiceName + ServiceSecret + label);
			}
			return "private/" + label;
		}

		UserState User()
		{
			UserState user;
			if (!state.Users.TryGetValue(UserId, out user))
			{
				user = new UserState();
				state.Users[UserId] = user;
			}
			return user;
		}

		Dictionary<string, object> StatusAnswer()
		{
			bool signedIn = state.SignedIn;
			return new Dictionary<string, object>
			{
				{ "signedIn", signedIn },
				{ "userId", signedIn ? UserId : "" },
				{ "displayName", signedIn ? DisplayName : "" },
				{ "auth", signedIn },
			};
		}

		void Save()
		{
			if (StateFile != "")
			{
				File.WriteAllText(StateFile, JsonSerializer.Serialize(state));
			}
		}

		static Dictionary<string, object> Fail(string error)
		{
			return new Dictionary<string, object> { { "success", false }, { "error", error } };
		}

		static int Json(HttpListenerResponse response, Dictionary<string, object> answer)
		{
			return Answer(response, 200, "application/json", JsonSerializer.Serialize(answer, jsonOptions));
		}

		static int Answer(HttpListenerResponse response, int status, string contentType, string body)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			response.StatusCode = status;
			response.ContentType = contentType + "; charset=utf-8";
			response.ContentLength64 = bytes.Length;
			response.OutputStream.Write(bytes, 0, bytes.Length);
			response.Close();
			return status;
		}
	}
}
