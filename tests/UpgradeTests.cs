using System;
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
			// The scene's notice panel opens and closes through its ScaleLerpUI.
			GameScene.Fill(GameScene.Get<GameManager>().m_noticePanel.AddComponent<ScaleLerpUI>());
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
}
