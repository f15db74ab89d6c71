// Stand-in for the game's server, part 2: friends and messages between players.
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace BackEndServer
{
	public partial class GameServer
	{
		private class Link
		{
			public Gamer From;
			public Gamer To;
			public string InDate;
		}

		private class Message
		{
			public string InDate;
			public Gamer Sender;
			public Gamer Receiver;
			public string Content;
			public bool DeletedBySender;
			public bool DeletedByReceiver;
		}

		private readonly List<Link> m_friendRequests = new List<Link>();
		private readonly List<Link> m_friends = new List<Link>();
		private readonly List<Message> m_messages = new List<Message>();

		partial void HandleMore(Request r, string route, ref Reply reply)
		{
			string path = string.Join("/", r.Path);
			string last = r.Path.Length > 0 ? r.Path[r.Path.Length - 1] : "";
			if (path.StartsWith("social/"))
			{
				reply = Social(r, path.Substring(7), last);
			}
			else
			{
				reply = Content(r, path, last);
			}
		}

		private Reply Social(Request r, string path, string last)
		{
			Gamer me = r.Gamer;
			switch (r.Method + " " + path)
			{
				case "GET friend/list":
					return new Reply(200, Obj("rows", Slice(m_friends.Where(f => f.From == me || f.To == me)
						.Select(f => GamerRow(f.From == me ? f.To : f.From)), r.Query)));
				case "GET friend/request/list":
					return new Reply(200, Obj("rows", Slice(m_friendRequests.Where(f => f.To == me).Select(f => GamerRow(f.From)), r.Query)));
				case "POST friend/request":
					return RequestFriend(me, Text(r.Body, "gamerInDate"));
				case "POST friend/accept":
					return AcceptFriend(me, Text(r.Body, "gamerInDate"));
				case "POST message":
					return SendMessage(me, Text(r.Body, "receiverInDate"), Text(r.Body, "content"));
				case "GET message/received/list":
					return new Reply(200, Obj("rows", Slice(Received(me).Select(MessageRow), r.Query)));
				case "GET message/sent/list":
					return new Reply(200, Obj("rows", Slice(Sent(me).Select(MessageRow), r.Query)));
			}

			if (r.Method == "GET" && path == "nickname/" + last)
			{
				return new Reply(200, Obj("rows", Slice(m_gamers.Where(g => g.Nickname == last).Select(GamerRow), r.Query)));
			}
			if (r.Method == "DELETE" && path == "friend/request/" + last)
			{
				return m_friendRequests.RemoveAll(f => f.To == me && f.From.InDate == last) > 0 ? new Reply(204, null) : Error(404, "NotFoundException", "no such request");
			}
			if (r.Method == "DELETE" && path == "friend/" + last)
			{
				return m_friends.RemoveAll(f => (f.From == me && f.To.InDate == last) || (f.To == me && f.From.InDate == last)) > 0
					? new Reply(204, null) : Error(404, "NotFoundException", "no such friend");
			}

			bool received = path == "message/received/" + last;
			if (received || path == "message/sent/" + last)
			{
				Message message = (received ? Received(me) : Sent(me)).FirstOrDefault(m => m.InDate == last);
				if (message == null)
				{
					return Error(404, "NotFoundException", "no such message");
				}
				if (r.Method == "GET")
				{
					return new Reply(200, Obj("row", MessageRow(message)));
				}
				if (r.Method == "DELETE")
				{
					if (received)
					{
						message.DeletedByReceiver = true;
					}
					else
					{
						message.DeletedBySender = true;
					}
					return new Reply(204, null);
				}
			}
			return null;
		}

		private Reply RequestFriend(Gamer me, string gamerInDate)
		{
			Gamer other = m_gamers.FirstOrDefault(g => g.InDate == gamerInDate);
			if (other == null || other == me)
			{
				return Error(404, "NotFoundException", "no such gamer");
			}
			if (IsFriend(me, other) || m_friendRequests.Any(f => (f.From == me && f.To == other) || (f.From == other && f.To == me)))
			{
				return Error(409, "DuplicatedParameterException", "already requested or friends");
			}
			m_friendRequests.Add(new Link { From = me, To = other, InDate = NewInDate() });
			return new Reply(204, null);
		}

		private Reply AcceptFriend(Gamer me, string gamerInDate)
		{
			Link request = m_friendRequests.FirstOrDefault(f => f.To == me && f.From.InDate == gamerInDate);
			if (request == null)
			{
				return Error(404, "NotFoundException", "no such request");
			}
			m_friendRequests.Remove(request);
			m_friends.Add(new Link { From = request.From, To = me, InDate = NewInDate() });
			return new Reply(204, null);
		}

		private bool IsFriend(Gamer a, Gamer b)
		{
			return m_friends.Any(f => (f.From == a && f.To == b) || (f.From == b && f.To == a));
		}

		private Reply SendMessage(Gamer me, string receiverInDate, string content)
		{
			Gamer receiver = m_gamers.FirstOrDefault(g => g.InDate == receiverInDate);
			if (receiver == null)
			{
				return Error(404, "NotFoundException", "no such gamer");
			}
			if (string.IsNullOrEmpty(content))
			{
				return Error(400, "BadParameterException", "no content");
			}
			m_messages.Insert(0, new Message { InDate = NewInDate(), Sender = me, Receiver = receiver, Content = content });
			return new Reply(204, null);
		}

		private IEnumerable<Message> Received(Gamer me)
		{
			return m_messages.Where(m => m.Receiver == me && !m.DeletedByReceiver);
		}

		private IEnumerable<Message> Sent(Gamer me)
		{
			return m_messages.Where(m => m.Sender == me && !m.DeletedBySender);
		}

		private static JsonData GamerRow(Gamer gamer)
		{
			return Obj("nickname", Obj("S", gamer.Nickname ?? ""), "inDate", Obj("S", gamer.InDate));
		}

		private static JsonData MessageRow(Message message)
		{
			return Obj("inDate", Obj("S", message.InDate), "content", Obj("S", message.Content),
				"senderNickname", Obj("S", message.Sender.Nickname ?? ""), "senderInDate", Obj("S", message.Sender.InDate),
				"receiverNickname", Obj("S", message.Receiver.Nickname ?? ""), "receiverInDate", Obj("S", message.Receiver.InDate));
		}

		// limit (default 10) and offset of a list.
		private static JsonData Slice(IEnumerable<JsonData> rows, Dictionary<string, string> query)
		{
			string text;
			int limit = query.TryGetValue("limit", out text) ? int.Parse(text) : DefaultLimit;
			int offset = query.TryGetValue("offset", out text) ? int.Parse(text) : 0;
			JsonData list = Arr();
			foreach (JsonData row in rows.Skip(offset).Take(limit))
			{
				list.Add(row);
			}
			return list;
		}

		partial void OnSignOut(Gamer gamer)
		{
			m_friendRequests.RemoveAll(f => f.From == gamer || f.To == gamer);
			m_friends.RemoveAll(f => f.From == gamer || f.To == gamer);
		}
	}
}
