using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class UpgradeTests
{
	// Loads the game scene with this much money saved by an earlier session.
	private static void Load(double gold, int redJelly, int rainbowJelly, Action arrange = null)
	{
		GameScene.Load(() =>
		{
			Trainer.Instance.m_dGold = gold;
			Trainer.Instance.m_nRedJelly = redJelly;
			Trainer.Instance.m_nRainbowJelly = rainbowJelly;
			if (arrange != null)
			{
				arrange();
			}
		});
	}

	[Fact]
	public void TrainerUpgrades_PayTheChartPrice_RaiseLevelAndAbility_HoldRepeats()
	{
		Load(1000, 100, 0);
		UpgradeTrainer trainer = GameScene.Get<UpgradeTrainer>();

		// Gold HP: row 0, price 100 + 20 * level, ability 100 + 10 * level.
		trainer.OnClick_G_HpUpgrade();
		Assert.Equal(900d, (double)Trainer.Instance.m_dGold);
		Assert.Equal(1, ES2.Load<int>("Trainer_G_Hp_Lv"));
		Assert.Equal(110f, AntSpriteManager.Instance.GetTrainerBaseHp());
		Assert.Equal(120, trainer.m_nG_HpPrice);

		// Red jelly attack: row 1, price 10 + 2 * level, 1% a level.
		trainer.OnClick_RJ_AtkUpgrade();
		Assert.Equal(90, (int)Trainer.Instance.m_nRedJelly);
		Assert.Equal(1f, (float)AntSpriteManager.Instance.m_fTrainerPersentAtk);

		// Held past 1.5 s: one purchase a fixed step until the gold runs out (120 + 140 + 160 + 180 + 200 = 800).
		trainer.OnPointerDown_Hp();
		EngineLoop.StepFor(2.5f);
		trainer.OnPointerUp_Hp();
		Assert.Equal(100d, (double)Trainer.Instance.m_dGold);
		Assert.Equal(6, ES2.Load<int>("Trainer_G_Hp_Lv"));
		Assert.Equal(160f, AntSpriteManager.Instance.GetTrainerBaseHp());
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void TrainerUpgrades_RefuseWithoutMoney_AndStopAtMaxLevel()
	{
		Load(99, 9, 0, () => ES2.Save(3, "Trainer_RJ_Splash_Lv"));
		UpgradeTrainer trainer = GameScene.Get<UpgradeTrainer>();

		trainer.OnClick_G_HpUpgrade();
		trainer.OnClick_RJ_HpUpgrade();
		Assert.Equal(99d, (double)Trainer.Instance.m_dGold);
		Assert.Equal(9, (int)Trainer.Instance.m_nRedJelly);
		Assert.Equal(0, CustomUtile.ES2_Load<int>("Trainer_G_Hp_Lv", 0));
		Assert.Equal(0, CustomUtile.ES2_Load<int>("Trainer_RJ_Hp_Lv", 0));

		// Splash (row 7, max 4): the last level costs 100 + 100 * 3, then the button is off.
		Trainer.Instance.m_nRedJelly = 400;
		Assert.True(trainer.m_RJ_SplashUpgradeBtn.enabled);
		trainer.OnClick_RJ_SplashUpgrade();
		Assert.Equal(0, (int)Trainer.Instance.m_nRedJelly);
		Assert.Equal(5, AntSpriteManager.Instance.GetTrainerSplash());
		Assert.Equal("[Lv.MAX]", trainer.m_RJ_SplashLevelText.text);
		Assert.False(trainer.m_RJ_SplashUpgradeBtn.enabled);
	}

	private static OpenAntUpgrade AntPanel(int antCodeNum)
	{
		return GameScene.Get<UpgradeAnt>().GetComponent<ReuseScroll>().m_arrReuseContent.Select(c => c.GetComponent<OpenAntUpgrade>()).Single(p => p.m_nAntCodeNum == antCodeNum);
	}

	[Fact]
	public void AntUpgrades_RedJelly_GeneModification_AndEachAntsGoldLevel()
	{
		Load(2000000, 100, 0, () => ES2.Save(14, "BiggerAntCodeNum"));
		UpgradeUI ui = GameScene.Get<UpgradeUI>();
		ui.OnClickOpenUpgradePanel();
		ui.OnClickOpenScrollView(1);
		Assert.True(ui.m_scrollView[1].activeSelf);
		Assert.False(ui.m_scrollView[0].activeSelf);

		UpgradeAnt upgradeAnt = GameScene.Get<UpgradeAnt>();
		// Ant_RJ_Upgrade row 0: price 10, 1% a level; row 5 (level copy): price 50, 1 + 0.1 a level.
		upgradeAnt.OnClick_RJ_HpUpgrade();
		upgradeAnt.OnClick_RJ_LevelCopyUpgrade();
		Assert.Equal(40, (int)Trainer.Instance.m_nRedJelly);
		Assert.Equal(1f, (float)AntSpriteManager.Instance.m_fAntRJHp);
		Assert.Equal(1.1f, ES2.Load<float>("Ant_RJ_LvCopy"), 3);

		// Gene modification unlocks at the 15th ant: 1,000,000 gold (GeneModification row 0).
		Assert.False(upgradeAnt.m_geneModifiLockPanel.activeSelf);
		upgradeAnt.OnClick_G_GeneModifiUpgrade();
		Assert.Equal(1000000d, (double)Trainer.Instance.m_dGold);
		Assert.Equal(1, ES2.Load<int>("GeneModifi_Lv"));

		// A panel for each ant up to the biggest; ant 2 (AntInfo row 2): 300 + 60 * level, Hp 128 + 6 * level.
		Assert.Equal(15, upgradeAnt.GetComponent<ReuseScroll>().m_arrReuseContent.Count);
		OpenAntUpgrade panel = AntPanel(2);
		panel.OnClickUpgarde();
		panel.OnClickUpgarde();
		Assert.Equal(1000000d - 300 - 360, (double)Trainer.Instance.m_dGold);
		Assert.Equal(2, ES2.Load<int>("Ant_002UpgradeLevel"));
		Assert.Equal(140f, AntSpriteManager.Instance.GetAntBaseHp(2));
		Assert.Equal("[Lv.2]", panel.m_LevelText.text);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void AntGoldLevel_StopsAtMaxLv_AndRefusesWithoutGold()
	{
		Load(150, 0, 0, () => ES2.Save(19, "Ant_000UpgradeLevel"));
		// AntInfo row 0: MaxLv 20, price 100 + 20 * 19 = 480.
		OpenAntUpgrade panel = AntPanel(0);
		panel.OnClickUpgarde();
		Assert.Equal(150d, (double)Trainer.Instance.m_dGold);
		Assert.Equal(19, ES2.Load<int>("Ant_000UpgradeLevel"));

		Trainer.Instance.m_dGold = 480;
		panel.OnClickUpgarde();
		Assert.Equal(0d, (double)Trainer.Instance.m_dGold);
		Assert.Equal(20, ES2.Load<int>("Ant_000UpgradeLevel"));
		Assert.False(panel.m_upgradeButton.enabled);
		Assert.Equal("강화 불가능", panel.m_priceText.text);
	}

	[Fact]
	public void ProductUpgrades_PushNewValuesIntoGameManagerAndAntSprites()
	{
		Load(1000, 1000, 100);
		UpgradeProduct product = GameScene.Get<UpgradeProduct>();
		GameManager game = GameScene.Get<GameManager>();
		Assert.Equal(10f, (float)game.m_fSpawnTime);
		Assert.Equal(5, (int)game.m_nMaxSpawnEgg);

		// Prod_ForGold_Upgrade: price Money_Increase at level 0; spawn time 10 - 0.2 a level, eggs 5 + 1.
		product.OnClick_G_SpawnTimeUpgrade();
		product.OnClick_G_SpawnNumUpgrade();
		Assert.Equal(800d, (double)Trainer.Instance.m_dGold);
		Assert.Equal(9.8f, (float)game.m_fSpawnTime, 3);
		Assert.Equal(6, (int)game.m_nMaxSpawnEgg);

		// Prod_ForRJ_Upgrade row 0: 10 red jelly, 0.5% a level for the 2nd step; the 3rd step opens at level 10 of it.
		product.OnClick_RJ_02_StepSpawnUpgrade();
		Assert.Equal(990, (int)Trainer.Instance.m_nRedJelly);
		Assert.Equal(0.5f, AntSpriteManager.Instance.Get_N_StepSpawnProb(2));
		Assert.True(product.m_RJ_03_StepSpawnLockPanel.activeSelf);
		for (int i = 0; i < 9; i++)
		{
			product.OnClick_RJ_02_StepSpawnUpgrade();
		}
		Assert.False(product.m_RJ_03_StepSpawnLockPanel.activeSelf);

		// Prod_ForRBJ_Upgrade row 0: 50 rainbow jelly, auto compose 60 - 1 s a level.
		product.OnClick_RBJ_AutoComposeUpgrade();
		Assert.Equal(50, (int)Trainer.Instance.m_nRainbowJelly);
		Assert.Equal(59f, (float)game.m_fAutoComposeTime);
		// The next costs 60: refused.
		product.OnClick_RBJ_AutoComposeUpgrade();
		Assert.Equal(50, (int)Trainer.Instance.m_nRainbowJelly);
		Assert.Equal(1, ES2.Load<int>("Prod_RBJ_AutoCompose_Lv"));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void Mutation_RollsWithRainbowJelly_AndAReRollIsKeptOnlyOnOk()
	{
		// The scene holds the check panel hidden.
		Load(0, 0, 100, () => GameScene.Get<UpgradeUI>().m_mutantCheckPanel.SetActive(false));
		OpenAntMutant mutant = GameScene.Get<UpgradeMutant>().GetComponent<ReuseScroll>().m_arrReuseContent[0].GetComponent<OpenAntMutant>();
		UpgradeUI ui = GameScene.Get<UpgradeUI>();

		// No mutation yet: Mutant_ForRBJ_Upgrade row 0's price, kept at once.
		mutant.OnClickMutant();
		Assert.Equal(90, (int)Trainer.Instance.m_nRainbowJelly);
		int code = ES2.Load<int>("Ant_000_MutantNum");
		Assert.InRange(code, 1, 7);
		Assert.InRange(ES2.Load<int>("Ant_000_MutantProb"), 3, 15);
		Assert.Equal(code, AntSpriteManager.Instance.GetAntMutantCodeNum(0));
		Assert.Equal(ES2.Load<int>("Ant_000_MutantProb"), AntSpriteManager.Instance.GetAntMutantActivityProb(0));
		Assert.Equal(ES2.Load<float>("Ant_000_MutantAbilityProb"), AntSpriteManager.Instance.GetAntMutantAbilityProb(0));
		Assert.False(ui.m_mutantCheckPanel.activeSelf);

		// A re-roll costs the current mutation's price and asks first; Cancel keeps the old one.
		int price = (code + 1) * 5;
		Assert.Equal(price, mutant.m_nPrice);
		mutant.OnClickMutant();
		Assert.Equal(90 - price, (int)Trainer.Instance.m_nRainbowJelly);
		Assert.True(ui.m_mutantCheckPanel.activeSelf);
		ui.OnClick_CheckMuant_Cancel();
		Assert.False(ui.m_mutantCheckPanel.activeSelf);
		Assert.Equal(code, ES2.Load<int>("Ant_000_MutantNum"));

		// OK keeps the new roll, as the panel showed it.
		mutant.OnClickMutant();
		string after = ui.m_afterMutantNameText.text;
		string activity = ui.m_afterMutantActivityText.text;
		ui.OnClick_CheckMutant_Ok();
		int newCode = ES2.Load<int>("Ant_000_MutantNum");
		Assert.Equal(after, mutant.m_jd["rows"][newCode - 1]["Kor_Name"]["S"].ToString());
		Assert.Equal(activity, string.Format("발동 확률 : {0}%", AntSpriteManager.Instance.GetAntMutantActivityProb(0)));
		Assert.Equal(newCode, AntSpriteManager.Instance.GetAntMutantCodeNum(0));
		Assert.Equal("돌연변이 : " + after, mutant.m_mutantNameText.text);
		Assert.False(ui.m_mutantCheckPanel.activeSelf);

		// Without enough rainbow jelly nothing is rolled.
		Trainer.Instance.m_nRainbowJelly = 0;
		mutant.OnClickMutant();
		Assert.False(ui.m_mutantCheckPanel.activeSelf);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void TrainerField_RoomUpgradeSpendsRainbowJelly_AndItsEffectReachesTheGame()
	{
		Load(0, 0, 100, () =>
		{
			// The scene holds the field closed.
			GameScene.Get<TrainerFieldUI>().gameObject.SetActive(false);
		});
		TrainerFieldUI field = GameScene.Get<TrainerFieldUI>();
		field.OnClickOpenTrainerField();
		Assert.True(field.gameObject.activeSelf);
		field.OnClick_Tab(1);
		Assert.True(field.m_arrFieldScrollView[1].activeSelf);
		Assert.False(field.m_arrFieldScrollView[0].activeSelf);

		// The shelter (row 6): 40 rainbow jelly, +0.5% to every ant's HP; the door opens.
		field.OnClickOpenDetailPanel(6);
		field.SetAntShelter();
		Assert.True(field.m_detailPanel.activeSelf);
		Assert.Equal("[Lv.0]", field.m_detailLevelText.text);
		field.OnClickUpgrade();
		Assert.Equal(60, (int)Trainer.Instance.m_nRainbowJelly);
		Assert.Equal(1, ES2.Load<int>("TrainerField_06_Lv"));
		Assert.Equal(0.5f, AntSpriteManager.Instance.GetAntPersentHp(0));
		Assert.Equal("[Lv.1]", field.m_detailLevelText.text);
		Assert.False(field.m_arrTrainerNameText[6].enabled);

		// The ripening room (row 0): 10 rainbow jelly, eggs come 0.05 s sooner.
		field.OnClickOpenDetailPanel(0);
		field.SetSunLightRoom();
		field.OnClickUpgrade();
		Assert.Equal(50, (int)Trainer.Instance.m_nRainbowJelly);
		Assert.Equal(0.05f, (float)GameScene.Get<GameManager>().m_fSunLightRoomTime, 3);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void TrainerField_RefusesWithoutRainbowJelly_AndStopsAtMaxLevel()
	{
		// The egg room (row 10, max 10) at level 9: the last level costs 60 + 15 * 9.
		Load(0, 0, 194, () => ES2.Save(9, "TrainerField_10_Lv"));
		TrainerFieldUI field = GameScene.Get<TrainerFieldUI>();
		GameManager game = GameScene.Get<GameManager>();
		int eggs = game.m_nMaxSpawnEgg;
		field.SetEggRoom();
		field.OnClickUpgrade();
		Assert.Equal(194, (int)Trainer.Instance.m_nRainbowJelly);
		Assert.Equal(9, ES2.Load<int>("TrainerField_10_Lv"));

		Trainer.Instance.m_nRainbowJelly = 195;
		field.OnClickUpgrade();
		Assert.Equal(0, (int)Trainer.Instance.m_nRainbowJelly);
		Assert.Equal(eggs + 1, (int)game.m_nMaxSpawnEgg);
		Assert.Equal("[Lv.MAX]", field.m_detailLevelText.text);
		Assert.False(field.m_detailUpgradeBtn.enabled);
	}

	[Fact]
	public void Skills_OpenAndLevelWithRedJelly_UseThemAndStartTheirCooldowns()
	{
		Load(0, 1000, 0);
		// The tutorial is over (the lightning waits for it).
		TutorialManager.Instance.m_isTutorial = false;
		UpgradeSkill upgrade = GameScene.Get<UpgradeSkill>();
		SkillManager skills = GameScene.Get<SkillManager>();

		// Skill_ForRJ_Upgrade row 0: 100 red jelly, one more bolt (1 + 1 a level).
		upgrade.OnClick_RJ_DarkCloudUpgrade();
		Assert.Equal(900, (int)Trainer.Instance.m_nRedJelly);
		// Rage and bull open for their Open_Price (300, 500), then level from Money_Base.
		Assert.False(skills.m_isRage);
		upgrade.OnClick_RJ_RageUpgrade();
		Assert.Equal(600, (int)Trainer.Instance.m_nRedJelly);
		Assert.True(skills.m_isRage);
		Assert.Equal("[Lv.0]", upgrade.m_RJ_RageLevelText.text);
		upgrade.OnClick_RJ_RageUpgrade();
		Assert.Equal(500, (int)Trainer.Instance.m_nRedJelly);
		upgrade.OnClick_RJ_BullUpgrade();
		Assert.Equal(0, (int)Trainer.Instance.m_nRedJelly);
		Assert.True(skills.m_isCow);
		// Saved while ready, they load ready: the full 390 s is stored.
		skills.Save();
		Assert.Equal(390f, ES2.Load<float>("RageRemainTime"));
		Assert.Equal(390f, ES2.Load<float>("CowRemainTime"));

		// Each use takes the upgraded ability and starts the 390 s cooldown.
		skills.OnClick_Skill_Lightning();
		Assert.Equal(2, (int)skills.m_nLightningNum);
		skills.OnClick_Skill_Rage();
		Assert.Equal(12f, (float)skills.m_fRageAbility);
		skills.OnClick_Skill_Cow();
		Assert.True(skills.m_cow.gameObject.activeSelf);
		Assert.False(skills.m_isLightning || skills.m_isRage || skills.m_isCow);
		// The bull charges after 2 s and leaves the field.
		EngineLoop.StepFor(4f);
		Assert.False(skills.m_cow.gameObject.activeSelf);
		Assert.InRange((float)skills.m_fRageRemainTime, 3f, 4.1f);
		// A second use waits for the cooldown.
		skills.OnClick_Skill_Rage();
		Assert.Equal("재사용 대기시간 386초 남았습니다.", GameScene.Get<GameManager>().m_noticeText.text);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void SkillCooldowns_RunOnWhileAway()
	{
		Load(0, 0, 0, () =>
		{
			// Saved 100 s ago: lightning 50 s into its cooldown, rage 300 s (open), bull not opened.
			ES2.Save(DateTime.Parse(BackEndManager.Instance.m_sServerTime).AddSeconds(-100).ToString(), "LastSaveTime");
			ES2.Save(50f, "LightningRemainTime");
			ES2.Save(0, "Skill_RJ_Rage_Lv");
			ES2.Save(300f, "RageRemainTime");
		});
		SkillManager skills = GameScene.Get<SkillManager>();
		Assert.False(skills.m_isLightning);
		Assert.InRange((float)skills.m_fLightningRemainTime, 149f, 152f);
		Assert.True(skills.m_isRage);
		Assert.False(skills.m_isCow);
	}

	[Fact]
	public void AntSamples_SpendSamplesAndRedJellyForTheNextLevel()
	{
		Load(0, 2, 0, () =>
		{
			GameScene.Get<AntSampleController>().m_antSamplePanel.SetActive(false);
			Trainer.Instance.m_nArrAntSample[5] = 9;
		});
		AntSampleController samples = GameScene.Get<AntSampleController>();
		samples.OnClick_OpenAntSamplePanel();
		Assert.True(samples.m_antSamplePanel.activeSelf);
		samples.OnClick_SampleTab(1);
		Assert.True(samples.m_arrSamplePanel[1].activeSelf);
		Assert.False(samples.m_arrSamplePanel[0].activeSelf);

		// AntSample row 5: 5 samples a level (times the next level), 1 + 1 red jelly a level, 1% a level.
		samples.OnClick_Upgrade(5);
		Assert.Equal(4, (int)Trainer.Instance.m_nArrAntSample[5]);
		Assert.Equal(1, (int)Trainer.Instance.m_nRedJelly);
		Assert.Equal(1, (int)samples.m_nArrAntSampleLevel[5]);
		Assert.Equal(1f, AntSpriteManager.Instance.GetAntSampleAbility(5));
		Assert.Equal("4 / 10", samples.m_arrSampleNumText[5].text);

		// Level 2 needs 10 samples, then 2 red jelly: each refusal takes nothing.
		samples.OnClick_Upgrade(5);
		Trainer.Instance.m_nArrAntSample[5] = 10;
		samples.OnClick_Upgrade(5);
		Assert.Equal(10, (int)Trainer.Instance.m_nArrAntSample[5]);
		Assert.Equal(1, (int)Trainer.Instance.m_nRedJelly);
		Assert.Equal(1, (int)samples.m_nArrAntSampleLevel[5]);
		Assert.Empty(EngineLoop.Errors);
	}

	private static DictionaryContent Entry(int antCodeNum)
	{
		return DictionaryManager.Instance.m_dicDictionaryContent[antCodeNum];
	}

	[Fact]
	public void Dictionary_SkillExperience_DetailPanels_AndLockingAnAntKeepsItFromMerging()
	{
		Load(0, 0, 0, () =>
		{
			// Three ants on the field (1, 1, 0).
			ES2.Save(2, "BiggerAntCodeNum");
			ES2.Save("1,1,0,", "SwipeContentCodeNum");
		});
		DictionaryManager dictionary = GameScene.Get<DictionaryManager>();
		dictionary.OnClick_OpenDictionary();
		Assert.True(dictionary.m_DictionaryPanel.activeSelf);
		Assert.Equal(3, dictionary.m_dicDictionaryContent.Count);

		// Ant 0 (AntInfo row 0: BaseExp 50) levels its skill after 50 experience; the open detail follows.
		Entry(0).OnClick_OpenDetail();
		Assert.True(dictionary.m_detailPanelScaleLerpUI.gameObject.activeSelf);
		for (int i = 0; i < 50; i++)
		{
			dictionary.SetAntSkillExp(0);
		}
		Assert.Equal(1, dictionary.GetSkillLevel(0));
		Assert.Equal("[Lv.1]", dictionary.m_detailSkillLevelText.text);
		Assert.Equal("숙련도 경험치 : 0 / 55", dictionary.m_detailSkillInfoText.text);
		dictionary.OnClick_SkillDetailPanel();
		Assert.True(dictionary.m_skillExplanationPanel.activeSelf);
		dictionary.OnClick_SkillDetailPanel();
		Assert.False(dictionary.m_skillExplanationPanel.activeSelf);
		dictionary.OnClick_CloseDetailPanel();
		Assert.False(dictionary.m_detailPanelScaleLerpUI.gameObject.activeSelf);

		// A new biggest ant inherits the last one's experience: levels 0 and 1 cost 60 + 66, so
		// (126 + 9900) / 100 * level copy 1 = 100, which takes ant 3 (BaseExp 80, IncreaseExp 8) to level 1 with 20 left.
		ES2.Save(2, "Ant_001_Skill_Lv");
		ES2.Save(9900, "Ant_001_SkillExp");
		dictionary.m_dicDictionaryContent[1].Init(1);
		dictionary.CalcNextAntExp(1, 3);
		Assert.Equal(1, ES2.Load<int>("Ant_003_Skill_Lv"));
		Assert.Equal(20, ES2.Load<int>("Ant_003_SkillExp"));

		// Locking ant 1 asks first; No leaves it, Yes locks both of its ants on the field.
		Entry(1).OnClickLock();
		Assert.True(dictionary.m_antLockPanel.activeSelf);
		dictionary.OnClick_AntLockPanelNo();
		Assert.False((bool)Entry(1).m_isLock);
		Entry(1).OnClickLock();
		dictionary.OnClick_AntLockPanelYes();
		Assert.True((bool)Entry(1).m_isLock);
		Assert.Equal(1, ES2.Load<int>("Ant_001_Lock"));
		List<SwipeContent> field = GameScene.Get<GameManager>().m_listSwipeContent;
		Assert.Equal(new[] { true, true }, field.Where(c => c.m_nAntCodeNum == 1).Select(c => (bool)c.m_isLock));
		Assert.False((bool)field.Single(c => c.m_nAntCodeNum == 0).m_isLock);
		Assert.Empty(EngineLoop.Errors);
	}
}
