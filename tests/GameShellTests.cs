/*
 * Drives the game scene through its shell features, each test starting from a fresh `Load` and
 * checking what the scene shows, what ES2 and PlayerPrefs hold and what the backend server
 * received. `Load` hands `GameScene.Load` an arrange action that runs before the scene's own start
 * logic. Tests use it to seed ES2 values, to hide panels (so a later active panel proves the game
 * opened it) and to `Watch` prefabs. A `Probe` on a watched prefab records every copy the game
 * instantiates in one static list, which `Load` clears and `Made<T>` filters by component. `Until`
 * and `EngineLoop.StepUntil` advance the engine until a condition holds or ten seconds pass, and
 * `NoErrors` closes most tests.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>The game scene's shell: save and load, attendance, quests, ranking, notices, coupons, options, tutorial, friends, back key.</summary>
public class GameShellTests : IDisposable
{
	/// <summary>
	/// Captured from the current culture when the class is initialised; `Dispose` assigns it back
	/// after every test, because the tutorial test switches the thread to a comma-decimal culture.
	/// </summary>
	private static readonly CultureInfo s_culture = CultureInfo.CurrentCulture;

	// Rides on a prefab to list the objects the game instantiates from it.
	private class Probe : MonoBehaviour
	{
		/// <summary>
		/// One list shared by every `Probe` in the run, in creation order. It is static, so it
		/// spans scenes; `Load` and the rank test clear it before each new scene.
		/// </summary>
		public static readonly List<GameObject> Made = new List<GameObject>();

		private void Awake()
		{
			// Each instance copied from a watched prefab carries a `Probe` and adds its own object
			// here when it wakes, which lets the tests reach rows and panels the game builds at
			// run time.
			Made.Add(gameObject);
		}
	}

	private static void Watch(GameObject prefab)
	{
		// Must run before the game instantiates from the prefab, which is why tests call it inside
		// an arrange action or a `Place` callback.
		prefab.AddComponent<Probe>();
	}

	private static List<T> Made<T>() where T : Component
	{
		// Unity's overloaded `!=` also drops objects destroyed since they were made, such as list
		// rows removed after a refresh. Objects without a `T` are skipped, so index 0 is the first
		// live `T` made since the last clear.
		return Probe.Made.Where(go => go != null).Select(go => go.GetComponent<T>()).Where(c => c != null).ToList();
	}

	// Loads the game scene for a player past the tutorial (or a new one).
	private static void Load(bool isTutorialDone = true, Action arrange = null)
	{
		// Cleared before the scene is built so that `Made<T>` only sees objects of this load.
		Probe.Made.Clear();
		GameScene.Load(() =>
		{
			if (isTutorialDone)
			{
				// Saving 1 under `Begin_Tutorial` before the scene reads it skips the tutorial;
				// `Load(false)` leaves it unset so the tutorial starts.
				ES2.Save(1, "Begin_Tutorial");
			}
			if (arrange != null)
			{
				// Runs after the tutorial flag is written, so an arrange action can overwrite it
				// or any other key.
				arrange();
			}
		});
	}

	private static void Until(Func<bool> condition)
	{
		// The failure message carries at most the first three errors the engine loop recorded, to
		// show why the awaited state never came.
		Assert.True(EngineLoop.StepUntil(condition, 10f), "the game stopped waiting" + string.Join("\n", EngineLoop.Errors.Select(e => e.ToString()).Take(3)));
	}

	public void Dispose()
	{
		// Clearing the default makes threads created later use the system culture again rather
		// than the culture set by the tutorial test.
		CultureInfo.DefaultThreadCurrentCulture = null;
		CultureInfo.CurrentCulture = s_culture;
	}

	// Errors of the game's own paths.
	private static void NoErrors()
	{
		// Errors that the engine loop collected from the game's code during the test; any entry
		// fails it.
		Assert.Empty(EngineLoop.Errors);
	}

	private static JsonData Es2()
	{
		// ES2 keeps its values in one JSON file under the persistent data path, so reading it
		// whole lets two saves be compared key by key.
		return JsonMapper.ToObject(File.ReadAllText(Path.Combine(Application.persistentDataPath, "ES2.json")));
	}

	[Fact]
	public void SaveToServer_ThenLoadOnFreshInstall_GivesSameValues()
	{
		Load();
		BackendServer.Player player = GameScene.Player;
		GameOption option = GameScene.Get<GameOption>();
		Trainer.Instance.AddGold(12345);
		Trainer.Instance.AddRedJelly(77);
		// Hidden first, so that its being active after the wait proves this save reached the
		// success step.
		option.m_saveSuccessPanel.SetActive(false);
		option.OnClick_Save_Ok();
		// `m_isSave` stays true while the save's server calls run; the wait ends when the save
		// finishes, whether or not it succeeded.
		Until(() => !option.m_isSave);
		Assert.True(option.m_saveSuccessPanel.activeSelf);
		NoErrors();
		// The local save as it stood after the server save, kept to compare with what the later
		// server load writes back.
		JsonData saved = Es2();

		Load();
		// Makes the SDK act as the first player again, so the load reads the rows that player
		// saved.
		BackendServer.As(player);
		option = GameScene.Get<GameOption>();
		option.OnClick_Load_Ok();
		// A successful server load leaves the game scene for scLoading; the ES2 file is read only
		// after that switch.
		Until(() => EngineLoop.LastScene == "scLoading");
		NoErrors();
		JsonData loaded = Es2();
		foreach (string key in new[] { "Gold_d", "RedJelly", "Begin_Tutorial", "PlayTime" })
		{
			// Compared as text, so a number that comes back as another JSON type, or a value that
			// drifts, fails the test.
			Assert.Equal(saved[key].ToString(), loaded[key].ToString());
		}
	}

	[Fact]
	public void Save_AfterExpiredToken_LogsInAgain_SecondSaveUpdatesRows()
	{
		Load();
		GameOption option = GameScene.Get<GameOption>();
		for (int i = 0; i < 2; i++)
		{
			// The first save meets a 401 on its first lookup; the second finds every row's inDate.
			BackEnd.Value.Token.accessToken = i == 0 ? "expired" : BackEnd.Value.Token.accessToken;
			option.m_saveSuccessPanel.SetActive(false);
			option.OnClick_Save_Ok();
			Until(() => !option.m_isSave);
			Assert.True(option.m_saveSuccessPanel.activeSelf);
		}
		// Exactly one row per table shows that the second save updated each row through its stored
		// inDate instead of inserting another.
		foreach (string table in GameScene.Get<GameManager>().m_sIndateTabeName)
		{
			Assert.Equal(1, BackendServer.Backend.GameInfo.FindList(table).GetReturnValuetoJSON()["rows"].Count);
		}
		Assert.NotEqual("", CustomUtile.ES2_Load<string>("LastServerSaveTime", ""));
		NoErrors();
	}

	[Fact]
	public void Attendance_OpensOnStart_GivesTheDaysItemsOnce_WritesTheLog()
	{
		// Hidden before the scene starts, so the active panel below shows that attendance opened
		// it at launch.
		Load(arrange: () => GameScene.Get<AttendanceController>().m_attendancePanel.SetActive(false));
		AttendanceController attendance = GameScene.Get<AttendanceController>();
		Assert.True(attendance.m_attendancePanel.activeSelf);
		int redJelly = Trainer.Instance.m_nRedJelly;
		int jellyPiece = Trainer.Instance.m_nJellyPeiece;
		attendance.OnClick_ReceiveItem();
		// The second click must not pay again; the counts below would be doubled if it did.
		attendance.OnClick_ReceiveItem();
		// Day 1: RJ 50 and JP 30.
		Assert.Equal(redJelly + 50, (int)Trainer.Instance.m_nRedJelly);
		Assert.Equal(jellyPiece + 30, (int)Trainer.Instance.m_nJellyPeiece);
		Assert.False(attendance.m_attendancePanel.activeSelf);
		// The claimed day is stored zero-based, so day 1 reads 0 (−1 is the default if the key
		// were missing).
		Assert.Equal(0, CustomUtile.ES2_Load("CheckAttendanceNum", -1));
		// The log is sent in the background, so it is polled. It must carry this player's inDate,
		// day 1 and DoubleReward "false".
		Assert.True(EngineLoop.StepUntil(() => BackendServer.Server.Logs.Exists(l => l["logType"].ToString() == "AttendanceReward"
			&& l["gamerInDate"].ToString() == GameScene.Player.InDate && l["param"]["Day"]["N"].ToString() == "1"
			&& l["param"]["DoubleReward"]["S"].ToString() == "false"), 10f));
		NoErrors();
	}

	[Fact]
	public void Attendance_NextDayAdvances_PackageDoubles_Day15StartsTheCycleAgain()
	{
		// Parsed and printed with the current culture, in the same form the game compares
		// `LastSaveTime` against.
		string yesterday = DateTime.Parse(BackEndManager.Instance.GetReturnServerTime()).AddDays(-1).ToString();
		// Day 2 after day 1 was claimed yesterday, with the attendance package: RJ 60 and RBJ 25, twice over.
		Load(arrange: () =>
		{
			ES2.Save(yesterday, "LastSaveTime");
			ES2.Save(0, "AttendanceNum");
			ES2.Save(0, "CheckAttendanceNum");
			ES2.Save(1, "Attendance_Package");
		});
		AttendanceController attendance = GameScene.Get<AttendanceController>();
		// A claim of index 0 yesterday moves today's index to 1, i.e. day 2.
		Assert.Equal(1, (int)attendance.m_nAttendanceNum);
		int rainbowJelly = Trainer.Instance.m_nRainbowJelly;
		attendance.OnClick_ReceiveItem();
		// 25 rainbow jellies doubled by the package gives 50.
		Assert.Equal(rainbowJelly + 50, (int)Trainer.Instance.m_nRainbowJelly);

		// Day 15 claimed yesterday: the cycle starts again at day 1.
		Load(arrange: () =>
		{
			ES2.Save(yesterday, "LastSaveTime");
			ES2.Save(14, "AttendanceNum");
			ES2.Save(14, "CheckAttendanceNum");
		});
		attendance = GameScene.Get<AttendanceController>();
		// Index 14 claimed yesterday wraps to 0, and the claimed index drops to −1, so nothing of
		// the new cycle counts as received.
		Assert.Equal(0, (int)attendance.m_nAttendanceNum);
		Assert.Equal(-1, (int)attendance.m_nCheckAttendanceNum);
		NoErrors();
	}

	[Fact]
	public void Quests_CountGameEvents_PayDailyRepeatGeneralAndPresentRewards()
	{
		Load(arrange: () =>
		{
			ES2.Save(1, "BiggerBossCodeNum");
			ES2.Save(5, "CurrSpawnEgg");
			// Watching the present panel prefab gives the test the panel that the general quest
			// reward opens.
			Watch(GameScene.Get<QuestManager>().m_presentPanelPrefab);
		});
		GameManager game = GameScene.Get<GameManager>();
		QuestManager quest = GameScene.Get<QuestManager>();
		// The ant limit is raised so that none of the five auto spawns below is refused.
		game.m_nMaxAntProssNum = 50;
		int rainbowJelly = Trainer.Instance.m_nRainbowJelly;
		// Five auto spawns: daily quest 6 (3 auto spawns) and repeat quest 7 (5) are ready.
		for (int i = 0; i < 5; i++)
		{
			Assert.True(game.AutoSpawn());
		}
		// Daily quest 6's objective text switches to the receive label once its three spawns are
		// counted.
		Assert.Equal("받 기", quest.m_arr_OneDay_ObjectiveText[6].text);
		quest.OnClick_OneDay_ReceiveReward(6);
		quest.OnClick_Quest_Repeat(7);
		// General quest 2: the first boss beaten.
		Assert.True(quest.m_arr_General_Button[2].enabled);
		quest.OnClick_Quest_General(2);
		// The general reward arrives through a present panel; its own receive button pays it and
		// marks `Present_00`.
		Made<PresentPanel>()[0].OnClick_Receive();
		// 20 + 5 + 30 + 100 rainbow jellies fly to the counter.
		Until(() => Trainer.Instance.m_nRainbowJelly == rainbowJelly + 155);
		Assert.Equal(1, CustomUtile.ES2_Load("Quest_OneDay_06_Complete", 0));
		Assert.Equal(1, CustomUtile.ES2_Load("Quest_General_02_Lv", 0));
		Assert.Equal(1, CustomUtile.ES2_Load("Present_00", 0));
		// Five of five counted spawns pay one round and leave nothing accumulated.
		Assert.Equal(0, (int)quest.m_nRepeatAccumulate[7]);
		NoErrors();
	}

	[Fact]
	public void Quests_AllClearAfterFour_RepeatPaysEveryFullRound_NewDayResetsDailies()
	{
		Load(arrange: () =>
		{
			// Today's server time as the last save keeps the daily quests from resetting at load.
			ES2.Save(BackEndManager.Instance.m_sServerTime, "LastSaveTime");
			for (int i = 1; i <= 4; i++)
			{
				// A count of 1000 on daily quests 1 to 4 is past their targets, which makes the
				// all-clear button usable.
				ES2.Save(1000, "Quest_OneDay_0" + i);
			}
			ES2.Save(12, "Quest_Repeat_Accumulate_07");
		});
		QuestManager quest = GameScene.Get<QuestManager>();
		Assert.True(quest.m_OneDay_AllClearButton.enabled);
		int redJelly = Trainer.Instance.m_nRedJelly;
		int rainbowJelly = Trainer.Instance.m_nRainbowJelly;
		quest.OnClick_OneDay_AllClearReceiveReward();
		// 12 of 5: two rounds paid, 2 kept.
		quest.OnClick_Quest_Repeat(7);
		// The combined payout of the all-clear reward and the two repeat rounds; the counter only
		// shows it once the animation lands.
		Until(() => Trainer.Instance.m_nRedJelly == redJelly + 10 && Trainer.Instance.m_nRainbowJelly == rainbowJelly + 10);
		// 12 with a round of 5: 12 − 2×5 = 2 kept.
		Assert.Equal(2, (int)quest.m_nRepeatAccumulate[7]);
		Assert.Equal(1, CustomUtile.ES2_Load("Quest_OneDay_AllClear_Complete", 0));

		string yesterday = DateTime.Parse(BackEndManager.Instance.m_sServerTime).AddDays(-1).ToString();
		// A last save dated yesterday is a new day: completion flags go back to 0 and daily
		// counters restart.
		Load(arrange: () =>
		{
			ES2.Save(yesterday, "LastSaveTime");
			ES2.Save(1, "Quest_OneDay_06_Complete");
			ES2.Save(1, "Quest_OneDay_AllClear_Complete");
			ES2.Save(3, "Quest_OneDay_06");
		});
		quest = GameScene.Get<QuestManager>();
		Assert.Equal(0, CustomUtile.ES2_Load("Quest_OneDay_06_Complete", 1));
		Assert.Equal(0, CustomUtile.ES2_Load("Quest_OneDay_AllClear_Complete", 1));
		// Quest 6 was at 3 before the reset; after it, the text shows 0 of the target 3.
		Assert.Equal("0 / 3", quest.m_arr_OneDay_ObjectiveText[6].text);
		NoErrors();
	}

	[Fact]
	public void Ranking_ShowsTheSevenBoardsAndMyRank_FromTheSavedRows()
	{
		// Four boss wins are saved to the server, so one of the player's boards shows the score 4.
		Load(arrange: () => ES2.Save(4, "BossWin"));
		BackendServer.Player player = GameScene.Player;
		GameOption option = GameScene.Get<GameOption>();
		option.OnClick_Save_Ok();
		Until(() => !option.m_isSave);

		// The next launch asks for the boards as the game option wakes.
		Load(arrange: () =>
		{
			BackendServer.As(player);
			// Set by arrange because the boards are requested as the option object wakes, before
			// the test could watch the prefab.
			Watch(GameScene.Get<GameOption>().m_rankPanelPrafab);
		});
		option = GameScene.Get<GameOption>();
		AssertRanksShown(option, player);
		option.OnClickOpenGameOption();
		option.OnClick_OpenAllRanking();
		option.OnClick_OpenRankingContent(3);
		// Opening content 3 keeps the all-ranking panel up and shows the fourth board.
		Assert.True(option.m_allRankPanel.activeSelf && option.m_arrRankPanel[3].activeSelf);
		GameScene.Get<GameManager>().OnCurrEscape();
		// The first escape closes the board, the second the all-ranking panel.
		GameScene.Get<GameManager>().OnCurrEscape();
		Assert.False(option.m_allRankPanel.activeSelf);

		// A load from the server goes through scLoading to the game scene again, in the same run.
		option.OnClick_Load_Ok();
		Until(() => EngineLoop.LastScene == "scLoading");
		// The test adds the loading component itself; its work moves the run on to scGame.
		new GameObject("Loading").AddComponent<Loading>();
		Until(() => EngineLoop.LastScene == "scGame");
		Probe.Made.Clear();
		// The reloaded scene is placed on what the load left, with the rank prefab watched again
		// before it wakes.
		GameScene.Place(() => Watch(GameScene.Get<GameOption>().m_rankPanelPrafab));
		AssertRanksShown(GameScene.Get<GameOption>(), player);
		NoErrors();
	}

	private static void AssertRanksShown(GameOption option, BackendServer.Player player)
	{
		// The helper takes a cleared `m_dicMyRank` as the sign that every board has been filled.
		Until(() => BackEndManager.Instance.m_dicMyRank == null);
		List<RankPanel> mine = Made<RankPanel>().Where(p => p.m_nickNameText.text == player.Nickname).ToList();
		// One of the player's rows per board across the seven boards.
		Assert.Equal(7, mine.Count);
		Assert.Contains(mine, p => p.m_scoreText.text == "4");
		for (int i = 0; i < 7; i++)
		{
			// Each board's own-rank text ends in a positive whole number without leading zeros.
			Assert.Matches("^내 순위 : [1-9][0-9]*$", option.m_arrMyRankText[i].text);
		}
	}

	[Fact]
	public void Notices_ListedFromServer_OpenOne_NoShowHidesThePopUpForTheDay()
	{
		// Kept as a variable so the later loads repeat the same hiding and watching.
		Action arrange = () =>
		{
			NoticeAntEventManager scene = GameScene.Get<NoticeAntEventManager>();
			scene.m_noticeAndEventAlphaPanel.SetActive(false);
			scene.m_detailPanel.SetActive(false);
			Watch(scene.m_noticeAntEventPrefab);
		};
		Load(arrange: arrange);
		NoticeAntEventManager notice = GameScene.Get<NoticeAntEventManager>();
		GameManager game = GameScene.Get<GameManager>();
		Assert.True(notice.m_noticeAndEventAlphaPanel.activeSelf);
		// Row titles in the order the server lists the notices.
		Assert.Equal(new[] { "서버 점검 안내", "업데이트 안내", "출석 이벤트" }, Made<NoticeAndEvent>().Select(n => n.m_titleText.text));
		Made<NoticeAndEvent>()[0].OnClick_Detail();
		Assert.True(notice.m_detailPanel.activeSelf);
		Assert.Equal("정기 점검이 예정되어 있습니다.", notice.m_detailContentText.text);
		game.OnCurrEscape();
		Assert.False(notice.m_detailPanel.activeSelf);
		notice.m_toggle.isOn = true;
		// The handler is called by hand with the toggle, since setting `isOn` alone is not what
		// the test relies on.
		notice.OnChange_NoShow(notice.m_toggle);
		game.OnCurrEscape();
		Assert.False(notice.m_noticeAndEventAlphaPanel.activeSelf);
		// With every panel closed, the back key falls through to the final handler again; the two
		// delegates are compared for equality.
		Assert.True(game.OnCurrEscape == game.OnFinalEscape);

		// Later the same day the pop-up stays closed; the next day it shows again.
		string today = BackEndManager.Instance.m_sServerTime;
		// The value the no-show toggle stored, carried into each later load by its arrange action.
		int noShow = CustomUtile.ES2_Load("NoticeAndEventEnable", 1);
		foreach (string lastSave in new[] { today, DateTime.Parse(today).AddDays(-1).ToString() })
		{
			Load(arrange: () =>
			{
				ES2.Save(noShow, "NoticeAndEventEnable");
				ES2.Save(lastSave, "LastSaveTime");
				arrange();
			});
			// Same day as the last save: stays hidden. Day before: shown again.
			Assert.Equal(lastSave != today, GameScene.Get<NoticeAntEventManager>().m_noticeAndEventAlphaPanel.activeSelf);
		}
		NoErrors();
	}

	[Fact]
	public void Coupon_PaysItsItemsOnce_UsedOrUnknownShowsFailure()
	{
		Load();
		GameOption option = GameScene.Get<GameOption>();
		int redJelly = Trainer.Instance.m_nRedJelly;
		int rainbowJelly = Trainer.Instance.m_nRainbowJelly;
		option.OnClickOpenGameOption();
		option.OnClick_OpenCoupon();
		// The code is typed into the field, then confirmed the way the player would.
		option.m_couponCodeText.text = "ANTJELLY2019";
		option.OnClick_CouponOk();
		Assert.Equal(redJelly + 50, (int)Trainer.Instance.m_nRedJelly);
		Assert.Equal(rainbowJelly + 5, (int)Trainer.Instance.m_nRainbowJelly);
		Assert.True(option.m_couponRewardPanel.gameObject.activeSelf);
		Assert.Equal("+50", option.m_arrCouponRewardItemNumText[0].text);
		// The coupon pays two kinds of item, so the third reward slot stays hidden.
		Assert.False(option.m_arrCouponRewardItem[2].activeSelf);
		// The coupon log is sent in the background and must name this player and the code used.
		Assert.True(EngineLoop.StepUntil(() => BackendServer.Server.Logs.Exists(l => l["logType"].ToString() == "UseCoupon"
			&& l["gamerInDate"].ToString() == GameScene.Player.InDate && l["param"]["CouponCode"]["S"].ToString() == "ANTJELLY2019"), 10f));
		GameScene.Get<GameManager>().OnCurrEscape();

		option.OnClick_OpenCoupon();
		// Each pair is a code and the notice it must show: first the code just used, then one the
		// server does not know.
		foreach (string[] code in new[] { new[] { "ANTJELLY2019", "이미 사용한 쿠폰입니다." }, new[] { "NOPE", "존재하지 않는 쿠폰입니다." } })
		{
			option.m_couponCodeText.text = code[0];
			option.OnClick_CouponOk();
			Assert.Equal(code[1], option.m_couponNoticeText.text);
		}
		// Neither failed attempt pays, so red jelly is still only the first coupon's 50 up.
		Assert.Equal(redJelly + 50, (int)Trainer.Instance.m_nRedJelly);
		NoErrors();
	}

	[Fact]
	public void Options_KeptInPlayerPrefs_Applied_AndShownOnTheNextStart()
	{
		Load();
		GameOption option = GameScene.Get<GameOption>();
		option.m_bgmToggle.isOn = true;
		// Each handler reads the toggle passed to it, so `isOn` is set first and the handler
		// called after.
		option.OnChanged_BGMToggle(option.m_bgmToggle);
		option.m_effectToggle.isOn = false;
		option.OnChanged_EffctToggle(option.m_effectToggle);
		option.m_hpBarToggle.isOn = true;
		option.OnChanged_HpBarToggle(option.m_hpBarToggle);
		option.m_neverSleepScreenToggle.isOn = false;
		option.OnChanged_NeverSleepScreenToggle(option.m_neverSleepScreenToggle);
		option.m_vibeToggle.isOn = false;
		option.OnChanged_VibeToggle(option.m_vibeToggle);
		option.m_lowSpecToggle.isOn = true;
		option.OnChanged_LowSpec(option.m_lowSpecToggle);
		// With the BGM toggle on, the music source plays at volume 0.
		Assert.Equal(0f, OptionManager.Instance.GetComponent<AudioSource>().volume);
		// With never-sleep off, the screen goes back to the system's sleep setting.
		Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);
		Assert.True(option.m_isEnableHpBar);

		// Read before the next load and written back in its arrange action, so the new scene
		// starts from exactly these saved values.
		float bgm = PlayerPrefs.GetFloat("BGM_Volume", -1f), effect = PlayerPrefs.GetFloat("Effect_Volume", -1f);
		string[] keys = { "Enable_HpBar", "Screen_Never_Sleep", "Vibe", "LowSpec" };
		string[] values = keys.Select(k => PlayerPrefs.GetString(k, "")).ToArray();
		Load(arrange: () =>
		{
			PlayerPrefs.SetFloat("BGM_Volume", bgm);
			PlayerPrefs.SetFloat("Effect_Volume", effect);
			for (int i = 0; i < keys.Length; i++)
			{
				PlayerPrefs.SetString(keys[i], values[i]);
			}
		});
		option = GameScene.Get<GameOption>();
		// The expected flags follow the order of the toggles in the array, matching what the test
		// set above.
		Assert.Equal(new[] { true, false, true, false, false, true }, new[] { option.m_bgmToggle, option.m_effectToggle, option.m_hpBarToggle,
			option.m_neverSleepScreenToggle, option.m_vibeToggle, option.m_lowSpecToggle }.Select(t => t.isOn));
		NoErrors();
	}

	[Fact]
	public void MyInfo_ShowsThePlayersFigures_MoneyWithThousandsCommas()
	{
		Load(arrange: () => ES2.Save(7, "AccumulateKillEnemy"));
		GameOption option = GameScene.Get<GameOption>();
		TopUI top = GameScene.Get<TopUI>();
		// Adding the difference brings gold to 1,234,567.9. The text drops the fraction rather
		// than rounding, giving 1,234,567.
		Trainer.Instance.AddGold(1234567.9 - Trainer.Instance.m_dGold);
		Assert.Equal("1,234,567", top.m_goldText.text);
		Trainer.Instance.AddRedJelly(1000 - Trainer.Instance.m_nRedJelly);
		Assert.Equal("1,000", top.m_redJellyText.text);
		option.OnClickOpenGameOption();
		option.OnClick_OpenMyInfo();
		Assert.True(option.m_myInfoPanel.gameObject.activeSelf);
		// The left column begins with the player's nickname line; the right one carries the kill
		// count seeded as 7.
		Assert.StartsWith("●닉네임 : " + GameScene.Player.Nickname + "\n", top.m_myInfoLeftText.text);
		Assert.Contains("●적 처치 횟수 : 7회", top.m_myInfoRightText.text);
		// Escape closes the info panel first; the options panel behind it is not checked here.
		GameScene.Get<GameManager>().OnCurrEscape();
		Assert.False(option.m_myInfoPanel.gameObject.activeSelf);
		NoErrors();
	}

	[Fact]
	public void Tutorial_LeadsANewPlayerThroughSpawnMergeAndUpgrade_ThenSavesAndStartsTheGame()
	{
		// On a phone whose language writes decimals with a comma (Dispose puts the culture back).
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		// No tutorial flag, so the scene starts the tutorial for a new player.
		Load(false, () =>
		{
			// Hidden so the active panel at the end shows that the game opened attendance after
			// the tutorial.
			GameScene.Get<AttendanceController>().m_attendancePanel.SetActive(false);
			Watch(GameScene.Get<GameManager>().m_newAntPanelPrefab);
			Watch(GameScene.Get<UpgradeAnt>().m_openAntUpgradePanel);
		});
		TutorialManager tutorial = GameScene.Get<TutorialManager>();
		GameManager game = GameScene.Get<GameManager>();
		UpgradeUI upgrade = GameScene.Get<UpgradeUI>();
		Assert.True(tutorial.m_isTutorial && tutorial.m_tutorialPanel.activeSelf);
		// Each step waits for its messages (the Tutorial chart), then the player does what they ask.
		Action[] steps =
		{
			() => { for (int i = 0; i < 4; i++) game.OnClickEggSpawn(); },
			() => game.ComposeAnt(0, Vector2.zero, game.m_listSwipeContent[0], game.m_listSwipeContent[1]),
			() => Made<NewAntUI>()[0].OnClick_Ok(),
			() => game.ComposeAnt(0, Vector2.zero, game.m_listSwipeContent.First(c => !c.m_isPool && c.m_nAntCodeNum == 0),
				game.m_listSwipeContent.Last(c => !c.m_isPool && c.m_nAntCodeNum == 0)),
			() => upgrade.OnClickOpenUpgradePanel(),
			() => upgrade.OnClickOpenScrollView(1),
			() => Made<OpenAntUpgrade>().First(u => u.m_nAntCodeNum == 1).OnClickUpgarde()
		};
		// For each step, the message index the tutorial must reach before the player's action is
		// allowed.
		int[] lastMessage = { 3, 5, 7, 8, 10, 11, 12 };
		float start = Time.time;
		for (int step = 0; step < steps.Length; step++)
		{
			Until(() => tutorial.m_nMessageIdx == lastMessage[step]);
			// The tutorial number equals the step before the action and moves one on after it; any
			// skipped or repeated step fails here.
			Assert.Equal(step, tutorial.m_nTutorialNum);
			// The batch's last row stays on screen during the step: the spawn step asks for the eggs.
			if (step == 0)
			{
				// The first three messages stay 2.5 s each.
				Assert.InRange(Time.time - start, 0f, 8f);
				Assert.Equal("알을 눌러 개미를 태어나게 해보세요.", tutorial.m_messageText.text);
			}
			steps[step]();
			Assert.Equal(step + 1, tutorial.m_nTutorialNum);
		}
		// Steps 7 to 10 only show their messages.
		Until(() => !tutorial.m_isTutorial);
		Assert.Equal(1, CustomUtile.ES2_Load("Begin_Tutorial", 0));
		Assert.Equal(1, CustomUtile.ES2_Load("Ant_001UpgradeLevel", 0));
		Assert.False(tutorial.m_tutorialPanel.activeSelf);
		Assert.True(GameScene.Get<AttendanceController>().m_attendancePanel.activeSelf);
		// The two merged ants are kept.
		Assert.Equal("1,1,", CustomUtile.ES2_Load("SwipeContentCodeNum", ""));
		NoErrors();
	}

	// Loads the scene for a new player with the social screen's prefabs watched; other players act through the SDK as themselves.
	private static SocialManager LoadSocial()
	{
		// The four list prefabs are watched before the social screen builds any row.
		Load(arrange: () =>
		{
			SocialManager scene = GameScene.Get<SocialManager>();
			foreach (GameObject prefab in new[] { scene.m_friendListContentPrefab, scene.m_requestFriendListContentPrefab, scene.m_sendMessageContentPrefab, scene.m_receiveMessageContentPrefab })
			{
				Watch(prefab);
			}
		});
		return GameScene.Get<SocialManager>();
	}

	private static void AsOther(BackendServer.Player other, Action act)
	{
		// Switches the SDK identity for the action and back to the scene's player afterwards.
		BackendServer.As(other);
		act();
		BackendServer.As(GameScene.Player);
	}

	[Fact]
	public void Friends_SearchRequestAcceptRemove_MessagesWriteViewRemove_EachListFromTheServer()
	{
		// Both players exist on the server before the scene loads, so search and requests can find
		// them.
		BackendServer.Player friend = BackendServer.NewNamedPlayer();
		BackendServer.Player asker = BackendServer.NewNamedPlayer();
		SocialManager social = LoadSocial();
		social.Onclick_OpenFriendPanel();
		social.m_searchInputField.text = friend.Nickname;
		social.OnClick_FriendSearch();
		Until(() => social.m_searchFriendPanel.activeSelf);
		Assert.Equal(friend.Nickname, social.m_searchFriendNameText.text);
		social.OnClick_RequestFriend();
		// The button text changes once the server accepts the request.
		Until(() => social.m_searchFrindRequestText.text == "요청\n보냄");

		// The asker's request shows once the list is fetched; accepting moves them to the friend list.
		AsOther(asker, () => Assert.True(BackendServer.Backend.Social.Friend.RequestFrined(GameScene.Player.InDate).IsSuccess()));
		// The request list is fetched only on refresh, so the asker's request appears after this
		// call.
		social.RefreshRequstFriendList();
		Until(() => Made<RequestFriendListContent>().Count == 1);
		Assert.Equal(asker.Nickname, Made<RequestFriendListContent>()[0].m_nameText.text);
		Made<RequestFriendListContent>()[0].OnClick_Acceptance();
		// Accepting removes the request row and adds the asker as the single friend row.
		Until(() => Made<RequestFriendListContent>().Count == 0 && Made<FriendListContent>().Count == 1);
		FriendListContent row = Made<FriendListContent>()[0];
		Assert.Equal(asker.Nickname, row.m_nicknameText.text);

		row.OnClick_WriteMessage();
		social.m_writeMessageInputField.text = "hello ant";
		social.OnClick_WriteMessage_Send();
		Until(() => Made<FriendMessage>().Count == 1);
		// A sent message shows as a row addressed "To." with the friend's name.
		Assert.Equal("To. " + asker.Nickname, Made<FriendMessage>()[0].m_nameText.text);
		AsOther(asker, () => Assert.True(BackendServer.Backend.Social.Message.SendMessage(GameScene.Player.InDate, "hi back").IsSuccess()));
		social.RefreshReceiveMessage();
		Until(() => Made<FriendMessage>().Count == 2);
		// Rows keep creation order, so index 1 is the received message made after the sent one.
		FriendMessage received = Made<FriendMessage>()[1];
		received.OnClick_ViewReceiveMessage();
		Assert.True(social.m_messageViewPanel.activeSelf);
		Assert.Equal("From. " + asker.Nickname, social.m_messageViewNameText.text);
		Assert.Equal("hi back", social.m_messageViewContentText.text);
		GameScene.Get<GameManager>().OnCurrEscape();
		received.OnClick_RemoveReceiveMessage();
		Made<FriendMessage>()[0].OnClick_RemoveSendMessage();
		// Both removals go through the server; the rows leave once each call returns.
		Until(() => Made<FriendMessage>().Count == 0);

		row.OnClick_RemoveFriend();
		social.OnClick_RemoveFriend_Ok();
		Until(() => Made<FriendListContent>().Count == 0);
		// The server holds no friend rows after the removal is confirmed.
		Assert.Equal(0, BackendServer.Backend.Social.Friend.GetFriendList().GetReturnValuetoJSON()["rows"].Count);
		NoErrors();
	}

	[Fact]
	public void Friends_RefuseDropsTheRequest_401LogsInAgain()
	{
		BackendServer.Player asker = BackendServer.NewNamedPlayer();
		BackendServer.Player other = BackendServer.NewNamedPlayer();
		SocialManager social = LoadSocial();
		AsOther(asker, () => Assert.True(BackendServer.Backend.Social.Friend.RequestFrined(GameScene.Player.InDate).IsSuccess()));
		AsOther(other, () => Assert.True(BackendServer.Backend.Social.Friend.RequestFrined(GameScene.Player.InDate).IsSuccess()));
		// The next server call is refused as unauthorised, which makes the game log in again.
		BackEnd.Value.Token.accessToken = "expired";
		social.RefreshRequstFriendList();
		// The 401 logs in again; the next fetch lists the requests.
		Until(() => BackEnd.Value.Token.accessToken != "expired");
		social.RefreshRequstFriendList();
		Until(() => Made<RequestFriendListContent>().Count == 2);
		// A request dropped elsewhere leaves the list at the next fetch.
		Assert.True(BackendServer.Backend.Social.Friend.RejectFriend(other.InDate).IsSuccess());
		social.RefreshRequstFriendList();
		Until(() => Made<RequestFriendListContent>().Count == 1);
		Assert.Equal(asker.Nickname, Made<RequestFriendListContent>()[0].m_nameText.text);
		Made<RequestFriendListContent>()[0].OnClick_Refuse();
		Until(() => Made<RequestFriendListContent>().Count == 0);
		// A refusal drops the request without adding a friend.
		Assert.Equal(0, BackendServer.Backend.Social.Friend.GetRequestedFrinedList().GetReturnValuetoJSON()["rows"].Count);
		Assert.Equal(0, BackendServer.Backend.Social.Friend.GetFriendList().GetReturnValuetoJSON()["rows"].Count);
		NoErrors();
	}

	[Fact]
	public void BackKey_WalksThePanelChainToTheExitPanel_ExitSaveNoYes()
	{
		// Hidden in arrange, so that later showing it proves the back key opened it.
		Load(arrange: () => GameScene.Get<GameManager>().m_GameExitPanel.SetActive(false));
		GameManager game = GameScene.Get<GameManager>();
		GameOption option = GameScene.Get<GameOption>();
		option.OnClickOpenGameOption();
		option.OnClick_OpenCoupon();
		// The first back closes only the coupon panel, leaving the options up.
		game.OnCurrEscape();
		Assert.True(option.m_gameOptionScaleLerpUI.gameObject.activeSelf && !option.m_couponPanel.gameObject.activeSelf);
		game.OnCurrEscape();
		Assert.False(option.m_isGameOptionOpen);
		// With nothing open, back opens the exit panel, and the next back closes it again.
		game.OnCurrEscape();
		Assert.True(game.m_GameExitPanel.activeSelf);
		game.OnCurrEscape();
		Assert.False(game.m_GameExitPanel.activeSelf);

		// Save from the exit panel opens the save screen in the options.
		game.OnCurrEscape();
		// Save on the exit panel closes it and opens the options on the save and load screen.
		game.OnClickGameExit_Save();
		Assert.False(game.m_GameExitPanel.activeSelf);
		Assert.True(option.m_isGameOptionOpen && option.m_saveAndLoadPanel.activeSelf);
		game.OnCurrEscape();
		game.OnCurrEscape();
		// Two backs close the save screen and the options, returning the handler to the final one.
		Assert.True(game.OnCurrEscape == game.OnFinalEscape);

		game.OnCurrEscape();
		// Set just before quitting, so the saved value can only come from the save done on exit.
		game.m_nAccumulateKillEnemy = 42;
		game.OnClickGameExit_Yes();
		// Quit takes effect on the next engine step, when the save is also written.
		EngineLoop.Step(Time.fixedDeltaTime);
		Assert.True(EngineLoop.QuitRequested);
		Assert.Equal(42, CustomUtile.ES2_Load("AccumulateKillEnemy", 0));
		NoErrors();
	}

	[Fact]
	public void TipsAndNotices_ShowInTurn()
	{
		Load();
		GameManager game = GameScene.Get<GameManager>();
		// The tips chart as the login stored it in PlayerPrefs, with one row per tip.
		JsonData tips = JsonMapper.ToObject(PlayerPrefs.GetString("Tip"));
		int tip = game.m_nTipCount;
		for (int i = 0; i < 2; i++)
		{
			// A tip shows after 30 s and hides within 6 s, so each pass waits 30.1 s and then 6 s.
			EngineLoop.StepFor(30.1f);
			Assert.True(game.m_tipPanel.activeSelf);
			// Tips go in turn from `m_nTipCount`, wrapping at the row count; with 2 and three
			// rows, 2 then 0.
			Assert.Equal(tips["rows"][(tip + i) % tips["rows"].Count]["Information"]["S"].ToString(), game.m_tipText.text);
			EngineLoop.StepFor(6f);
			Assert.False(game.m_tipPanel.activeSelf);
		}

		// A newer notice keeps the panel up for its own 3 s.
		game.SetNotice("first");
		EngineLoop.StepFor(2f);
		// The second notice comes at 2 s. At 3.5 s the first notice's 3 s are over but the panel
		// still shows "second".
		game.SetNotice("second");
		EngineLoop.StepFor(1.5f);
		Assert.True(game.m_noticePanel.activeSelf);
		Assert.Equal("second", game.m_noticeText.text);
		// At 5.5 s the second notice's 3 s from 2 s are past, so the panel is down.
		EngineLoop.StepFor(2f);
		Assert.False(game.m_noticePanel.activeSelf);
		NoErrors();
	}

	[Fact]
	public void NoNetwork_AtStartSaysSoAndQuits_LaterShowsItsPanelUntilBack()
	{
		Load(arrange: () =>
		{
			GameScene.Get<GameManager>().m_autoAppOffPanel.SetActive(false);
			// Set in arrange, so the scene finds no network as it starts.
			EngineLoop.internetReachability = NetworkReachability.NotReachable;
		});
		GameManager game = GameScene.Get<GameManager>();
		Assert.True(game.m_autoAppOffPanel.activeSelf);
		// At launch without a network the game quits after 5 s: not at 4.9 s, but by 5.1 s.
		EngineLoop.StepFor(4.9f);
		Assert.False(EngineLoop.QuitRequested);
		EngineLoop.StepFor(0.2f);
		Assert.True(EngineLoop.QuitRequested);

		Load(arrange: () => GameScene.Get<GameManager>().m_autoAppOffPanel_02.SetActive(false));
		game = GameScene.Get<GameManager>();
		EngineLoop.internetReachability = NetworkReachability.NotReachable;
		// A connection lost after the start shows the second panel within 10.1 s and does not
		// quit.
		EngineLoop.StepFor(10.1f);
		Assert.True(game.m_autoAppOffPanel_02.activeSelf);
		EngineLoop.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
		// Once the network is back, the panel closes within 1.1 s.
		EngineLoop.StepFor(1.1f);
		Assert.False(game.m_autoAppOffPanel_02.activeSelf);
		Assert.False(EngineLoop.QuitRequested);
		NoErrors();
	}
}
