// Stand-in for the game's server: a plain in-memory server over HTTP on a loopback port
// (HttpListener on 127.0.0.1). It keeps accounts, tokens, nicknames, each player's game-info
// tables and logs, and serves the chart tables (every .tsv of the chart folder) and blank asset
// bundles. Start() picks a free port and returns the base address for the setting BACKEND_BASE_URL.
// Values are {"S":"text"} or {"N":"number"}, lists {"rows":[...]}; errors {"errorCode","message"}.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LitJson;

namespace BackEndServer
{
	public partial class GameServer : IDisposable
	{
		// The game-info tables players may write.
		public static readonly string[] Tables =
		{
			"character", "trainer", "ant", "product", "skill", "antTier_01", "antTier_02", "trainerField_01",
			"quest", "stage", "remainTime", "store", "store_02", "antMine", "mercenary", "antTunnel",
			"attendance", "dayOfWeekDungeon", "antSample", "pet", "ranking"
		};

		private const int DefaultLimit = 10;

		private class Gamer
		{
			public string InDate;
			public string FederationToken;
			public string CustomId;
			public string Password;
			public string Nickname;
			public bool Blocked;
			public readonly Dictionary<string, List<JsonData>> Tables = new Dictionary<string, List<JsonData>>();
		}

		private class Request
		{
			public string Method;
			public string[] Path;
			public Dictionary<string, string> Query;
			public JsonData Body;
			public HttpListenerRequest Raw;
			public Gamer Gamer;
		}

		private class Reply
		{
			public int Status;
			public string Body;
			public byte[] Bytes;

			public Reply(int status, JsonData body)
			{
				Status = status;
				Body = body == null ? null : body.ToJson();
			}
		}

		private readonly object m_lock = new object();
		private readonly string m_clientAppId;
		private readonly string m_signatureKey;
		private readonly string m_chartFolder;
		private HttpListener m_listener;
		private Thread m_thread;
		private DateTime m_lastInDate = DateTime.MinValue;

		private readonly List<Gamer> m_gamers = new List<Gamer>();
		private readonly Dictionary<string, Gamer> m_accessTokens = new Dictionary<string, Gamer>();
		private readonly Dictionary<string, Gamer> m_refreshTokens = new Dictionary<string, Gamer>();
		private readonly List<JsonData> m_logs = new List<JsonData>();

		public string BaseAddress { get; private set; }

		/// <param name="chartFolder">folder of the chart tables, one ChartKey.tsv each</param>
		public GameServer(string clientAppId, string signatureKey, string chartFolder)
		{
			m_clientAppId = clientAppId;
			m_signatureKey = signatureKey;
			m_chartFolder = chartFolder;
		}

		/// <summary>Listens on a free loopback port and returns the base address (no trailing '/').</summary>
		public string Start()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();

			BaseAddress = "http://127.0.0.1:" + port;
			m_listener = new HttpListener();
			m_listener.Prefixes.Add(BaseAddress + "/");
			m_listener.Start();
			m_thread = new Thread(Listen) { IsBackground = true, Name = "GameServer" };
			m_thread.Start();
			return BaseAddress;
		}

		public void Dispose()
		{
			if (m_listener != null)
			{
				m_listener.Close();
				m_listener = null;
			}
		}

		/// <summary>Blocks (or unblocks) the account with this custom id, Google token or nickname.</summary>
		public void Block(string account, bool blocked = true)
		{
			lock (m_lock)
			{
				foreach (Gamer gamer in m_gamers.Where(g => account == g.CustomId || account == g.FederationToken || account == g.Nickname))
				{
					gamer.Blocked = blocked;
				}
			}
		}

		/// <summary>The logs written so far: {"logType", "gamerInDate", "inDate", "param"}.</summary>
		public List<JsonData> Logs
		{
			get
			{
				lock (m_lock)
				{
					return m_logs.ToList();
				}
			}
		}

		private void Listen()
		{
			HttpListener listener = m_listener;
			while (listener.IsListening)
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
				ThreadPool.QueueUserWorkItem(_ => Serve(context));
			}
		}

		private void Serve(HttpListenerContext context)
		{
			Reply reply;
			try
			{
				reply = Handle(Parse(context.Request));
			}
			catch (Exception e)
			{
				reply = Error(500, "InternalError", e.Message);
			}

			try
			{
				HttpListenerResponse response = context.Response;
				response.StatusCode = reply.Status;
				byte[] bytes = reply.Bytes ?? (reply.Body == null ? new byte[0] : Encoding.UTF8.GetBytes(reply.Body));
				if (reply.Bytes == null && reply.Body != null)
				{
					response.ContentType = "application/json; charset=utf-8";
				}
				response.ContentLength64 = bytes.Length;
				response.OutputStream.Write(bytes, 0, bytes.Length);
				response.Close();
			}
			catch (Exception)
			{
			}
		}

		private static Request Parse(HttpListenerRequest raw)
		{
			Request request = new Request { Method = raw.HttpMethod, Raw = raw, Query = new Dictionary<string, string>() };
			string url = raw.RawUrl;
			int queryStart = url.IndexOf('?');
			string path = queryStart < 0 ? url : url.Substring(0, queryStart);
			request.Path = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
			if (queryStart >= 0)
			{
				foreach (string pair in url.Substring(queryStart + 1).Split('&'))
				{
					int eq = pair.IndexOf('=');
					if (eq > 0)
					{
						request.Query[Uri.UnescapeDataString(pair.Substring(0, eq))] = Uri.UnescapeDataString(pair.Substring(eq + 1));
					}
				}
			}

			if (raw.HasEntityBody)
			{
				using (StreamReader reader = new StreamReader(raw.InputStream, Encoding.UTF8))
				{
					string body = reader.ReadToEnd();
					request.Body = string.IsNullOrWhiteSpace(body) ? null : JsonMapper.ToObject(body);
				}
			}
			return request;
		}

		private Reply Handle(Request r)
		{
			string route = r.Method + " " + string.Join("/", r.Path.Take(2));
			switch (route)
			{
				case "GET setting/validate":
					return r.Raw.Headers["x-client-app-id"] == m_clientAppId && r.Raw.Headers["x-signature-key"] == m_signatureKey
						? new Reply(200, Obj())
						: Error(401, "BadUnauthorizedException", "bad clientAppId or signatureKey");
				case "POST auth/federation":
					return SignUpOrLogin(r.Body);
				case "POST auth/token":
					return RefreshToken(r.Body);
			}
			if (r.Method == "GET" && r.Path.Length > 0 && r.Path[0] == "bundle")
			{
				return Bundle(r.Path);
			}

			lock (m_lock)
			{
				r.Gamer = Authorize(r.Raw);
			}
			if (r.Gamer == null)
			{
				return Error(401, "BadUnauthorizedException", "bad access token");
			}

			lock (m_lock)
			{
				switch (route)
				{
					case "DELETE auth/token":
						return Logout(r);
					case "DELETE auth/signout":
						return SignOut(r.Gamer);
					case "POST user/nickname":
						return Nickname(r.Gamer, Text(r.Body, "nickname"));
					case "GET user/info":
						return UserInfo(r.Gamer);
					case "GET time":
						return new Reply(200, Obj("utcTime", DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture)));
					case "GET chart/list":
						return ChartList();
					case "GET chart/one":
						return ChartOne(r.Path);
					case "POST game/log":
						return InsertLog(r);
				}
				if (route.EndsWith(" game/info"))
				{
					return GameInfo(r);
				}
				Reply reply = null;
				HandleMore(r, route, ref reply);
				return reply ?? Error(404, "NotFoundException", "no such resource");
			}
		}

		// Hook for the other parts of the stand-in (social, rank, ...); leaves reply null when nothing matches.
		partial void HandleMore(Request r, string route, ref Reply reply);

		#region Accounts

		private Gamer Authorize(HttpListenerRequest raw)
		{
			string header = raw.Headers["Authorization"];
			Gamer gamer;
			if (header != null && header.StartsWith("Bearer ") && m_accessTokens.TryGetValue(header.Substring(7), out gamer))
			{
				return gamer;
			}
			return null;
		}

		private Reply SignUpOrLogin(JsonData body)
		{
			string type = Text(body, "type");
			lock (m_lock)
			{
				Gamer gamer;
				bool created = false;
				if (type == "google")
				{
					string token = Text(body, "access_token");
					if (string.IsNullOrEmpty(token))
					{
						return Error(400, "BadParameterException", "no federation token");
					}
					// Any non-empty access_token is taken as the Google account key without being
					// checked with Google. That token string alone decides whether an existing
					// gamer is found or a new one is created. A real federation login verifies
					// such tokens with Google.
					gamer = m_gamers.FirstOrDefault(g => g.FederationToken == token);
					if (gamer == null)
					{
						gamer = NewGamer();
						gamer.FederationToken = token;
						created = true;
					}
				}
				else if (type == "customSignUp" || type == "customLogin")
				{
					string id = Text(body, "customGamerId");
					string password = Text(body, "customGamerPassword");
					if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(password))
					{
						return Error(400, "BadParameterException", "no id or password");
					}
					gamer = m_gamers.FirstOrDefault(g => g.CustomId == id);
					if (type == "customSignUp")
					{
						if (gamer != null)
						{
							return Error(409, "DuplicatedParameterException", "id already in use");
						}
						gamer = NewGamer();
						gamer.CustomId = id;
						gamer.Password = password;
						created = true;
					}
					else if (gamer == null)
					{
						return Error(404, "NotFoundException", "no such id");
					}
					else if (gamer.Password != password)
					{
						return Error(401, "BadUnauthorizedException", "wrong password");
					}
				}
				else
				{
					return Error(400, "BadParameterException", "unknown type " + type);
				}

				if (gamer.Blocked)
				{
					return Error(403, "ForbiddenException", "blocked account");
				}
				return new Reply(created ? 201 : 200, NewTokens(gamer));
			}
		}

		private Gamer NewGamer()
		{
			Gamer gamer = new Gamer { InDate = NewInDate() };
			m_gamers.Add(gamer);
			return gamer;
		}

		private Reply RefreshToken(JsonData body)
		{
			lock (m_lock)
			{
				Gamer gamer;
				if (Text(body, "grant_type") != "refresh_token")
				{
					return Error(400, "BadParameterException", "unsupported grant_type");
				}
				if (!m_refreshTokens.TryGetValue(Text(body, "refresh_token") ?? "", out gamer))
				{
					return Error(401, "BadUnauthorizedException", "bad refresh token");
				}
				if (gamer.Blocked)
				{
					return Error(403, "ForbiddenException", "blocked account");
				}
				m_refreshTokens.Remove(Text(body, "refresh_token"));
				m_accessTokens.Remove(Text(body, "access_token") ?? "");
				return new Reply(200, NewTokens(gamer));
			}
		}

		private JsonData NewTokens(Gamer gamer)
		{
			// Tokens made here never expire. An access token stays valid until Logout, SignOut or
			// RefreshToken removes it from the dictionaries. A real server's access tokens expire,
			// which is why its auth/token refresh flow exists.
			string access = Guid.NewGuid().ToString("N");
			string refresh = Guid.NewGuid().ToString("N");
			m_accessTokens[access] = gamer;
			m_refreshTokens[refresh] = gamer;
			return Obj("access_token", access, "refresh_token", refresh, "token_type", "bearer");
		}

		private void RevokeTokens(Gamer gamer)
		{
			foreach (string token in m_accessTokens.Where(p => p.Value == gamer).Select(p => p.Key).ToList())
			{
				m_accessTokens.Remove(token);
			}
			foreach (string token in m_refreshTokens.Where(p => p.Value == gamer).Select(p => p.Key).ToList())
			{
				m_refreshTokens.Remove(token);
			}
		}

		private Reply Logout(Request r)
		{
			RevokeTokens(r.Gamer);
			return new Reply(204, null);
		}

		private Reply SignOut(Gamer gamer)
		{
			RevokeTokens(gamer);
			m_gamers.Remove(gamer);
			OnSignOut(gamer);
			return new Reply(204, null);
		}

		// Lets the other parts drop what they keep for a player who leaves.
		partial void OnSignOut(Gamer gamer);

		private Reply Nickname(Gamer gamer, string nickname)
		{
			if (string.IsNullOrEmpty(nickname))
			{
				return Error(400, "BadParameterException", "no nickname");
			}
			if (m_gamers.Any(g => g != gamer && g.Nickname == nickname))
			{
				return Error(409, "DuplicatedParameterException", "nickname already in use");
			}
			gamer.Nickname = nickname;
			return new Reply(204, null);
		}

		private Reply UserInfo(Gamer gamer)
		{
			JsonData row = Obj("inDate", gamer.InDate, "nickname", gamer.Nickname,
				"subscriptionType", gamer.CustomId != null ? "customSignUp" : "google", "customId", gamer.CustomId);
			return new Reply(200, Obj("row", row));
		}

		#endregion

		#region Game info

		private Reply GameInfo(Request r)
		{
			// GET list/{table}, GET public/list/{table}/{gamerInDate}, GET one/{table}/{inDate},
			// GET table, POST {table}, PUT {table}/{inDate}, DELETE {table}/{inDate}
			string[] p = r.Path.Skip(2).ToArray();
			if (r.Method == "GET" && p.Length == 1 && p[0] == "table")
			{
				JsonData tables = Arr();
				foreach (string table in Tables)
				{
					tables.Add(table);
				}
				return new Reply(200, Obj("tables", tables));
			}
			if (r.Method == "GET" && p.Length == 2 && p[0] == "list")
			{
				return RowList(r.Gamer, p[1], r.Query);
			}
			if (r.Method == "GET" && p.Length == 4 && p[0] == "public" && p[1] == "list")
			{
				Gamer owner = m_gamers.FirstOrDefault(g => g.InDate == p[3]);
				return owner == null ? Error(404, "NotFoundException", "no such gamer") : RowList(owner, p[2], r.Query);
			}

			string tableName = r.Method == "GET" && p.Length == 3 && p[0] == "one" ? p[1] : p.Length > 0 ? p[0] : "";
			if (!Tables.Contains(tableName))
			{
				return Error(404, "NotFoundException", "no such table");
			}
			List<JsonData> rows = TableOf(r.Gamer, tableName);

			if (r.Method == "POST" && p.Length == 1)
			{
				string inDate = NewInDate();
				JsonData row = Typed(r.Body);
				row["inDate"] = Obj("S", inDate);
				rows.Insert(0, row);
				return new Reply(200, Obj("inDate", inDate));
			}

			JsonData found = rows.FirstOrDefault(row => row["inDate"]["S"].ToString() == p[p.Length - 1]);
			if (found == null || p.Length != (r.Method == "GET" ? 3 : 2))
			{
				return Error(404, "NotFoundException", "no such row");
			}
			switch (r.Method)
			{
				case "GET":
					return new Reply(200, Obj("row", found));
				case "PUT":
					JsonData changes = Typed(r.Body);
					foreach (string key in changes.Keys)
					{
						found[key] = changes[key];
					}
					return new Reply(204, null);
				case "DELETE":
					rows.Remove(found);
					return new Reply(204, null);
			}
			return Error(405, "MethodNotAllowed", r.Method);
		}

		private Reply RowList(Gamer gamer, string table, Dictionary<string, string> query)
		{
			if (!Tables.Contains(table))
			{
				return Error(404, "NotFoundException", "no such table");
			}
			List<JsonData> rows = TableOf(gamer, table);
			JsonData reply = Page(rows, query, row => row["inDate"]["S"].ToString());
			return new Reply(200, reply);
		}

		// Newest first; firstKey = the inDate after which the page starts, limit = row count.
		private static JsonData Page(List<JsonData> rows, Dictionary<string, string> query, Func<JsonData, string> key)
		{
			int start = 0;
			string firstKey;
			if (query.TryGetValue("firstKey", out firstKey))
			{
				start = rows.FindIndex(row => key(row) == firstKey) + 1;
			}
			string limitText;
			int limit = query.TryGetValue("limit", out limitText) ? int.Parse(limitText) : DefaultLimit;

			JsonData page = Arr();
			foreach (JsonData row in rows.Skip(start).Take(limit))
			{
				page.Add(row);
			}
			JsonData reply = Obj("rows", page);
			if (start + limit < rows.Count)
			{
				reply["firstKey"] = key(rows[start + limit - 1]);
			}
			return reply;
		}

		private static List<JsonData> TableOf(Gamer gamer, string table)
		{
			List<JsonData> rows;
			if (!gamer.Tables.TryGetValue(table, out rows))
			{
				rows = new List<JsonData>();
				gamer.Tables[table] = rows;
			}
			return rows;
		}

		private Reply InsertLog(Request r)
		{
			if (r.Path.Length != 3)
			{
				return Error(404, "NotFoundException", "no log type");
			}
			m_logs.Add(Obj("logType", r.Path[2], "gamerInDate", r.Gamer.InDate, "inDate", NewInDate(), "param", Typed(r.Body)));
			return new Reply(204, null);
		}

		#endregion

		#region Charts

		private IEnumerable<string> ChartNames()
		{
			return Directory.GetFiles(m_chartFolder, "*.tsv").Select(Path.GetFileNameWithoutExtension).OrderBy(n => n, StringComparer.Ordinal);
		}

		private Reply ChartList()
		{
			JsonData rows = Arr();
			foreach (string name in ChartNames())
			{
				rows.Add(Obj("chartName", Obj("S", name)));
			}
			return new Reply(200, Obj("rows", rows));
		}

		private Reply ChartOne(string[] path)
		{
			if (path.Length != 3 || !ChartNames().Contains(path[2]))
			{
				return Error(404, "NotFoundException", "no such chart");
			}
			return new Reply(200, Obj("rows", ChartRows(path[2])));
		}

		/// <summary>The rows of a chart; "{server}" in a value becomes this server's base address.</summary>
		private JsonData ChartRows(string name)
		{
			string[] lines = File.ReadAllLines(Path.Combine(m_chartFolder, name + ".tsv"), Encoding.UTF8)
				.Where(l => l.Trim().Length > 0).ToArray();
			string[] columns = lines[0].TrimEnd('\r').Split('\t');
			JsonData rows = Arr();
			foreach (string line in lines.Skip(1))
			{
				string[] values = line.TrimEnd('\r').Split('\t');
				JsonData row = Obj();
				for (int i = 0; i < columns.Length; i++)
				{
					row[columns[i]] = Obj("S", (i < values.Length ? values[i] : "").Replace("{server}", BaseAddress));
				}
				rows.Add(row);
			}
			return rows;
		}

		// A blank placeholder for each bundle the AssetBundle chart names.
		private Reply Bundle(string[] path)
		{
			lock (m_lock)
			{
				bool listed = path.Length == 2 && ChartNames().Contains("AssetBundle")
					&& ((IEnumerable<JsonData>)ChartRowList("AssetBundle")).Any(row => row["FileName"]["S"].ToString() == path[1]);
				return listed ? new Reply(200, null) { Bytes = new byte[0] } : Error(404, "NotFoundException", "no such bundle");
			}
		}

		private List<JsonData> ChartRowList(string name)
		{
			JsonData rows = ChartRows(name);
			List<JsonData> list = new List<JsonData>();
			for (int i = 0; i < rows.Count; i++)
			{
				list.Add(rows[i]);
			}
			return list;
		}

		#endregion

		#region Helpers

		/// <summary>A new unique, increasing inDate (UTC, "2018-07-09T09:55:34.230Z").</summary>
		private string NewInDate()
		{
			DateTime now = DateTime.UtcNow;
			now = now.AddTicks(-(now.Ticks % TimeSpan.TicksPerMillisecond));
			if (now <= m_lastInDate)
			{
				now = m_lastInDate.AddMilliseconds(1);
			}
			m_lastInDate = now;
			return now.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture);
		}

		private static string Text(JsonData body, string key)
		{
			return body != null && body.IsObject && body.ContainsKey(key) && body[key] != null ? body[key].ToString() : null;
		}

		/// <summary>Plain JSON values as the server keeps them: {"S":..}, {"N":..}, {"BOOL":..}, {"L":[..]}, {"M":{..}}.</summary>
		private static JsonData Typed(JsonData plain)
		{
			JsonData typed = Obj();
			if (plain != null && plain.IsObject)
			{
				foreach (string key in plain.Keys)
				{
					typed[key] = TypedValue(plain[key]);
				}
			}
			return typed;
		}

		private static JsonData TypedValue(JsonData value)
		{
			if (value == null)
			{
				return Obj("NULL", true);
			}
			if (value.IsInt || value.IsLong || value.IsDouble)
			{
				return Obj("N", value.IsDouble ? ((double)value).ToString("R", CultureInfo.InvariantCulture) : value.ToString());
			}
			if (value.IsBoolean)
			{
				return Obj("BOOL", (bool)value);
			}
			if (value.IsArray)
			{
				JsonData list = Arr();
				for (int i = 0; i < value.Count; i++)
				{
					list.Add(TypedValue(value[i]));
				}
				return Obj("L", list);
			}
			if (value.IsObject)
			{
				return Obj("M", Typed(value));
			}
			return Obj("S", value.ToString());
		}

		private static JsonData Obj(params object[] pairs)
		{
			JsonData obj = new JsonData();
			obj.SetJsonType(JsonType.Object);
			for (int i = 0; i < pairs.Length; i += 2)
			{
				object value = pairs[i + 1];
				obj[(string)pairs[i]] = value == null ? null : value as JsonData ?? new JsonData(value);
			}
			return obj;
		}

		private static JsonData Arr()
		{
			JsonData arr = new JsonData();
			arr.SetJsonType(JsonType.Array);
			return arr;
		}

		private static Reply Error(int status, string errorCode, string message)
		{
			return new Reply(status, Obj("errorCode", errorCode, "message", message));
		}

		#endregion
	}
}
