/*
 * Exercises the backend SDK, reached through BackendServer.Backend, against the test server for
 * member sign-up and login, nicknames, server time, game-info tables and chart download. Many
 * calls are made twice, once blocking and once through BackendServer.Wait, which runs the callback
 * overload and returns what the callback received. Session state carries from call to call: the
 * static Token, PlayerPrefs and the server's own records. BackendServer.NewPlayer sets up the
 * player a test acts as.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using BackEnd;
using BackEnd.Value;
using LitJson;
using UnityEngine;
using Xunit;

public class SdkTests
{
	/// <summary>
	/// A shortcut to the one Backend the tests drive; the session it carries lives in static Token
	/// fields, so each call sees what the previous one left.
	/// </summary>
	private static Backend B
	{
		get { return BackendServer.Backend; }
	}

	[Fact]
	public void GoogleSignUp_ThenLoginWithStoredRefreshToken_BlockedAccountRefused()
	{
		// A random federation token keeps the account new, so the first SignUp answers 201
		// (created) rather than 200.
		string googleToken = "google-" + Guid.NewGuid().ToString("N");
		BackendReturnObject bro = BackendServer.Wait(done => B.BMember.SignUp(googleToken, FederationType.Google, "", done));
		Assert.Equal("201", bro.GetStatusCode());
		// SaveToken must run before the argument-free Login, which logs in with the stored refresh
		// token; the next line checks that token reached PlayerPrefs under "refresh_token".
		B.BMember.SaveToken(bro);
		Assert.Equal(Token.refreshToken, PlayerPrefs.GetString("refresh_token"));

		// Kept so the test can show Login issued a fresh access token instead of keeping the old
		// one.
		string oldAccess = Token.accessToken;
		bro = BackendServer.Wait(done => B.BMember.Login(done));
		Assert.True(bro.IsSuccess(), bro.ToString());
		Assert.NotEqual(oldAccess, Token.accessToken);
		Assert.True(B.BMember.GetUserInfo().IsSuccess());

		// Signing up again with the same token is a login into the same account.
		Assert.Equal("200", B.BMember.SignUp(googleToken, FederationType.Google).GetStatusCode());

		// Once the server blocks the account, both the refresh-token login and a federation
		// sign-up with the same token answer 403.
		BackendServer.Server.Block(googleToken);
		Assert.Equal("403", B.BMember.Login().GetStatusCode());
		Assert.Equal("403", B.BMember.SignUp(googleToken, FederationType.Google).GetStatusCode());
	}

	[Fact]
	public void CustomSignUpAndLogin_WrongPasswordAndTakenIdRefused_LogoutAndSignOut()
	{
		// The returned id already has an account with password "pw", so signing it up again
		// conflicts (409), a wrong password gives 401 and "pw" logs in.
		string id = BackendServer.NewPlayer();
		Assert.Equal("409", B.BMember.CustomSignUp(id, "other").GetStatusCode());
		Assert.Equal("401", B.BMember.CustomLogin(id, "wrong").GetStatusCode());
		Assert.True(B.BMember.CustomLogin(id, "pw").IsSuccess());

		// After Logout the stored tokens no longer authorize: user info and refresh login both
		// answer 401.
		Assert.True(B.BMember.Logout().IsSuccess());
		Assert.Equal("401", B.BMember.GetUserInfo().GetStatusCode());
		Assert.Equal("401", B.BMember.Login().GetStatusCode());

		Assert.True(B.BMember.CustomLogin(id, "pw").IsSuccess());
		// SignOut deletes the account, unlike Logout, so the same id and password then answer 404.
		Assert.True(BackendServer.Wait(done => B.BMember.SignOut(done)).IsSuccess());
		Assert.Equal("404", B.BMember.CustomLogin(id, "pw").GetStatusCode());
	}

	[Fact]
	public void Nickname_CreateTakenUpdate()
	{
		// A random eight-character suffix keeps the nickname free on the shared server.
		string nickname = "ant" + Guid.NewGuid().ToString("N").Substring(0, 8);
		BackendServer.NewPlayer();
		Assert.True(BackendServer.Wait(done => B.BMember.CreateNickname(true, nickname, done)).IsSuccess());

		// Under a second player the taken nickname conflicts (409); renaming to nickname + "2"
		// succeeds and GetUserInfo shows it under row.nickname.
		BackendServer.NewPlayer();
		Assert.Equal("409", B.BMember.CreateNickname(true, nickname).GetStatusCode());
		Assert.True(BackendServer.Wait(done => B.BMember.UpdateNickname(true, nickname + "2", done)).IsSuccess());
		Assert.Equal(nickname + "2", B.BMember.GetUserInfo().GetReturnValuetoJSON()["row"]["nickname"].ToString());
	}

	[Fact]
	public void ServerTime_BlockingAndCallback()
	{
		BackendServer.NewPlayer();
		// One loop body checks both forms: the blocking call and the callback one through Wait.
		foreach (BackendReturnObject bro in new[] { B.Utils.ServerTime(), BackendServer.Wait(done => B.Utils.ServerTime(done)) })
		{
			// AdjustToUniversal keeps the parsed utcTime in UTC so it compares with
			// DateTime.UtcNow; a skew of a minute or more fails.
			DateTime utc = DateTime.Parse(bro.GetReturnValuetoJSON()["utcTime"].ToString(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
			Assert.True(Math.Abs((utc - DateTime.UtcNow).TotalMinutes) < 1);
		}

		// An invalid access token shows calls are authorized by Token.accessToken: the server
		// answers 401.
		Token.accessToken = "expired";
		Assert.Equal("401", B.Utils.ServerTime().GetStatusCode());
	}

	[Fact]
	public void GameInfo_InsertFindUpdateDelete_AndLog()
	{
		BackendServer.NewPlayer();
		Param param = new Param();
		param.Add("ClearStage", 11);
		param.Add("Name", "queen");
		// The new row's inDate, read from the insert result, keys the later FindOne, Update and
		// Delete.
		BackendReturnObject bro = BackendServer.Wait(done => B.GameInfo.Insert("ranking", param, done));
		string inDate = bro.GetInDate();
		Assert.True(bro.IsSuccess() && bro.HasInDate(), bro.ToString());

		// Each column comes wrapped by type, "S" for strings and "N" for numbers, with numbers as
		// text, so 11 reads back as "11".
		JsonData rows = BackendServer.Wait(done => B.GameInfo.FindList("ranking", done)).Rows();
		Assert.Equal(inDate, rows[0]["inDate"]["S"].ToString());
		Assert.Equal("11", rows[0]["ClearStage"]["N"].ToString());
		Assert.Equal("queen", rows[0]["Name"]["S"].ToString());

		Param change = new Param();
		change.Add("ClearStage", 12);
		Assert.True(BackendServer.Wait(done => B.GameInfo.Update("ranking", inDate, change, done)).IsSuccess());
		Assert.Equal("12", B.GameInfo.FindOne("ranking", inDate).GetReturnValuetoJSON()["row"]["ClearStage"]["N"].ToString());

		// This is the player's inDate, not the row's; FindPublicListByGamerIndate finds rows by
		// their owner.
		string gamerInDate = B.BMember.GetUserInfo().GetReturnValuetoJSON()["row"]["inDate"].ToString();
		Assert.Equal(inDate, B.GameInfo.FindPublicListByGamerIndate("ranking", gamerInDate).Rows()[0]["inDate"]["S"].ToString());
		Assert.Contains("ranking", B.GameInfo.FindTableList().GetReturnValue());

		// After Delete the list is empty and FindOne on that inDate answers 404.
		Assert.True(B.GameInfo.Delete("ranking", inDate).IsSuccess());
		Assert.Equal(0, B.GameInfo.FindList("ranking").Rows().Count);
		Assert.Equal("404", B.GameInfo.FindOne("ranking", inDate).GetStatusCode());

		Param log = new Param();
		log.Add("CouponCode", "A1");
		Assert.True(BackendServer.Wait(done => B.GameInfo.InsertLog("UseCoupon", log, done)).IsSuccess());
		// InsertLog lands in the server's Logs, tagged with its logType and the gamer's inDate.
		Assert.Contains(BackendServer.Server.Logs, l => l["logType"].ToString() == "UseCoupon" && l["gamerInDate"].ToString() == gamerInDate);
	}

	[Fact]
	public void GameInfo_FindListPages()
	{
		BackendServer.NewPlayer();
		// Three rows with Step 0, 1 and 2, inserted in that order.
		string[] inDates = Enumerable.Range(0, 3).Select(i =>
		{
			Param param = new Param();
			param.Add("Step", i);
			return B.GameInfo.Insert("quest", param).GetInDate();
		}).ToArray();

		// A limit of 2 returns the newest first, inDates[2] then inDates[1]; FirstKey is the
		// cursor for the next page.
		BackendReturnObject first = B.GameInfo.FindList("quest", 2);
		Assert.Equal(new[] { inDates[2], inDates[1] }, Enumerable.Range(0, 2).Select(i => first.Rows()[i]["inDate"]["S"].ToString()));
		// With the cursor the next page holds the one row left, inDates[0]; having nothing after
		// it, it carries no FirstKey.
		BackendReturnObject next = B.GameInfo.FindList("quest", first.FirstKey().ToString(), 2);
		Assert.Equal(inDates[0], next.Rows()[0]["inDate"]["S"].ToString());
		Assert.False(next.HasFirstKey());
	}

	[Fact]
	public void Charts_GetChartAndSave_WritesVersionAndAssetBundle()
	{
		BackendServer.NewPlayer();
		// The result of GetChartAndSave goes to SaveChart, which stores chart JSON in PlayerPrefs
		// under keys such as "Version" and "AssetBundle".
		BackendReturnObject bro = BackendServer.Wait(done => B.Chart.GetChartAndSave(done));
		B.Chart.SaveChart(bro);

		// OptionManager.m_sVersion; CheckVersion compares it with rows[0].Version.
		Assert.Equal("v1.8.21", JsonMapper.ToObject(PlayerPrefs.GetString("Version"))["rows"][0]["Version"]["S"].ToString());

		// The bundle row's Version must parse as an int (the Parse throws otherwise), and its URL
		// must point at the test server and answer 200.
		JsonData bundle = JsonMapper.ToObject(PlayerPrefs.GetString("AssetBundle"))["rows"][0];
		Assert.Equal("FF00250.unity3d", bundle["FileName"]["S"].ToString());
		int.Parse(bundle["Version"]["S"].ToString());
		string url = bundle["URL"]["S"].ToString();
		Assert.StartsWith(BackendServer.Server.BaseAddress, url);
		using (HttpWebResponse response = (HttpWebResponse)WebRequest.Create(url).GetResponse())
		{
			Assert.Equal(HttpStatusCode.OK, response.StatusCode);
		}
	}
}
