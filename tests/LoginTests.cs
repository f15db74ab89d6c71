/*
 * Runs the login scene from launch to the game scene on a new device each time: a unique data path
 * and an engine reset per test leave no saved login, charts or bundles. `Launch` places the scene,
 * accepts a bundle download if prompted and waits for the start button, reporting whether it
 * downloaded. Tests then check the Google sign-up and the stored nickname, the chart and version
 * checks, bundle download and failure, loading rows an earlier save left on the server, the move
 * to the game scene, and token reuse and blocked accounts. `Until` also fails on any error the
 * engine loop recorded.
 */
using System;
using System.IO;
using BackEnd;
using GooglePlayGames;
using UnityEngine;
using Xunit;

/// <summary>The login scene from launch to the game scene, placed as the example places it.</summary>
public class LoginTests
{
	// The columns each table's load reads, as an earlier save left them: name:S a list of texts,
	// name:N a number, name:1 one number as text.
	private static readonly string[][] s_savedRows =
	{
		new[] { "character", "CurrHat:N", "CurrTop:N", "CurrBottom:N", "CurrWeapon:N", "CurrCase:N", "Hat:S", "Top:S", "Bottom:S", "Weapon:S", "Case:S",
			"Gold:N", "Accumulate_Etc:S", "Etc_Money:S", "BiggerAntCode:N", "BiggerBattleCode:S", "SaveTime:S", "BattleWin:S", "Begin_Tutorial:N",
			"CurrSpawnEgg:N", "CurrAntPross:N", "PlayTime:N", "Name:S" },
		new[] { "trainer", "GoldLevel:S", "RJLevel:S" },
		new[] { "ant", "GoldLevel:1", "RJLevel:S" },
		new[] { "product", "GoldLevel:S", "RJLevel:S", "RBJLevel:S" },
		new[] { "skill", "RJLevel:S", "RemainTime:S" },
		new[] { "antTier_02", "AntNum:S", "UpgradeLv:S", "SkillLv:S", "MutantNum:S", "ActivityProb:S", "AbilityProb:S", "AntLock:S", "SkillExp:S" },
		new[] { "antTier_01", "AntNum:S", "UpgradeLv:S", "SkillLv:S", "MutantNum:S", "ActivityProb:S", "AbilityProb:S", "AntLock:S", "SkillExp:S" },
		new[] { "trainerField_01", "RBJLevel:S" },
		new[] { "quest", "OneDayComplete:S", "OneDayQuest:S", "OneDayAllClear:N", "GeneralQuestLevel:S", "RepeatQuest:S", "Present:S" },
		new[] { "stage", "StatusStage:N", "NumStage:N", "ArrivalStage:N" },
		new[] { "remainTime", "Basic:S", "Store:S", "Boss:S", "ManyAmount:S" },
		new[] { "store", "Package:S" },
		new[] { "store_02", "Package_01:S", "Limited_01:S" },
		new[] { "antMine", "GoldMineLv:S", "RJMineLv:S", "RBJMineLv:S", "OpenMine:S", "CurrBoxNum:S", "RemainTime:S" },
		new[] { "mercenary", "MercenaryNum:S" },
		new[] { "antTunnel", "BestFloor:N", "CurrFloor:N", "CheckPointFloor:N", "TicketNum:N", "TicketRemainTime:N", "AccumulateKillEnemyAnt:N" },
		new[] { "attendance", "AttendanceNum:N", "CheckAttendanceNum:N" },
		new[] { "dayOfWeekDungeon", "DOWCurrTicketNum:N", "DOWCurrLevel:N", "DOWArrivalLevel:N", "DOWTicketFillCount:N" },
		new[] { "antSample", "BattleAntSampleLv:S", "FossilAntSampleLv:S", "AntQueenSampleLv:S", "BattleAntSampleNum:S", "FossilAntSampleNum:S", "AntQueenSampleNum:S" },
		new[] { "pet", "CurrPet:N", "ProssPet:S" },
		new[] { "ranking" }
	};

	public LoginTests()
	{
		// Reads the server instance so that it exists before the data path changes and the engine
		// is reset.
		BackendServer.Server.ToString();
		// A new device: no saved login, charts or bundles.
		Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Path.Combine(Path.GetTempPath(), "unity-data-" + Guid.NewGuid().ToString("N")));
		EngineLoop.Reset();
	}

	private static void Until(Func<bool> condition)
	{
		Assert.True(EngineLoop.StepUntil(condition, 10f), "the login scene stopped waiting");
		// Every wait also asserts that the engine recorded no errors up to that point.
		Assert.Empty(EngineLoop.Errors);
	}

	// Launches the login scene and clicks the download prompt's OK, up to the start button.
	private static LoginManager Launch(out bool isDownloaded)
	{
		EngineLoop.Reset();
		LoginManager login = Program.PlaceLoginScene();
		// A download prompt appears only when a bundle is missing or out of date; otherwise login
		// goes straight to the start button.
		Until(() => login.m_downloadIndetifyPanel.activeSelf || login.m_gameStartBtn.activeSelf);
		isDownloaded = login.m_downloadIndetifyPanel.activeSelf;
		if (isDownloaded)
		{
			login.OnClickDownloadOk();
			Until(() => login.m_gameStartBtn.activeSelf);
		}
		return login;
	}

	[Fact]
	public void FirstLaunchSignsUpWithGoogleAndSavesTheNickname()
	{
		bool isDownloaded;
		Launch(out isDownloaded);

		Assert.True(ES2.Load<bool>("googleLogin"));
		// Sign-up stores the Google user name as the backend nickname.
		Assert.Equal(PlayGamesPlatform.UserName, BackendServer.Backend.BMember.GetUserInfo().GetReturnValuetoJSON()["row"]["nickname"].ToString());
	}

	[Fact]
	public void ChartsAreSavedAndAnotherVersionShowsTheUpdatePanel()
	{
		LoginManager login = Program.PlaceLoginScene();
		// Set right after placing, so the version check compares a version that differs from the
		// server chart.
		OptionManager.Instance.m_sVersion = "v1.0.0";
		Until(() => login.m_updatePanel.activeSelf || login.m_downloadIndetifyPanel.activeSelf);

		Assert.True(login.m_updatePanel.activeSelf);
		Assert.False(login.m_downloadIndetifyPanel.activeSelf);
		// The panel shows the version from the server's chart, not the local one.
		Assert.Equal("업데이트 버전 : v1.8.21", login.m_updateVersionText.text);
		// Both charts are kept in PlayerPrefs as JSON text, with their column names inside.
		Assert.Contains("\"Version\"", PlayerPrefs.GetString("Version"));
		Assert.Contains("\"FileName\"", PlayerPrefs.GetString("AssetBundle"));
	}

	[Fact]
	public void AMissingBundleIsDownloadedOnceWithItsVersion()
	{
		bool isDownloaded;
		Launch(out isDownloaded);
		Assert.True(isDownloaded);
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Bundle", "FF00250.unity3d")));
		// The file is stored under Bundle and its chart version is saved beside it, which the
		// second launch compares to skip the prompt.
		Assert.Equal(1, PlayerPrefs.GetInt("FF00250.unity3d_Version", 0));

		Launch(out isDownloaded);
		Assert.False(isDownloaded);
	}

	[Fact]
	public void AFailedDownloadShowsTheFailPanelAndTriesAgain()
	{
		LoginManager login = Program.PlaceLoginManager();
		// One chart row with version 1 whose URL the server does not serve, so each download
		// attempt fails.
		PlayerPrefs.SetString("AssetBundle", "{\"rows\":[{\"FileName\":{\"S\":\"FF00250.unity3d\"},\"Version\":{\"S\":\"1\"},\"URL\":{\"S\":\""
			+ BackendServer.Server.BaseAddress + "/bundle/Unlisted.unity3d\"}}]}");
		login.CheckAssetBundles();
		login.OnClickDownloadOk();
		Until(() => login.m_downloadFailPanel.activeSelf);

		login.OnClickReStartDownloadOk();
		// Retry shows the download panel again and hides the failure, then fails the same way.
		Assert.True(login.m_downloadPanel.activeSelf);
		Assert.False(login.m_downloadFailPanel.activeSelf);
		Until(() => login.m_downloadFailPanel.activeSelf);
		Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "Bundle", "FF00250.unity3d")));
	}

	[Fact]
	public void AReturningPlayerLoadsWhatAnEarlierSaveLeftOnTheServer()
	{
		bool isDownloaded;
		LoginManager login = Launch(out isDownloaded);
		// A new player with nothing on the server starts without the load button.
		Assert.False(login.m_ServerLoadButton.activeSelf);
		foreach (string[] table in s_savedRows)
		{
			Param param = new Param();
			// Each column gets 7 in its kind: a number, one number as text, or a comma list of
			// thirty sevens.
			for (int i = 1; i < table.Length; i++)
			{
				string[] column = table[i].Split(':');
				if (column[1] == "N")
				{
					param.Add(column[0], 7);
				}
				else if (column[1] == "1")
				{
					param.Add(column[0], "7");
				}
				else
				{
					param.Add(column[0], "7,7,7,7,7,7,7,7,7,7,7,7,7,7,7,7,7,7,7,7,7,7,7,7,7,7,7,7,7,7");
				}
			}
			Assert.True(BackendServer.Backend.GameInfo.Insert(table[0], param).IsSuccess(), table[0]);
		}
		// A local play time of 3 that the server load must replace with the 7 stored above.
		ES2.Save(3, "PlayTime");

		login = Launch(out isDownloaded);
		Assert.True(login.m_ServerLoadButton.activeSelf);
		// A refused reply during the load shows the fail panel and the load button again.
		string token = BackEnd.Value.Token.accessToken;
		BackEnd.Value.Token.accessToken = "expired";
		// With the refused token the load fails, and the load button stays for another try.
		login.OnClick_LoadUsetData_Ok();
		Until(() => login.m_ServerLoadFailPanel.activeSelf);
		Assert.True(login.m_ServerLoadButton.activeSelf);
		BackEnd.Value.Token.accessToken = token;
		// The real token restored, the same button loads everything and reaches the start button.
		login.OnClick_LoadUsetData_Ok();
		Until(() => login.m_gameStartBtn.activeSelf);

		Assert.Equal(7, ES2.Load<int>("PlayTime"));
		Assert.Equal(7d, ES2.Load<double>("Gold_d"));
		// Values land under the game's own ES2 keys, not the server column names.
		Assert.Equal(7, ES2.Load<int>("Trainer_G_Hp_Lv"));
		Assert.Equal(7, ES2.Load<int>("Prod_RBJ_AutoSpawn_Lv"));
		Assert.Equal(7, ES2.Load<int>("CurrPet"));
		Assert.True(ES2.Exists("LastLoadTime"));
		Assert.False(login.m_ServerLoadFailPanel.activeSelf);
	}

	[Fact]
	public void GameStartSetsTheTrainerAndLoadsTheGameScene_WhichRunsAndSavesOnQuit()
	{
		bool isDownloaded;
		LoginManager login = Launch(out isDownloaded);
		login.OnClickGameStart();
		Until(() => EngineLoop.LastScene == "scLoading");

		Assert.Equal(PlayGamesPlatform.UserName, Trainer.Instance.m_sName);
		Assert.False(string.IsNullOrEmpty(BackEndManager.Instance.m_sServerTime));
		// Added by hand; it moves the run from scLoading to scGame.
		new GameObject("Loading").AddComponent<Loading>();
		Until(() => EngineLoop.LastScene == "scGame");

		// The game scene, placed on what the login left, starts the tutorial; quitting saves the game.
		GameScene.Place();
		EngineLoop.StepFor(2f);
		Assert.True(GameScene.Get<TutorialManager>().m_isTutorial);
		Assert.False(ES2.Exists("AccumulateEggSpawn"));
		Application.Quit();
		EngineLoop.Step(Time.fixedDeltaTime);
		// The egg spawn count is written only by the save done on quit, one step after
		// `Application.Quit`.
		Assert.True(ES2.Exists("AccumulateEggSpawn"));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void SecondLaunchLogsInWithTheSavedTokenAndABlockedAccountIsShownTheBlockPanel()
	{
		bool isDownloaded;
		Launch(out isDownloaded);
		string refreshToken = PlayerPrefs.GetString("refresh_token");

		Launch(out isDownloaded);
		Assert.Equal(PlayGamesPlatform.UserName, BackendServer.Backend.BMember.GetUserInfo().GetReturnValuetoJSON()["row"]["nickname"].ToString());
		// The second login uses the saved token and stores a new refresh token.
		Assert.NotEqual(refreshToken, PlayerPrefs.GetString("refresh_token"));

		// Blocked on the server by nickname; the next launch shows the block panel instead of the
		// start button.
		BackendServer.Server.Block(PlayGamesPlatform.UserName);
		EngineLoop.Reset();
		LoginManager login = Program.PlaceLoginScene();
		Until(() => login.m_userBlockPanel.activeSelf || login.m_gameStartBtn.activeSelf);
		Assert.True(login.m_userBlockPanel.activeSelf);
		// A blocked login clears the saved Google login flag.
		Assert.False(ES2.Load<bool>("googleLogin"));
	}
}
