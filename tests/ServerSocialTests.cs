/*
 * Drives the SDK's social and content calls against the test server with several players: friends,
 * messages, rank boards, notices and events, coupons, receipts and rooms. As(player) switches the
 * SDK session to that player, so the order of As calls decides who acts in each step. Column
 * flattens a response's rows into the string values of one column, which most assertions compare
 * as arrays. Tests that change server-wide settings, such as receipt acceptance, put them back in
 * a finally block.
 */
using System;
using System.Linq;
using BackEnd;
using BackEnd.Game;
using LitJson;
using Xunit;
using static BackendServer;

public class ServerSocialTests
{
	/// <summary>
	/// A shortcut to the shared Backend; its session is the player last chosen with As.
	/// </summary>
	private static Backend B
	{
		get { return BackendServer.Backend; }
	}

	/// <summary>
	/// Reads rows[i][column]["S"], so it suits string columns only; a response with no rows gives
	/// an empty array, which the Assert.Empty checks rely on.
	/// </summary>
	private static string[] Column(BackendReturnObject bro, string column)
	{
		JsonData rows = bro.Rows();
		return Enumerable.Range(0, rows.Count).Select(i => rows[i][column]["S"].ToString()).ToArray();
	}

	/// <summary>
	/// Leaves b as the current player, since As(b) runs last; callers switch back themselves.
	/// </summary>
	private static void MakeFriends(Player a, Player b)
	{
		As(a);
		Assert.True(B.Social.Friend.RequestFrined(b.InDate).IsSuccess());
		As(b);
		Assert.True(B.Social.Friend.AcceptFriend(a.InDate).IsSuccess());
	}

	[Fact]
	public void Friends_RequestAcceptRejectListBreak()
	{
		// Each named player carries a Nickname and an InDate; the friend calls key players by
		// InDate.
		Player a = NewNamedPlayer(), b = NewNamedPlayer(), c = NewNamedPlayer();
		As(a);
		// The lookup by nickname must return b's inDate.
		JsonData found = Wait(done => B.Social.GetGamerIndateByNickname(b.Nickname, done)).Rows();
		Assert.Equal(b.InDate, found[0]["inDate"]["S"].ToString());
		Assert.True(Wait(done => B.Social.Friend.RequestFrined(b.InDate, done)).IsSuccess());
		// A second request to the same player conflicts (409).
		Assert.Equal("409", B.Social.Friend.RequestFrined(b.InDate).GetStatusCode());
		As(c);
		Assert.True(B.Social.Friend.RequestFrined(b.InDate).IsSuccess());

		As(b);
		// The request list holds a before c; the call with arguments (1, 1) returns only c, the
		// second entry.
		Assert.Equal(new[] { a.Nickname, c.Nickname }, Column(Wait(done => B.Social.Friend.GetRequestedFrinedList(done)), "nickname"));
		Assert.Equal(new[] { c.InDate }, Column(B.Social.Friend.GetRequestedFrinedList(1, 1), "inDate"));
		// Accepting a and rejecting c leaves no pending requests, and only a joins b's friend
		// list.
		Assert.True(Wait(done => B.Social.Friend.AcceptFriend(a.InDate, done)).IsSuccess());
		Assert.True(Wait(done => B.Social.Friend.RejectFriend(c.InDate, done)).IsSuccess());
		Assert.Empty(Column(B.Social.Friend.GetRequestedFrinedList(), "inDate"));
		Assert.Equal(new[] { a.Nickname }, Column(Wait(done => B.Social.Friend.GetFriendList(done)), "nickname"));

		As(a);
		// The friendship shows from a's side too; when a breaks it, b's list empties as well.
		Assert.Equal(new[] { b.InDate }, Column(B.Social.Friend.GetFriendList(), "inDate"));
		Assert.True(Wait(done => B.Social.Friend.BreakFriend(b.InDate, done)).IsSuccess());
		As(b);
		Assert.Empty(Column(B.Social.Friend.GetFriendList(), "inDate"));
	}

	[Fact]
	public void Messages_SendListReadDelete()
	{
		Player a = NewNamedPlayer(), b = NewNamedPlayer();
		// The two players are made friends before any message is sent.
		MakeFriends(a, b);
		As(a);
		Assert.True(Wait(done => B.Social.Message.SendMessage(b.InDate, "hello", done)).IsSuccess());
		BackendReturnObject sent = Wait(done => B.Social.Message.GetSentMessageList(done));
		Assert.Equal(new[] { b.Nickname }, Column(sent, "receiverNickname"));
		// The inDate from the sender's list is the key the receiver also uses to read and delete
		// the message.
		string inDate = Column(sent, "inDate")[0];

		As(b);
		BackendReturnObject received = Wait(done => B.Social.Message.GetRecievedMessageList(done));
		Assert.Equal(new[] { a.Nickname }, Column(received, "senderNickname"));
		// A single received message is read by that inDate; its text sits at row.content.S.
		Assert.Equal("hello", B.Social.Message.GetReceivedMessage(inDate).GetReturnValuetoJSON()["row"]["content"]["S"].ToString());
		Assert.True(Wait(done => B.Social.Message.DeleteReceivedMessage(inDate, done)).IsSuccess());
		Assert.Empty(Column(B.Social.Message.GetRecievedMessageList(), "inDate"));

		// The sender keeps its copy until it deletes it too.
		As(a);
		Assert.True(B.Social.Message.GetSentMessage(inDate).IsSuccess());
		Assert.True(Wait(done => B.Social.Message.DeleteSentMessage(inDate, done)).IsSuccess());
		Assert.Equal("404", B.Social.Message.GetSentMessage(inDate).GetStatusCode());
	}

	[Fact]
	public void Rank_BoardsScoredFromRankingAndAntTunnelRows()
	{
		Player low = NewNamedPlayer(), high = NewNamedPlayer();
		foreach (Player p in new[] { low, high })
		{
			As(p);
			// Scores one apart fix the order; each is written to ranking.ClearStage and to
			// antTunnel.BestFloor.
			int score = p == low ? 1000001 : 1000002;
			Param ranking = new Param();
			ranking.Add("ClearStage", score);
			Assert.True(B.GameInfo.Insert("ranking", ranking).IsSuccess());
			Param tunnel = new Param();
			tunnel.Add("BestFloor", score);
			tunnel.Add("AccumulateKillEnemyAnt", 3);
			Assert.True(B.GameInfo.Insert("antTunnel", tunnel).IsSuccess());
		}

		// Seven boards come back in a fixed order, checked by title.
		JsonData boards = Wait(done => B.Rank.RankList(done)).Rows();
		Assert.Equal(new[] { "ClearStage", "KillEnemy", "PlayTime", "BossWin", "ManyAmountWin", "ATBestFloor", "ATKillEnemy" },
			Enumerable.Range(0, boards.Count).Select(i => boards[i]["title"]["S"].ToString()));
		// Boards 0 (ClearStage) and 5 (ATBestFloor) are the ones fed by the inserted columns.
		foreach (int board in new[] { 0, 5 })
		{
			string uuid = boards[board]["uuid"]["S"].ToString();
			JsonData top = Wait(done => B.Rank.RankOne(uuid, done)).Rows();
			// high ranks above low: ranks "1" and "2", with top score 1000002.
			Assert.Equal(new[] { high.Nickname, low.Nickname }, new[] { 0, 1 }.Select(i => top[i]["nickname"]["S"].ToString()));
			Assert.Equal(new[] { "1", "2" }, new[] { 0, 1 }.Select(i => top[i]["rank"]["N"].ToString()));
			Assert.Equal("1000002", top[0]["score"]["N"].ToString());

			// The current player is the high scorer.
			JsonData mine = Wait(done => B.Rank.GetMyRank(uuid, 0, done)).Rows();
			// With 0 the first row is the player's own at rank 1; with 1 the result holds two
			// rows.
			Assert.Equal("1", mine[0]["rank"]["N"].ToString());
			Assert.Equal(2, B.Rank.GetMyRank(uuid, 1).Rows().Count);
		}
	}

	[Fact]
	public void NoticesAndEvents_ListAndOne()
	{
		NewPlayer();
		// The first notice and the first event each need a parseable postingDate and non-empty
		// content.
		JsonData notice = B.Notice.NoticeList().Rows()[0];
		JsonData noticeEvent = Wait(done => B.Event.EventList(done)).Rows()[0];
		foreach (JsonData row in new[] { notice, noticeEvent })
		{
			DateTime.Parse(row["postingDate"]["S"].ToString());
			Assert.NotEmpty(row["content"]["S"].ToString());
		}

		// Fetching one by inDate gives the same title as the list; an event lookup with a notice's
		// inDate answers 404.
		string noticeInDate = notice["inDate"]["S"].ToString(), eventInDate = noticeEvent["inDate"]["S"].ToString();
		Assert.Equal(notice["title"]["S"].ToString(), Wait(done => B.Notice.NoticeOne(noticeInDate, done)).GetReturnValuetoJSON()["row"]["title"]["S"].ToString());
		Assert.Equal(noticeEvent["title"]["S"].ToString(), B.Event.EventOne(eventInDate).GetReturnValuetoJSON()["row"]["title"]["S"].ToString());
		Assert.Equal("404", B.Event.EventOne(noticeInDate).GetStatusCode());
	}

	[Fact]
	public void Coupon_UsedOncePerPlayer_UnknownRefused()
	{
		NewPlayer();
		// One use succeeds, a second by the same player conflicts (409), and an unknown code
		// answers 404.
		Assert.True(B.Coupon.CouponUse("ANTGOLD2019").IsSuccess());
		Assert.Equal("409", Wait(done => B.Coupon.CouponUse("ANTGOLD2019", done)).GetStatusCode());
		Assert.Equal("404", B.Coupon.CouponUse("NOSUCHCOUPON").GetStatusCode());
		JsonData coupons = B.Coupon.CouponList().Rows();
		// CouponList then marks the used coupon with isUsed.BOOL true.
		Assert.Contains(Enumerable.Range(0, coupons.Count).Select(i => coupons[i]), c => c["id"]["S"].ToString() == "ANTGOLD2019" && (bool)c["isUsed"]["BOOL"]);

		NewPlayer();
		// A fresh player can use the same coupon, so the one-use limit is per player.
		Assert.True(B.Coupon.CouponUse("ANTGOLD2019").IsSuccess());
	}

	[Fact]
	public void Receipts_RefusedUntilTheServerIsToldToAccept()
	{
		NewPlayer();
		// Builds a Google Play receipt in three layers: the purchase JSON becomes a string inside
		// the payload, and the payload's JSON becomes a string inside the receipt.
		JsonData purchase = new JsonData();
		purchase["productId"] = "package_01";
		purchase["purchaseToken"] = "token-1";
		JsonData payload = new JsonData();
		payload["json"] = purchase.ToJson();
		payload["signature"] = "sig";
		JsonData receipt = new JsonData();
		receipt["Store"] = "GooglePlay";
		receipt["Payload"] = payload.ToJson();

		// Until SetReceiptsAccepted(true), the server refuses both Google and Apple receipts.
		Assert.False(Wait(done => B.Receipt.IsValidateGooglePurchase(receipt.ToJson(), "receiptDescription", done)).IsSuccess());
		Assert.False(B.Receipt.IsValidateApplePurchase("apple-receipt", "receiptDescription").IsSuccess());
		Server.SetReceiptsAccepted(true);
		try
		{
			Assert.True(Wait(done => B.Receipt.IsValidateGooglePurchase(receipt.ToJson(), "receiptDescription", done)).IsSuccess());
			Assert.True(B.Receipt.IsValidateApplePurchase("apple-receipt", "receiptDescription").IsSuccess());
		}
		finally
		{
			// Restores refusal whatever happens above, so later tests meet the default server.
			Server.SetReceiptsAccepted(false);
		}
	}

	[Fact]
	public void Rooms_CreateJoinUpdateExitDelete()
	{
		// The room client is built directly with BackendServer's ClientAppId and SignatureKey; the
		// last two arguments are empty strings.
		_Room rooms = new _Room(ClientAppId, SignatureKey, "", "");
		Player owner = NewNamedPlayer(), guest = NewNamedPlayer();
		As(owner);
		// CreateRoom returns the id at the top level as roomId.
		string roomId = Wait(done => rooms.CreateRoom("ants", "open", "{}", done)).GetReturnValuetoJSON()["roomId"].ToString();
		Assert.Contains(roomId, Column(rooms.GetRommList(), "roomId"));

		As(guest);
		Assert.True(Wait(done => rooms.JoinRoom(roomId, done)).IsSuccess());
		// Joining a room twice conflicts (409); after the guest joins, users holds two entries.
		Assert.Equal("409", rooms.JoinRoom(roomId).GetStatusCode());
		Assert.True(rooms.UpdateRoom(roomId, "queens", "full").IsSuccess());
		JsonData room = Wait(done => rooms.GetRoom(roomId, done)).GetReturnValuetoJSON()["row"];
		Assert.Equal("queens", room["title"]["S"].ToString());
		Assert.Equal(2, room["users"]["L"].Count);

		Assert.True(rooms.ExitRoom(roomId).IsSuccess());
		// A second exit answers 404 because the guest has already left.
		Assert.Equal("404", rooms.ExitRoom(roomId).GetStatusCode());
		// Once deleted, GetRoom on the id answers 404.
		Assert.True(Wait(done => rooms.DeleteRoom(roomId, done)).IsSuccess());
		Assert.Equal("404", rooms.GetRoom(roomId).GetStatusCode());
	}
}
