using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The game scene's fights: normal stages, stage select, bosses, hordes, the ant tunnel and the day-of-week dungeon.</summary>
public class BattleTests
{
	// A scene after the tutorial with these ants on the board (codes, comma-ended).
	private static GameManager Load(string ants = "1,0,", Action arrange = null)
	{
		// This callback runs inside GameScene.Load, so these saves are already in place when the
		// scene is placed.
		GameScene.Load(() =>
		{
			ES2.Save(1, "Begin_Tutorial");
			ES2.Save(ants, "SwipeContentCodeNum");
			// The highest code on the board: "1,0," splits into "1", "0" and an empty piece from
			// the trailing comma, which is dropped, so Max gives 1; "3," gives 3.
			ES2.Save(ants.Split(',').Where(a => a != "").Max(int.Parse), "BiggerAntCodeNum");
			BattleManager battle = GameScene.Get<BattleManager>();
			// Hidden here, so that a later check finding it active can only be the result of a
			// win.
			battle.m_nextBossChallegePanel.SetActive(false);
			// The queen's frames, as the scene holds them.
			foreach (MonoBehaviour animated in new MonoBehaviour[] { battle.m_antQueen, battle.m_antQueen.m_acidPrefab.GetComponent<AntQueenAcid>(), battle.m_antQueen.m_tornadoPrefab.GetComponent<AntQueenTornado>() })
			{
				// Each public List<Sprite> field gets six blank sprites, built through Sprite's
				// non-public constructor, so that code stepping through these frames finds
				// entries.
				foreach (FieldInfo field in animated.GetType().GetFields().Where(f => f.FieldType == typeof(List<Sprite>)))
				{
					((List<Sprite>)field.GetValue(animated)).AddRange(Enumerable.Range(0, 6).Select(i => (Sprite)Activator.CreateInstance(typeof(Sprite), true)));
				}
			}
			// The horde's next-challenge panel starts hidden for the same reason as the boss's.
			battle.m_nextManyAmountChallengePanel.SetActive(false);
			// The arrange callback runs last, so a key it saves replaces any default written
			// above.
			if (arrange != null)
			{
				arrange();
			}
		});
		return GameScene.Get<GameManager>();
	}

	private static List<T> Alive<T>(Dictionary<int, List<GameObject>> pools) where T : MonoBehaviour
	{
		// Flattens every pool, takes each object's T component and keeps those whose GameObject is
		// itself active; pooled but inactive objects drop out. Dead ones stay in the list, so
		// callers filter on m_isDie when they need to.
		return pools.Values.SelectMany(p => p).Select(o => o.GetComponent<T>()).Where(c => c.gameObject.activeSelf).ToList();
	}

	private static List<EnemyAnt> AliveAnts(GameManager game)
	{
		// The enemy-ant pools are private, so they are read through reflection.
		object pools = typeof(GameManager).GetField("m_dicEnemyAnt", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(game);
		return Alive<EnemyAnt>((Dictionary<int, List<GameObject>>)pools).Where(e => !e.m_isDie).ToList();
	}

	// What a floor would do to a dropped coin or mileage token: it lands.
	private static void Land(MonoBehaviour drop)
	{
		// Collision2D has no public way to set its collider, so its private m_collider field is
		// set through reflection below.
		Collision2D floor = new Collision2D();
		GameObject go = new GameObject("Floor");
		// The tag is what marks this collider as the floor.
		go.tag = "Floor";
		typeof(Collision2D).GetField("m_collider", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(floor, go.AddComponent<BoxCollider2D>());
		// OnCollisionEnter2D is non-public on the drop, so it is invoked through reflection with
		// the fake collision.
		drop.GetType().GetMethod("OnCollisionEnter2D", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(drop, new object[] { floor });
	}

	private static void Kill(Enemy enemy)
	{
		// Damage equal to the current HP, which is enough to kill.
		enemy.SetDamage(enemy.m_fHP, Damage.eType.E_ANT_NORAMAL);
	}

	[Fact]
	public void NormalStage_AntsAndEnemiesSpawn_KillsPayGoldAndSouls_ClearMovesOn()
	{
		GameManager game = Load();
		// Waits up to 5 s of game time for at least three enemies and both board ants (codes 0 and
		// 1).
		Assert.True(EngineLoop.StepUntil(() => Alive<Enemy>(game.m_dicEnemy).Count >= 3 && Alive<Ant>(game.m_dicAnt).Count == 2, 5f));
		// The board's ants fight as their own tiers.
		Assert.Equal(new[] { 0, 1 }, Alive<Ant>(game.m_dicAnt).Select(a => a.m_nAntCodeNum).OrderBy(c => c));
		// A normal stage holds 10 enemies.
		Assert.Equal(10, (int)game.m_nStageEnemy);
		double gold = Trainer.Instance.m_dGold;
		int kills = 0;
		// Each pass kills every living enemy and then steps 0.7 s so that more can spawn; the loop
		// ends when the stage index leaves 0, and the cap of 20 kills keeps a stage that never
		// clears from looping forever.
		while (game.m_nNumStage == 0 && kills < 20)
		{
			foreach (Enemy enemy in Alive<Enemy>(game.m_dicEnemy).Where(e => !e.m_isDie))
			{
				Kill(enemy);
				kills++;
			}
			EngineLoop.StepFor(0.7f);
		}
		// Exactly the stage's ten: no extra enemy was killed after the clear.
		Assert.Equal(10, kills);
		Assert.Equal(10, (int)game.m_nAccumulateKillEnemy);
		Assert.Equal(1, (int)game.m_nNumStage);
		Assert.NotEmpty(game.m_listEnemySoul);
		// One coin for each kill.
		Assert.Equal(10, game.m_listGold.Count);
		foreach (Gold coin in game.m_listGold)
		{
			Land(coin);
		}
		// Once landed, the coins go back to the pool within 1.5 s and their value is added to the
		// trainer's gold.
		EngineLoop.StepFor(1.5f);
		Assert.True(game.m_listGold.All(g => g.m_isPool));
		Assert.True(Trainer.Instance.m_dGold > gold);
		// The next stage's enemies come.
		Assert.True(EngineLoop.StepUntil(() => Alive<Enemy>(game.m_dicEnemy).Any(), 5f));
		// The shown number is the stage index plus one within status step 0: index 1 shows "2". In
		// general it is status step × 20 + index + 1.
		Assert.Equal("2", game.m_stageNumText.text);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void NormalStage_LossStaysOnStatusStep_AntDeathLeavesSoul_MileageMobAfterItsKillCount()
	{
		// One ant of code 3, starting at stage index 2 of status step 0.
		GameManager game = Load("3,", () => ES2.Save(2, "Num_Stage"));
		Assert.True(EngineLoop.StepUntil(() => Alive<Enemy>(game.m_dicEnemy).Count >= 2 && Alive<Ant>(game.m_dicAnt).Any(), 5f));
		// An enemy's hit kills the ant: its soul rises.
		Ant ant = Alive<Ant>(game.m_dicAnt)[0];
		// The first enemy deals damage equal to the ant's HP.
		ant.SetDamage(ant.m_fHP, Alive<Enemy>(game.m_dicEnemy)[0]);
		Assert.True(ant.m_isDie);
		// Exactly one soul, counted across both soul lists.
		Assert.Single(game.m_listAntSoul.Concat<MonoBehaviour>(game.m_listResurrectionSoul));

		// The next kill reaches the mileage count: the next enemy is a giant worth mileage.
		typeof(GameManager).GetField("m_nGoalMileageMob", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(game, (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)1);
		Enemy first = Alive<Enemy>(game.m_dicEnemy)[0];
		double hp = first.m_fMaxHp;
		Kill(first);
		// The giant is recognised by a max HP ten times that of the enemy just killed; for
		// example, 20 would make it 200.
		Assert.True(EngineLoop.StepUntil(() => Alive<Enemy>(game.m_dicEnemy).Any(e => e.m_fMaxHp == hp * 10), 3f));
		Enemy giant = Alive<Enemy>(game.m_dicEnemy).First(e => e.m_fMaxHp == hp * 10);
		Kill(giant);
		// Killing it drops exactly one mileage token, which is then landed like a coin.
		Assert.Single(game.m_listMileage);
		Land(game.m_listMileage[0]);
		EngineLoop.StepFor(1.5f);
		Assert.True(Trainer.Instance.m_nMileage > 0);

		// The trainer falls: back to the first stage of this status step, still fighting.
		game.m_trainerAI.SetDamage(game.m_trainerAI.m_fHp * 2);
		// Waits for the stage index to return to 0, the trainer to be alive again and enemies to
		// appear.
		Assert.True(EngineLoop.StepUntil(() => game.m_nNumStage == 0 && !game.m_trainerAI.m_isDie && Alive<Enemy>(game.m_dicEnemy).Any(), 5f));
		Assert.Equal(0, (int)game.m_nStatusStage);
		Assert.Equal("1", game.m_stageNumText.text);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void StageSelect_ListsStagesReached_MovesToTheOneClicked()
	{
		// Stage 45 reached means status steps 0 to 2 are open.
		GameManager game = Load(arrange: () => ES2.Save(45, "ArrivalStage"));
		StageManager stages = GameScene.Get<StageManager>();
		EngineLoop.StepFor(1f);
		stages.OnClick_OpenStagePanel();
		Assert.True(stages.m_StagePanel.activeSelf);
		// The reused scroll holds one button per status step reached, each showing its first
		// stage: 1, 21 and 41. The separate arrival button shows 45.
		StageButtonController[] buttons = stages.m_reuseScroll.m_arrReuseContent.Select(c => c.GetComponent<StageButtonController>()).ToArray();
		Assert.Equal(new[] { "1", "21", "41" }, buttons.Select(b => b.m_stageText.text));
		Assert.Equal("45", stages.m_arrivalStageButtonController.m_stageText.text);

		// The button for "21" closes the panel and moves to status step 1, index 0, which shows 1
		// × 20 + 0 + 1 = 21.
		buttons[1].OnClick_MoveToStage();
		Assert.False(stages.m_StagePanel.activeSelf);
		Assert.True(EngineLoop.StepUntil(() => game.m_stageNumText.text == "21" && Alive<Enemy>(game.m_dicEnemy).Any(), 5f));
		Assert.Equal(1, (int)game.m_nStatusStage);
		Assert.Equal(0, (int)game.m_nNumStage);
		Assert.Empty(EngineLoop.Errors);
	}

	// Opens the battle menu, the boss's panel, and starts; gives the boss once it stands.
	private static Boss StartBoss(GameManager game, BattleManager battle, int boss)
	{
		battle.OnClicOpenBattle();
		Assert.True(battle.m_battlePanel.activeSelf);
		battle.OpenCheckBossPanel(boss);
		// The panel's name comes from the Kor_Name cell of the chosen boss's row in the chart.
		Assert.Equal(battle.m_jd_Boss["rows"][boss]["Kor_Name"]["S"].ToString(), battle.m_bossNameText.text);
		battle.OnClick_Start_Boss_Yes();
		Assert.False(battle.m_battlePanel.activeSelf);
		// Waits up to 6 s for the boss to be set and its enemies to appear.
		Assert.True(EngineLoop.StepUntil(() => game.m_currBoss != null && Alive<Enemy>(game.m_dicEnemy).Any(), 6f));
		return game.m_currBoss.m_Boss;
	}

	[Fact]
	public void Boss_Win_PaysGoldAndJellies_CountsQuests_StartsCooldown_OffersTheNext()
	{
		GameManager game = Load();
		BattleManager battle = GameScene.Get<BattleManager>();
		EngineLoop.StepFor(1f);
		Boss boss = StartBoss(game, battle, 0);
		// Boss 0 is the ant lion, with 5000 max HP.
		Assert.IsType<AntLion>(boss);
		Assert.Equal(5000, (double)boss.m_fMaxHp);
		double gold = Trainer.Instance.m_dGold;
		int red = Trainer.Instance.m_nRedJelly, rainbow = Trainer.Instance.m_nRainbowJelly;

		boss.SetDamage(boss.m_fHp, Damage.eType.E_ANT_NORAMAL);
		Assert.True(EngineLoop.StepUntil(() => !battle.m_isBoss, 2f));
		// A win pays 10000 gold, 10 red jelly and 5 rainbow jelly.
		Assert.Equal(gold + 10000, (double)Trainer.Instance.m_dGold);
		Assert.Equal(red + 10, (int)Trainer.Instance.m_nRedJelly);
		Assert.Equal(rainbow + 5, (int)Trainer.Instance.m_nRainbowJelly);
		// The win is counted, and BiggerBossCodeNum moves to 1, opening the next boss.
		Assert.Equal(1, ES2.Load<int>("BossWin"));
		Assert.Equal(1, ES2.Load<int>("BiggerBossCodeNum"));
		// Repeat quest slot 4 counts one boss win.
		Assert.Equal(1, (int)GameScene.Get<QuestManager>().m_nRepeatAccumulate[4]);
		// Boss 0 goes into a 3600 s cooldown, saved under its own key, and its button is disabled.
		Assert.Equal(3600, ES2.Load<int>("Boss_00_RemainTime"));
		Assert.False(battle.m_arrBossBtn[0].enabled);

		// The next boss is offered; yes fights it.
		Assert.True(battle.m_nextBossChallegePanel.activeSelf);
		battle.OnClick_NextBossChallenge_Yes();
		Assert.False(battle.m_nextBossChallegePanel.activeSelf);
		Assert.True(EngineLoop.StepUntil(() => game.m_currBoss != null && game.m_currBoss.m_Boss is KingSnail, 6f));
		// Boss 1 is the king snail, with 16000 max HP.
		Assert.Equal(16000, (double)game.m_currBoss.m_Boss.m_fMaxHp);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void Boss_StopOrLoss_PaysNothing_NextOfferDeclined_LaterBossesChainToTheLast()
	{
		// BiggerBossCodeNum 7 opens bosses up to index 7.
		GameManager game = Load(arrange: () => ES2.Save(7, "BiggerBossCodeNum"));
		BattleManager battle = GameScene.Get<BattleManager>();
		EngineLoop.StepFor(1f);
		double gold = Trainer.Instance.m_dGold;
		// The panel's boss is the one started.
		Assert.IsType<KingSnail>(StartBoss(game, battle, 1));
		// Stopping returns to the normal stage, still at "1".
		battle.OnClick_Stop_Boss();
		EngineLoop.StepFor(1.5f);
		Assert.True(!battle.m_isBoss && game.m_currBoss == null && Alive<Enemy>(game.m_dicEnemy).Any());
		Assert.Equal("1", game.m_stageNumText.text);

		StartBoss(game, battle, 0);
		// A loss pays nothing, leaves the BossWin count at its default of 0, and starts no
		// cooldown, so the button stays enabled.
		game.m_trainerAI.SetDamage(game.m_trainerAI.m_fHp * 2);
		EngineLoop.StepFor(1.5f);
		Assert.True(!battle.m_isBoss && game.m_currBoss == null && Alive<Enemy>(game.m_dicEnemy).Any());
		Assert.Equal(gold, (double)Trainer.Instance.m_dGold);
		Assert.Equal(0, CustomUtile.ES2_Load("BossWin", 0));
		Assert.True(battle.m_arrBossBtn[0].enabled);

		// A win with the next boss ready offers it; no stays on the stage.
		Boss boss = StartBoss(game, battle, 0);
		boss.SetDamage(boss.m_fHp, Damage.eType.E_ANT_NORAMAL);
		Assert.True(EngineLoop.StepUntil(() => battle.m_nextBossChallegePanel.activeSelf, 2f));
		battle.OnClick_NextBossChallenge_No();
		Assert.False(battle.m_nextBossChallegePanel.activeSelf);
		// 11 s after the refusal, no boss has started and normal enemies are back.
		EngineLoop.StepFor(11f);
		Assert.False(battle.m_isBoss);
		Assert.True(Alive<Enemy>(game.m_dicEnemy).Any());

		// From the fourth boss on, each win offers the next; the last one's win returns to the stage.
		boss = StartBoss(game, battle, 3);
		for (int next = 4; next < 8; next++)
		{
			// The longicorn comes back to life once; the tarantula takes a third of each hit.
			for (int hit = 0; hit < 3 && !boss.m_isDie; hit++)
			{
				// Each hit is the boss's full max HP; the loop stops as soon as the boss is dead.
				boss.SetDamage(boss.m_fMaxHp, Damage.eType.E_ANT_NORAMAL);
			}
			Assert.True(EngineLoop.StepUntil(() => battle.m_nextBossChallegePanel.activeSelf, 2f));
			battle.OnClick_NextBossChallenge_Yes();
			Assert.True(EngineLoop.StepUntil(() => game.m_currBoss != null && game.m_currBoss.m_Boss.GetType() == GameScene.Prefabs["m_arrBossPrefab"][next], 6f));
			boss = game.m_currBoss.m_Boss;
			if (boss is Tarantula)
			{
				// Its spiders come out one by one and burst as they die.
				EngineLoop.StepFor(1.6f);
				// The tarantula's spiders are kept in a private list, read through reflection, and
				// the first one is killed.
				ChildTrantula child = ((List<ChildTrantula>)typeof(Tarantula).GetField("m_listChildTrantula", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(boss))[0];
				child.SetDamage(child.m_fHP, Damage.eType.E_ANT_NORAMAL);
			}
		}
		// After the loop the boss is index 7, the last; its win offers nothing even 11 s later.
		boss.SetDamage(boss.m_fHp, Damage.eType.E_ANT_NORAMAL);
		Assert.True(EngineLoop.StepUntil(() => !battle.m_isBoss, 2f));
		EngineLoop.StepFor(11f);
		Assert.False(battle.m_nextBossChallegePanel.activeSelf);
		Assert.True(Alive<Enemy>(game.m_dicEnemy).Any());
		Assert.Empty(EngineLoop.Errors);
	}

	private static void StartHorde(GameManager game, BattleManager battle, int horde)
	{
		battle.OnClicOpenBattle();
		battle.OpenCheckManyAmountPanel(horde);
		// The name is the horde's number plus one, followed by a fixed suffix; horde 0 shows "1".
		Assert.Equal((horde + 1) + "단계", battle.m_ManyAmountNameText.text);
		battle.OnClick_Start_ManyAmount_Yes();
		Assert.True(battle.m_isManyAmount);
		// The enemy count rises above a normal stage's 10 once the horde has loaded.
		Assert.True(EngineLoop.StepUntil(() => game.m_nStageEnemy > 10 && Alive<Enemy>(game.m_dicEnemy).Any(), 5f));
	}

	[Fact]
	public void Horde_SpawnsItsEnemies_WinPaysAndStartsCooldown()
	{
		GameManager game = Load();
		BattleManager battle = GameScene.Get<BattleManager>();
		EngineLoop.StepFor(1f);
		double gold = Trainer.Instance.m_dGold;
		int red = Trainer.Instance.m_nRedJelly, rainbow = Trainer.Instance.m_nRainbowJelly;
		StartHorde(game, battle, 0);
		// Horde 0 has 30 enemies.
		Assert.Equal(30, (int)game.m_nStageEnemy);
		int kills = 0;
		// Kills every living enemy each 0.3 s until the horde ends; the cap of 40 guards against a
		// horde that never ends.
		while (battle.m_isManyAmount && kills < 40)
		{
			foreach (Enemy enemy in Alive<Enemy>(game.m_dicEnemy).Where(e => !e.m_isDie))
			{
				// The horde's codes and its status row (Enemy_Status_01, status stage 5).
				Assert.InRange((int)enemy.m_nEnemyCodeNum, 0, 5);
				Assert.Equal(38, (double)enemy.m_fMaxHp);
				Kill(enemy);
				kills++;
			}
			EngineLoop.StepFor(0.3f);
		}
		Assert.Equal(30, kills);
		// A horde win pays 20000 gold, 5 red jelly and 2 rainbow jelly, and opens horde 1.
		Assert.Equal(gold + 20000, (double)Trainer.Instance.m_dGold);
		Assert.Equal(red + 5, (int)Trainer.Instance.m_nRedJelly);
		Assert.Equal(rainbow + 2, (int)Trainer.Instance.m_nRainbowJelly);
		Assert.Equal(1, ES2.Load<int>("ManyAmountWin"));
		Assert.Equal(1, ES2.Load<int>("BiggerManyAmountNum"));
		// Horde 0 goes into an 1800 s cooldown and its button is disabled.
		Assert.Equal(1800, ES2.Load<int>("ManyAmount_00_RemainTime"));
		Assert.False(battle.m_arrManyAmountBtn[0].enabled);
		battle.OnClick_NextManyAmountChallenge_No();
		EngineLoop.StepFor(3f);
		// After about 3 s the countdown has fallen from 1800 to somewhere between 1796 and 1798,
		// which allows for frame rounding.
		Assert.InRange((int)battle.m_nArr_ManyAmount_RemainTime[0], 1796, 1798);
		Assert.True(Alive<Enemy>(game.m_dicEnemy).Any());
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void Horde_StopOrLoss_PaysNothing_ReturnsToStage()
	{
		// BiggerManyAmountNum 1 opens horde 1.
		GameManager game = Load(arrange: () => ES2.Save(1, "BiggerManyAmountNum"));
		BattleManager battle = GameScene.Get<BattleManager>();
		EngineLoop.StepFor(1f);
		double gold = Trainer.Instance.m_dGold;
		// The panel's horde is the one started.
		StartHorde(game, battle, 1);
		// Horde 1 has 40 enemies.
		Assert.Equal(40, (int)game.m_nStageEnemy);
		battle.OnClick_Stop_ManyAmount();
		EngineLoop.StepFor(1.5f);
		Assert.False(battle.m_isManyAmount);
		// Stopping puts the count back to a normal stage's 10.
		Assert.Equal(10, (int)game.m_nStageEnemy);

		StartHorde(game, battle, 0);
		// A loss also returns to 10 enemies, pays nothing and starts no cooldown.
		game.m_trainerAI.SetDamage(game.m_trainerAI.m_fHp * 2);
		EngineLoop.StepFor(1.5f);
		Assert.False(battle.m_isManyAmount);
		Assert.Equal(10, (int)game.m_nStageEnemy);
		Assert.Equal(gold, (double)Trainer.Instance.m_dGold);
		Assert.Equal(0, CustomUtile.ES2_Load("ManyAmountWin", 0));
		Assert.True(battle.m_arrManyAmountBtn[0].enabled);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void AntTunnel_TicketEntersTheFloor_ClearGoesUpWithItsReward()
	{
		GameManager game = Load();
		BattleManager battle = GameScene.Get<BattleManager>();
		EngineLoop.StepFor(1f);
		int pieces = Trainer.Instance.m_nJellyPeiece;
		battle.OnClicOpenBattle();
		battle.OnClick_Start_AntTunnel();
		// Entering spends one ticket, leaving 4.
		Assert.Equal(4, (int)battle.m_nAntTunnelCurrTicketNum);
		Assert.True(battle.m_isAntTunnel);
		// Floor 1 of AntTunnel_01: three of code 1, two of code 3.
		int kills = 0;
		Assert.True(EngineLoop.StepUntil(() => AliveAnts(game).Any(), 5f));
		Assert.Equal(5, (int)game.m_nStageEnemy);
		while (battle.m_isAntTunnel && kills < 10)
		{
			foreach (EnemyAnt enemy in AliveAnts(game))
			{
				// The (Ant)null cast selects the SetDamage overload that takes an attacking ant.
				enemy.SetDamage(enemy.m_fHP, (Ant)null, Damage.eType.E_ANT_NORAMAL);
				kills++;
			}
			EngineLoop.StepFor(0.6f);
		}
		// Five kills clear floor 1, so both the current floor and the best floor become 2.
		Assert.Equal(5, kills);
		Assert.Equal(5, (int)battle.m_nAccumulateKillEnemyAnt);
		Assert.Equal(2, (int)battle.m_nAntTunnelCurrFloor);
		Assert.Equal(2, (int)battle.m_nAntTunnelBestFloor);
		// Clearing a floor gives 1 to 3 jelly pieces and shows the reward panel.
		Assert.InRange(Trainer.Instance.m_nJellyPeiece - pieces, 1, 3);
		Assert.True(battle.m_rewardPanel.activeSelf);
		Assert.True(EngineLoop.StepUntil(() => Alive<Enemy>(game.m_dicEnemy).Any(), 5f));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void AntTunnel_QueenEveryTenthFloor_Checkpoints_NoTicketNoEntry_TicketsComeBack()
	{
		// Starting at floor 10 makes the first floor entered the queen's.
		GameManager game = Load(arrange: () => ES2.Save(10, "AntTunnelCurrFloor"));
		BattleManager battle = GameScene.Get<BattleManager>();
		EngineLoop.StepFor(1f);
		int red = Trainer.Instance.m_nRedJelly;
		battle.OnClick_Start_AntTunnel();
		Assert.True(EngineLoop.StepUntil(() => battle.m_antQueen.gameObject.activeSelf && AliveAnts(game).Any(), 5f));
		// On floor 10 the queen has 43178 max HP.
		Assert.Equal(43178, (double)battle.m_antQueen.m_fMaxHp);
		// The queen's fall ends the floor, whatever ants remain.
		battle.m_antQueen.SetDamage(battle.m_antQueen.m_fHp, Damage.eType.E_ANT_NORAMAL);
		Assert.True(EngineLoop.StepUntil(() => !battle.m_isAntTunnel, 2f));
		// Clearing floor 10 moves to floor 11 and makes it the checkpoint.
		Assert.Equal(11, (int)battle.m_nAntTunnelCurrFloor);
		Assert.Equal(11, (int)battle.m_nAntTunnelCheckPointFloor);
		Assert.True(Trainer.Instance.m_nRedJelly > red);
		EngineLoop.StepFor(1.5f);
		// Ants left on the field are cleared within 1.5 s.
		Assert.Empty(AliveAnts(game));

		// Back one checkpoint for a ticket; spent from full tickets, it comes back.
		battle.m_fAntTunnelTicketRemainTime = 1;
		EngineLoop.StepFor(1.5f);
		Assert.Equal(5, (int)battle.m_nAntTunnelCurrTicketNum);
		battle.OnClick_OpenPrevCheckPointPanel();
		Assert.True(battle.m_antTunnelPrevCheckPointPanel.activeSelf);
		battle.OnClick_PrevCheckPoint_Yes();
		// Going back one checkpoint takes 11 to 6, five floors, and costs one ticket.
		Assert.Equal(6, (int)battle.m_nAntTunnelCheckPointFloor);
		Assert.Equal(6, (int)battle.m_nAntTunnelCurrFloor);
		Assert.Equal(4, (int)battle.m_nAntTunnelCurrTicketNum);
		battle.m_fAntTunnelTicketRemainTime = 1;
		EngineLoop.StepFor(1.5f);
		Assert.Equal(5, (int)battle.m_nAntTunnelCurrTicketNum);

		// A loss goes back to the checkpoint.
		battle.OnClick_Start_AntTunnel();
		Assert.True(EngineLoop.StepUntil(() => AliveAnts(game).Any(), 5f));
		game.m_trainerAI.SetDamage(game.m_trainerAI.m_fHp * 2);
		Assert.True(EngineLoop.StepUntil(() => !battle.m_isAntTunnel, 2f));
		// A loss leaves the floor at the checkpoint, 6.
		Assert.Equal(6, (int)battle.m_nAntTunnelCurrFloor);

		// No ticket, no entry; the countdown gives one back.
		battle.m_nAntTunnelCurrTicketNum = 0;
		// A step first, so the scene sees the emptied ticket count before the click.
		EngineLoop.StepFor(1.5f);
		battle.OnClick_Start_AntTunnel();
		Assert.False(battle.m_isAntTunnel);
		// A 2 s countdown passes within the 2.5 s step and gives one ticket.
		battle.m_fAntTunnelTicketRemainTime = 2;
		EngineLoop.StepFor(2.5f);
		Assert.Equal(1, (int)battle.m_nAntTunnelCurrTicketNum);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void DOWDungeon_FiveRoundsAndTheQueen_PaysTheWeekdaysReward_NextLevelOpens()
	{
		GameManager game = Load();
		BattleManager battle = GameScene.Get<BattleManager>();
		EngineLoop.StepFor(1f);
		int pieces = Trainer.Instance.m_nJellyPeiece, red = Trainer.Instance.m_nRedJelly;
		int[] samples = Trainer.Instance.m_nArrAntSample.Select(n => (int)n).ToArray();
		// Forces Tuesday, whose reward is checked below.
		battle.m_eDayOfWeek = DayOfWeek.Tuesday;
		battle.OnClicOpenBattle();
		battle.OnClick_StartDOWDungeon();
		Assert.True(battle.m_isDOWDungeon);
		Assert.Equal(4, (int)battle.m_nDOWDungeonCurrTicketNum);
		int kills = 0;
		// Up to 400 steps of 0.1 s, killing every ant that is alive at each step.
		for (int i = 0; i < 400 && battle.m_isDOWDungeon; i++)
		{
			foreach (EnemyAnt enemy in AliveAnts(game))
			{
				enemy.SetDamage(enemy.m_fHP, (Ant)null, Damage.eType.E_ANT_NORAMAL);
				kills++;
			}
			// The queen is only hit after the 36 ants of the first four rounds (6 + 8 + 10 + 12)
			// are dead; on this level she has 39000 max HP.
			if (battle.m_antQueen.gameObject.activeSelf && kills >= 6 + 8 + 10 + 12)
			{
				Assert.Equal(39000, (double)battle.m_antQueen.m_fMaxHp);
				battle.m_antQueen.SetDamage(battle.m_antQueen.m_fHp, Damage.eType.E_ANT_NORAMAL);
			}
			EngineLoop.StepFor(0.1f);
		}
		Assert.False(battle.m_isDOWDungeon);
		// Up to 14 more ants can fall while the queen is on the field.
		Assert.InRange(kills, 36, 36 + 14);
		// A clear opens level 2 and moves the current level to it.
		Assert.Equal(2, (int)battle.m_nDOWCurrLevel);
		Assert.Equal(2, (int)battle.m_nDOWArrivalLevel);
		// Pays 3 to 7 jelly pieces and 1 to 4 red jelly.
		Assert.InRange(Trainer.Instance.m_nJellyPeiece - pieces, 3, 7);
		Assert.InRange(Trainer.Instance.m_nRedJelly - red, 1, 4);
		// Tuesday's reward is fossil ant samples (slots 5-9).
		int[] gained = Trainer.Instance.m_nArrAntSample.Select((n, i) => n - samples[i]).ToArray();
		Assert.InRange(gained.Skip(5).Take(5).Sum(), 1, 3);
		// Slots outside 5 to 9 gain nothing.
		Assert.Equal(0, gained.Take(5).Sum() + gained.Skip(10).Sum());
		Assert.True(battle.m_DOWDungeonRewardPanel.activeSelf);
		// The stage after it has its own background.
		Assert.True(EngineLoop.StepUntil(() => !game.m_DOWBG.activeSelf, 5f));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void DOWDungeon_Condition_Levels_Tickets_RefillAndItsDailyLimit()
	{
		GameManager game = Load(arrange: () =>
		{
			// Level 2 is reached, one ticket is left, and one refill is allowed today.
			ES2.Save(2, "DOWArrivalLevel");
			ES2.Save(1, "DOWCurrTicketNum");
			ES2.Save(1, "DOWTicketFillCount");
		});
		BattleManager battle = GameScene.Get<BattleManager>();
		EngineLoop.StepFor(1f);
		battle.OnClicOpenBattle();
		// Moving up to level 2 shows its stage condition; the next-level button is disabled
		// because 2 is the highest level reached.
		battle.OnClick_DOWNextLevel();
		Assert.Equal(2, (int)battle.m_nDOWCurrLevel);
		Assert.Equal("100스테이지 이상 클리어", battle.m_DOWConditionText.text);
		Assert.False(battle.m_DOWNextLevelButton.enabled);
		// Below the level's stage condition: refused, no ticket spent.
		battle.OnClick_StartDOWDungeon();
		Assert.False(battle.m_isDOWDungeon);
		Assert.Equal(1, (int)battle.m_nDOWDungeonCurrTicketNum);
		// Back at level 1, the lowest, the previous-level button is disabled.
		battle.OnClick_DOWPrevLevel();
		Assert.Equal(1, (int)battle.m_nDOWCurrLevel);
		Assert.False(battle.m_DOWPrevLevelButton.enabled);

		// The last ticket: in, then out; no more tickets, no entry.
		battle.OnClick_StartDOWDungeon();
		// Spending the last ticket shows the refill button.
		Assert.True(battle.m_isDOWDungeon);
		Assert.True(battle.m_DOWTicketAllFillButtonObj.activeSelf);
		EngineLoop.StepFor(1f);
		battle.OnClick_Stop_DOWDungeon();
		EngineLoop.StepFor(1.5f);
		Assert.False(battle.m_isDOWDungeon);
		// Stopping keeps the level at 1, and with no tickets left the next start is refused.
		Assert.Equal(1, (int)battle.m_nDOWCurrLevel);
		battle.OnClick_StartDOWDungeon();
		Assert.False(battle.m_isDOWDungeon);

		// A refill costs 200 rainbow jelly, and the day allows only so many.
		battle.OnClicOpenBattle();
		battle.OnClick_Open_DOWTicketAllFillAPenel();
		Assert.True(battle.m_DOWTicketAllFillPanel.activeSelf);
		// This first Ok adds no tickets.
		battle.OnClick_DOWTicketAllFill_Ok();
		Assert.Equal(0, (int)battle.m_nDOWDungeonCurrTicketNum);
		// Sets the balance to exactly 400 by adding the difference; with 150, for example, it adds
		// 250.
		Trainer.Instance.AddRainbowJelly(400 - Trainer.Instance.m_nRainbowJelly);
		battle.OnClick_DOWTicketAllFill_Ok();
		// The refill gives 5 tickets, takes 200 rainbow jelly and uses up the day's one refill,
		// saved as 0.
		Assert.Equal(5, (int)battle.m_nDOWDungeonCurrTicketNum);
		Assert.Equal(200, (int)Trainer.Instance.m_nRainbowJelly);
		Assert.Equal(0, ES2.Load<int>("DOWTicketFillCount"));
		Assert.False(battle.m_DOWTicketAllFillPanel.activeSelf);
		battle.m_nDOWDungeonCurrTicketNum = 0;
		// With no refills left, Ok gives nothing and charges nothing.
		battle.OnClick_DOWTicketAllFill_Ok();
		Assert.Equal(0, (int)battle.m_nDOWDungeonCurrTicketNum);
		Assert.Equal(200, (int)Trainer.Instance.m_nRainbowJelly);
		Assert.Empty(EngineLoop.Errors);
	}
}
