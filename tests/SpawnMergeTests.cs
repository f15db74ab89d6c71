/*
 * Tests the game scene's ant tokens: egg spawning into the swipe zone, composing two tokens of one
 * tier into a higher one, the auto spawn and auto compose timers, saving the swipe zone on pause,
 * catching up on time away, and the ant case's sort. Each test goes through Load, which seeds ES2
 * with what an earlier session would have saved and tags prefabs with Live so the copies the game
 * makes can be counted. EngineLoop steps simulated time and collects errors, and every test ends
 * by asserting none were raised.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Game scene: egg spawning, ant merging, the swipe zone's save and the ant case.</summary>
public class SpawnMergeTests
{
	// Rides on a prefab to list the live copies the game makes of it.
	private class Live : MonoBehaviour
	{
		/// <summary>
		/// Shared by all tests; Load clears it for each new scene. Awake adds and OnDestroy
		/// removes, so it holds only copies still alive.
		/// </summary>
		public static readonly System.Collections.Generic.List<GameObject> Objects = new System.Collections.Generic.List<GameObject>();

		private void Awake()
		{
			Objects.Add(gameObject);
		}

		private void OnDestroy()
		{
			Objects.Remove(gameObject);
		}
	}

	// Loads the game scene for a player past the tutorial, with what an earlier session saved.
	private static GameManager Load(Action saved = null)
	{
		// Saves and prefab changes go in this callback; the checks right after Load show the game
		// has already read them.
		GameScene.Load(() =>
		{
			// Begin_Tutorial set to 1 starts the player past the tutorial.
			ES2.Save(1, "Begin_Tutorial");
			Live.Objects.Clear();
			// Adding Live to the prefab puts it on every copy the game instantiates.
			GameScene.Get<GameManager>().m_newAntPanelPrefab.AddComponent<Live>();
			GameScene.Get<InCase>().m_antInCasePrefab.AddComponent<Live>();
			GameScene.Get<DictionaryManager>().m_dictionaryContentPrefab.AddComponent<Live>();
			if (saved != null)
			{
				saved();
			}
		});
		return GameScene.Get<GameManager>();
	}

	// The swipe zone an earlier session saved: ant codes, highest first.
	private static void SaveSwipeZone(params int[] codes)
	{
		// Each code gets a trailing comma: (3, 1, 1) is saved as "3,1,1,", the same form the pause
		// save writes.
		ES2.Save(string.Concat(codes.Select(c => c + ",")), "SwipeContentCodeNum");
	}

	private static SwipeContent[] Tokens(GameManager gm)
	{
		// Pooled swipe contents are left out, keeping only tokens in play.
		return gm.m_listSwipeContent.Where(c => !c.m_isPool).ToArray();
	}

	[Fact]
	public void EggSpawn_TurnsAnEggIntoAnAntToken_BarRefills()
	{
		GameManager gm = Load(() => ES2.Save(1, "CurrSpawnEgg"));
		Assert.Equal(1, (int)gm.m_nCurrSpawnEgg);

		gm.OnClickEggSpawn();
		// Two seconds let the spawn finish: one token of code 0, egg count back to 0, and the bar
		// reads tokens against the capacity of 10.
		EngineLoop.StepFor(2f);

		SwipeContent token = Assert.Single(Tokens(gm));
		Assert.Equal(0, token.m_nAntCodeNum);
		Assert.False(token.m_isSpawn);
		Assert.Equal(0, (int)gm.m_nCurrSpawnEgg);
		Assert.Equal("1 / 10", gm.m_antProssText.text);

		// The bar gives the next egg after the spawn time (10 s at level 0).
		EngineLoop.StepFor(8.5f);
		// 2 + 8.5 = 10.5 s passes the 10 s spawn time, so one egg is back.
		Assert.Equal(1, (int)gm.m_nCurrSpawnEgg);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void EggSpawn_DoublesWhileTwoFit_StepTierCappedByBiggest_RefusedWhenFull()
	{
		GameManager gm = Load(() =>
		{
			ES2.Save(3, "CurrSpawnEgg");
			ES2.Save(2, "BiggerAntCodeNum");
			SaveSwipeZone(0, 0, 0, 0, 0, 0, 0);
		});
		// Both chances are set above 100, so this test always gets the double spawn and the
		// higher-tier spawn.
		AntSpriteManager.Instance.m_nDoubleSpawnProb = 101;
		AntSpriteManager.Instance.Update_N_StepSpawnProb(4, 101f);

		// 7 / 10: one egg gives two ants, of tier 3 but no higher than the biggest known (2).
		gm.OnClickEggSpawn();
		// Seven saved tokens plus two make 9, and one egg of three is spent.
		Assert.Equal(2, (int)gm.m_nCurrSpawnEgg);
		Assert.Equal(9, (int)gm.m_nCurrAntProssNum);
		Assert.Equal(2, Tokens(gm).Count(t => t.m_nAntCodeNum == 2));
		// 9 / 10: room for one only.
		gm.OnClickEggSpawn();
		Assert.Equal(1, (int)gm.m_nCurrSpawnEgg);
		// Nine tokens leave room for one: the tenth fills the zone and another egg is spent.
		Assert.Equal(10, Tokens(gm).Length);
		// Full: refused, the egg is kept.
		gm.OnClickEggSpawn();
		// With the zone full the egg count stays 1 and the notice shows the refusal.
		Assert.Equal(1, (int)gm.m_nCurrSpawnEgg);
		Assert.Equal(10, Tokens(gm).Length);
		Assert.StartsWith("더 이상 개미를 보유 할 수 없습니다", gm.m_noticeText.text);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void AutoSpawnAndCompose_RunOnTheirTimersWhenOn_StateSaved()
	{
		GameManager gm = Load(() =>
		{
			ES2.Save(1, "CurrSpawnEgg");
			// isAutoCompose is saved on and isAutoSpawn is not saved; both remaining times sit
			// where a short step triggers the action.
			ES2.Save(1, "isAutoCompose");
			ES2.Save(59.5f, "AutoSpawnRemainTime");
			ES2.Save(59.5f, "AutoComposeRemainTime");
			SaveSwipeZone(0, 0);
		});
		// Auto compose was left on, auto spawn off.
		Assert.False(gm.m_autoComposeOffPanel.activeSelf);
		Assert.True(gm.m_autoSpawnOffPanel.activeSelf);

		// Off: the full bar waits. On: the two saved ants merge into one of the next tier.
		EngineLoop.StepFor(2f);
		Assert.Equal(1, (int)gm.m_nCurrSpawnEgg);
		// Auto compose merged the two 0 tokens into one of tier 1, while the egg waited because
		// auto spawn was off.
		Assert.Equal(new[] { 1 }, Tokens(gm).Select(t => t.m_nAntCodeNum).ToArray());

		gm.OnClickAutoSpawnOnOff(null);
		Assert.False(gm.m_autoSpawnOffPanel.activeSelf);
		// Switching auto spawn on writes isAutoSpawn to ES2 at once.
		Assert.Equal(1, ES2.Load<int>("isAutoSpawn"));
		EngineLoop.StepFor(1f);
		Assert.Equal(0, (int)gm.m_nCurrSpawnEgg);
		// One more second lets auto spawn use the egg, adding a 0 after the 1.
		Assert.Equal(new[] { 1, 0 }, Tokens(gm).Select(t => t.m_nAntCodeNum).ToArray());

		gm.OnClickAutoComposeOnOff(null);
		Assert.True(gm.m_autoComposeOffPanel.activeSelf);
		Assert.Equal(0, ES2.Load<int>("isAutoCompose"));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void Compose_TwoOfOneTierMakeTheNext_NewTopTierOpensNewAntPanel()
	{
		GameManager gm = Load(() => SaveSwipeZone(0, 0));
		SwipeContent[] tokens = Tokens(gm);

		// What SwipeContent.CheckCompose calls for the token dropped on its twin.
		gm.ComposeAnt(0, tokens[1].transform.position, tokens[0], tokens[1]);

		// Two tier-0 tokens become one tier-1 token; the biggest tier known and the token count
		// both become 1.
		SwipeContent merged = Assert.Single(Tokens(gm));
		Assert.Equal(1, merged.m_nAntCodeNum);
		Assert.Equal(1, (int)gm.m_nBiggerAntCodeNum);
		Assert.Equal(1, (int)gm.m_nCurrAntProssNum);
		// Reaching a new top tier makes one NewAntUI panel, showing that tier's name.
		NewAntUI panel = Live.Objects.Select(o => o.GetComponent<NewAntUI>()).Single(p => p != null);
		Assert.Equal(AntSpriteManager.Instance.GetAntName(1), panel.m_antNameText.text);
		// The dictionary gains the new tier's entry and the general quest counts two tiers.
		Assert.Equal(2, Live.Objects.Count(o => o.GetComponent<DictionaryContent>() != null));
		Assert.StartsWith("2 / ", GameScene.Get<QuestManager>().m_arr_General_ObjectiveText[1].text);

		// OK removes the panel; one fixed step lets the destroy take effect before the check.
		panel.OnClick_Ok();
		EngineLoop.Step(Time.fixedDeltaTime);
		Assert.DoesNotContain(Live.Objects, o => o.GetComponent<NewAntUI>() != null);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void SwipeZone_SavedOnPause_ComesBackOnRestart()
	{
		GameManager gm = Load(() =>
		{
			ES2.Save(3, "BiggerAntCodeNum");
			SaveSwipeZone(3, 1, 1);
		});
		// The two tier-1 tokens compose into a 2, which Sort then moves to (0.5, -1).
		SwipeContent[] ones = Tokens(gm).Where(t => t.m_nAntCodeNum == 1).ToArray();
		gm.ComposeAnt(1, ones[1].transform.position, ones[0], ones[1]);
		Tokens(gm).Single(t => t.m_nAntCodeNum == 2).Sort(0.5f, -1f);

		// Pausing saves the zone: codes "3,2," and the tier-2 token's position under its index,
		// SwipeContent_1_Pos.
		EngineLoop.Pause(true);
		string codes = ES2.Load<string>("SwipeContentCodeNum");
		Vector2 pos = ES2.Load<Vector2>("SwipeContent_1_Pos");
		Assert.Equal("3,2,", codes);

		int bigger = ES2.Load<int>("BiggerAntCodeNum");
		// Only the saved values are carried into a fresh load, as a new session would find them.
		gm = Load(() =>
		{
			ES2.Save(bigger, "BiggerAntCodeNum");
			ES2.Save(codes, "SwipeContentCodeNum");
			ES2.Save(pos, "SwipeContent_1_Pos");
		});
		SwipeContent[] tokens = Tokens(gm);
		Assert.Equal(new[] { 3, 2 }, tokens.Select(t => t.m_nAntCodeNum).ToArray());
		// The restored tier-2 token is back at its saved position, and the count reads 2.
		Assert.Equal(new Vector3(0.5f, -1f, 0f), tokens[1].transform.position);
		Assert.Equal(2, (int)gm.m_nCurrAntProssNum);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void TimeAway_FillsEggsAndAutoBars_PlayTimeAndLastSaveTimeKept()
	{
		GameManager gm = Load(() =>
		{
			DateTime server = DateTime.Parse(BackEndManager.Instance.m_sServerTime);
			// LastSaveTime 35 s before the server time makes the load credit 35 s away.
			ES2.Save(server.AddSeconds(-35).ToString(), "LastSaveTime");
			ES2.Save(3f, "SpawnEggRemainTime");
			ES2.Save(10f, "AutoSpawnRemainTime");
			ES2.Save(50f, "AutoComposeRemainTime");
			ES2.Save(100, "PlayTime");
		});

		// 3 + 35 s at one egg each 10 s: 3 eggs and 8 s on the bar; the auto bars fill at most once.
		Assert.Equal(3, (int)gm.m_nCurrSpawnEgg);
		// 38 s minus three 10 s eggs leaves 8 s; the upper bound allows for time that passes while
		// loading.
		Assert.InRange((float)gm.m_fSpawnEggRemainTime, 8f, 8.5f);
		// 10 + 35 = 45 s on the auto spawn bar.
		Assert.InRange((float)gm.m_fAutoSpawnRemainTime, 45f, 45.5f);
		// 50 + 35 would be 85; the bar stops at 60.
		Assert.InRange((float)gm.m_fAutoComposeRemainTime, 60f, 60.5f);

		EngineLoop.StepFor(10.5f);
		// 100 saved seconds of play plus the time stepped give 111.
		Assert.Equal(111, (int)gm.m_nPalyTime);
		// The periodic save writes LastSaveTime and m_sLastLocalSaveTime with the same value, no
		// earlier than the server time.
		Assert.Equal(BackEndManager.Instance.m_sLastLocalSaveTime, ES2.Load<string>("LastSaveTime"));
		Assert.InRange(DateTime.Parse(ES2.Load<string>("LastSaveTime")), DateTime.Parse(BackEndManager.Instance.m_sServerTime), DateTime.Now.AddMinutes(1));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void AntCase_CountsAntsByTier_SortGathersOneTier()
	{
		GameManager gm = Load(() =>
		{
			ES2.Save(2, "BiggerAntCodeNum");
			SaveSwipeZone(2, 0, 0, 0);
			// Two sort positions; index 1 is (1, -2), the spot the sort below must use.
			GameScene.Get<InCase>().m_fArrSortX = new CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat[] { -1f, 1f };
			GameScene.Get<InCase>().m_fArrSortY = new CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat[] { 2f, -2f };
		});
		InCase inCase = GameScene.Get<InCase>();
		// Opening the case turns swiping off.
		inCase.OnClick_Open_InCase();
		Assert.True(inCase.gameObject.activeSelf);
		Assert.False(SwipeManager.Instance.m_isSwipe);

		AntInCase[] slots = Live.Objects.Select(o => o.GetComponent<AntInCase>()).Where(a => a != null).ToArray();
		// One slot per tier up to the biggest (0 to 2), counting 3, 0 and 1; the empty tier's slot
		// is hidden.
		Assert.Equal(new[] { "x3", "x0", "x1" }, slots.Select(a => a.m_NumText.text).ToArray());
		Assert.Equal(new[] { true, false, true }, slots.Select(a => a.gameObject.activeSelf).ToArray());

		// Sort from tier 0's slot opens the panel; choosing position 1 closes it, turns swiping
		// back on, moves every tier-0 token to (1, -2) and leaves the tier-2 token where it was.
		slots[0].OnClick_Sort();
		Assert.True(inCase.m_sortPanel.activeSelf);
		inCase.OnClick_Sort(1);
		Assert.False(inCase.m_sortPanel.activeSelf);
		Assert.True(SwipeManager.Instance.m_isSwipe);
		Assert.All(Tokens(gm).Where(t => t.m_nAntCodeNum == 0), t => Assert.Equal(new Vector3(1f, -2f, 0f), t.transform.position));
		Assert.NotEqual(new Vector3(1f, -2f, 0f), Tokens(gm).Single(t => t.m_nAntCodeNum == 2).transform.position);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void Compose_GeneLevelBarsHighTiers_LastTierStays_DoubleJumpOnlyToKnownTiers()
	{
		GameManager gm = Load(() =>
		{
			ES2.Save(26, "BiggerAntCodeNum");
			// Pairs of tiers 26, 14 and 0, with 26 as the biggest tier known.
			SaveSwipeZone(26, 26, 14, 14, 0, 0);
		});
		Func<int, SwipeContent[]> tier = code => Tokens(gm).Where(t => t.m_nAntCodeNum == code).ToArray();

		// Without a gene level, composing 14s is refused: both stay and the notice shows.
		gm.ComposeAnt(14, Vector2.zero, tier(14)[0], tier(14)[1]);
		Assert.Equal(2, tier(14).Length);
		Assert.StartsWith("유전자 변이가 필요합니다", gm.m_noticeText.text);

		// GeneModifi_Lv 1 lets the 14s compose into a 15.
		ES2.Save(1, "GeneModifi_Lv");
		gm.ComposeAnt(14, Vector2.zero, tier(14)[0], tier(14)[1]);
		Assert.Single(tier(15));
		// Tier 26 is the last: composing is refused, both stay, and the notice says so.
		gm.ComposeAnt(26, Vector2.zero, tier(26)[0], tier(26)[1]);
		Assert.Equal(2, tier(26).Length);
		Assert.Equal("현재 마지막 단계의 개미입니다.", gm.m_noticeText.text);

		// A sure chance of the tier after next.
		AntSpriteManager.Instance.m_nComposeNextAntProb = 101;
		// The 0s jump straight to 2; the zone then holds 26, 26, 15 and 2, four tokens.
		gm.ComposeAnt(0, Vector2.zero, tier(0)[0], tier(0)[1]);
		Assert.Single(tier(2));
		Assert.Equal(4, (int)gm.m_nCurrAntProssNum);
		Assert.Empty(EngineLoop.Errors);
	}
}
