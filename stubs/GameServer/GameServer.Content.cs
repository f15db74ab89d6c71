// Stand-in for the game's server, part 2: rank boards scored from the players' game-info rows,
// notices and events from the stand-in's data file, coupons of the SingleCoupon chart, store
// receipts (refused unless a test sets them accepted) and rooms.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using LitJson;

namespace BackEndServer
{
	public partial class GameServer
	{
		private class Board
		{
			public string Title;
			public string Table;
			public string Column;
			public string Uuid = Guid.NewGuid().ToString();
		}

		private class Room
		{
			public string Id;
			public string Title;
			public string State;
			public string GameInfo;
			public List<Gamer> Users = new List<Gamer>();
		}

		// Each board ranks one column of the players' newest row of one table.
		private readonly Board[] m_boards =
		{
			new Board { Title = "ClearStage", Table = "ranking", Column = "ClearStage" },
			new Board { Title = "KillEnemy", Table = "ranking", Column = "KillEnemy" },
			new Board { Title = "PlayTime", Table = "ranking", Column = "PlayTime" },
			new Board { Title = "BossWin", Table = "ranking", Column = "BossWin" },
			new Board { Title = "ManyAmountWin", Table = "ranking", Column = "ManyAmountWin" },
			new Board { Title = "ATBestFloor", Table = "antTunnel", Column = "BestFloor" },
			new Board { Title = "ATKillEnemy", Table = "antTunnel", Column = "AccumulateKillEnemyAnt" }
		};

		private readonly List<JsonData> m_notices = new List<JsonData>();
		private readonly List<JsonData> m_events = new List<JsonData>();
		private readonly HashSet<string> m_usedCoupons = new HashSet<string>();
		private readonly List<Room> m_rooms = new List<Room>();
		private bool m_receiptsAccepted;

		/// <param name="dataFile">JSON file {"notices":[{"title","content","postingDate"}], "events":[...]}</param>
		public GameServer(string clientAppId, string signatureKey, string chartFolder, string dataFile)
			: this(clientAppId, signatureKey, chartFolder)
		{
			JsonData data = JsonMapper.ToObject(File.ReadAllText(dataFile, Encoding.UTF8));
			LoadPosts(data, "notices", m_notices);
			LoadPosts(data, "events", m_events);
		}

		/// <summary>Store receipts are refused until a test's own call sets them accepted.</summary>
		public void SetReceiptsAccepted(bool accepted)
		{
			lock (m_lock)
			{
				m_receiptsAccepted = accepted;
			}
		}

		private void LoadPosts(JsonData data, string key, List<JsonData> posts)
		{
			if (!data.ContainsKey(key))
			{
				return;
			}
			for (int i = 0; i < data[key].Count; i++)
			{
				JsonData post = data[key][i];
				posts.Add(Obj("inDate", Obj("S", NewInDate()), "title", Obj("S", post["title"].ToString()),
					"content", Obj("S", post["content"].ToString()), "postingDate", Obj("S", post["postingDate"].ToString())));
			}
		}

		private Reply Content(Request r, string path, string last)
		{
			switch (r.Method + " " + path)
			{
				case "GET rank/list":
					JsonData boards = Arr();
					foreach (Board board in m_boards)
					{
						boards.Add(Obj("title", Obj("S", board.Title), "uuid", Obj("S", board.Uuid), "table", Obj("S", board.Table), "column", Obj("S", board.Column)));
					}
					return new Reply(200, Obj("rows", boards));
				case "GET notice/list":
					return new Reply(200, Obj("rows", Slice(m_notices, r.Query)));
				case "GET event/list":
					return new Reply(200, Obj("rows", Slice(m_events, r.Query)));
				case "GET coupon/list":
					return CouponList(r.Gamer);
				case "PUT coupon/use":
					return CouponUse(r.Gamer, Text(r.Body, "id"));
				// Here a receipt passes only when its token is not empty and a test has turned
				// acceptance on; nothing in the receipt is checked, whereas the real service
				// verifies receipts with the store.
				case "POST receipt":
					return string.IsNullOrEmpty(Text(r.Body, "token")) || !m_receiptsAccepted
						? Error(400, "BadParameterException", "receipt not valid")
						: new Reply(200, Obj("productId", Text(r.Body, "productId")));
				case "GET room":
					JsonData rooms = Arr();
					foreach (Room room in m_rooms)
					{
						rooms.Add(RoomRow(room));
					}
					return new Reply(200, Obj("rows", rooms));
				case "POST room":
					Room created = new Room { Id = Guid.NewGuid().ToString("N"), Title = Text(r.Body, "title"), State = Text(r.Body, "state"), GameInfo = Text(r.Body, "gameInfo") };
					created.Users.Add(r.Gamer);
					m_rooms.Add(created);
					return new Reply(200, Obj("roomId", created.Id));
			}

			if (path == "notice/one/" + last || path == "event/one/" + last)
			{
				JsonData post = (path.StartsWith("notice") ? m_notices : m_events).FirstOrDefault(p => p["inDate"]["S"].ToString() == last);
				return post == null ? Error(404, "NotFoundException", "no such post") : new Reply(200, Obj("row", post));
			}
			if (path.StartsWith("rank/one/"))
			{
				return RankOne(r, path);
			}
			if (path.StartsWith("room/"))
			{
				return RoomOne(r, path.Substring(5).Split('/'));
			}
			return null;
		}

		#region Rank

		private Reply RankOne(Request r, string path)
		{
			string[] p = path.Split('/');
			Board board = m_boards.FirstOrDefault(b => b.Uuid == p[2]);
			if (board == null || p.Length > 4 || (p.Length == 4 && p[3] != "gamer"))
			{
				return Error(404, "NotFoundException", "no such rank");
			}

			List<JsonData> ranked = new List<JsonData>();
			List<Gamer> gamers = new List<Gamer>();
			foreach (var entry in m_gamers.Select(g => new { Gamer = g, Score = Score(g, board) }).Where(e => e.Score != null)
				.OrderByDescending(e => double.Parse(e.Score, CultureInfo.InvariantCulture)))
			{
				ranked.Add(Obj("rank", Obj("N", (ranked.Count + 1).ToString()), "nickname", Obj("S", entry.Gamer.Nickname ?? ""),
					"score", Obj("N", entry.Score), "gamerInDate", Obj("S", entry.Gamer.InDate)));
				gamers.Add(entry.Gamer);
			}
			if (p.Length == 3)
			{
				return new Reply(200, Obj("rows", Slice(ranked, r.Query)));
			}

			int mine = gamers.IndexOf(r.Gamer);
			if (mine < 0)
			{
				return Error(404, "NotFoundException", "not ranked");
			}
			string gapText;
			int gap = r.Query.TryGetValue("gap", out gapText) ? int.Parse(gapText) : 0;
			int first = Math.Max(0, mine - gap);
			JsonData rows = Arr();
			foreach (JsonData row in ranked.Skip(first).Take(mine - first + gap + 1))
			{
				rows.Add(row);
			}
			return new Reply(200, Obj("rows", rows));
		}

		private static string Score(Gamer gamer, Board board)
		{
			List<JsonData> rows;
			if (!gamer.Tables.TryGetValue(board.Table, out rows) || rows.Count == 0 || !rows[0].ContainsKey(board.Column) || !rows[0][board.Column].ContainsKey("N"))
			{
				return null;
			}
			return rows[0][board.Column]["N"].ToString();
		}

		#endregion

		#region Coupons

		private IEnumerable<string> CouponNumbers()
		{
			return ChartNames().Contains("SingleCoupon") ? ChartRowList("SingleCoupon").Select(row => row["CouponNumber"]["S"].ToString()) : new string[0];
		}

		private Reply CouponList(Gamer gamer)
		{
			JsonData rows = Arr();
			foreach (string number in CouponNumbers())
			{
				rows.Add(Obj("id", Obj("S", number), "isUsed", Obj("BOOL", m_usedCoupons.Contains(gamer.InDate + "/" + number))));
			}
			return new Reply(200, Obj("rows", rows));
		}

		private Reply CouponUse(Gamer gamer, string number)
		{
			if (string.IsNullOrEmpty(number) || !CouponNumbers().Contains(number))
			{
				return Error(404, "NotFoundException", "no such coupon");
			}
			if (!m_usedCoupons.Add(gamer.InDate + "/" + number))
			{
				return Error(409, "DuplicatedParameterException", "coupon already used");
			}
			return new Reply(204, null);
		}

		#endregion

		#region Rooms

		private Reply RoomOne(Request r, string[] p)
		{
			Room room = m_rooms.FirstOrDefault(x => x.Id == p[0]);
			if (room == null || p.Length > 2 || (p.Length == 2 && p[1] != "user"))
			{
				return Error(404, "NotFoundException", "no such room");
			}
			switch (r.Method + (p.Length == 2 ? " user" : ""))
			{
				case "GET":
					return new Reply(200, Obj("row", RoomRow(room)));
				case "PUT":
					room.Title = Text(r.Body, "title");
					room.State = Text(r.Body, "state");
					room.GameInfo = Text(r.Body, "gameInfo");
					return new Reply(204, null);
				case "DELETE":
					m_rooms.Remove(room);
					return new Reply(204, null);
				case "POST user":
					if (room.Users.Contains(r.Gamer))
					{
						return Error(409, "DuplicatedParameterException", "already in the room");
					}
					room.Users.Add(r.Gamer);
					return new Reply(204, null);
				case "DELETE user":
					return room.Users.Remove(r.Gamer) ? new Reply(204, null) : Error(404, "NotFoundException", "not in the room");
			}
			return Error(405, "MethodNotAllowed", r.Method);
		}

		private static JsonData RoomRow(Room room)
		{
			JsonData users = Arr();
			foreach (Gamer user in room.Users)
			{
				users.Add(GamerRow(user));
			}
			return Obj("roomId", Obj("S", room.Id), "title", Obj("S", room.Title ?? ""), "state", Obj("S", room.State ?? ""),
				"gameInfo", Obj("S", room.GameInfo ?? ""), "users", Obj("L", users));
		}

		#endregion
	}
}
