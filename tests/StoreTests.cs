using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

public class StoreTests
{
	// Rides on a prefab to list the objects the game makes from it.
	private class Probe : MonoBehaviour
	{
		public static readonly List<GameObject> Made = new List<GameObject>();

		private void Awake()
		{
			Made.Add(gameObject);
		}
	}

	private static T[] MadeWith<T>()
	{
		return Probe.Made.Select(go => go.GetComponent<T>()).Where(c => c != null).ToArray();
	}

	// Loads the game scene with the wallet and the scene values these panels need.
	private static void Load(double gold = 0, int redJelly = 0, int rainbowJelly = 0, int mileage = 0, Action arrange = null)
	{
		Probe.Made.Clear();
		GameScene.Load(() =>
		{
			StoreManager store = GameScene.Get<StoreManager>();
			store.m_petContentPrefab.AddComponent<Probe>();
			foreach (GameObject missile in GameScene.Get<PetManager>().m_arrMissilePrefab)
			{
				missile.AddComponent<Probe>();
			}
			foreach (GameObject part in store.m_arrCustomPartsPrefab)
			{
				part.AddComponent<Probe>();
			}
			store.m_customPackagePrefab.AddComponent<Probe>();
			// The reward ant waits hidden for its timer.
			GameScene.Get<RewardAnt>().gameObject.SetActive(false);
			GameScene.Get<RewardAnt>().m_startTr.position = new Vector3(5f, 0f, 0f);
			GameScene.Get<RewardAnt>().m_endTr.position = new Vector3(-5f, 0f, 0f);
			// A player past the tutorial.
			ES2.Save(1, "Begin_Tutorial");
			GameScene.Get<MercenaryController>().m_mercenaryPanelPrefab.AddComponent<Probe>();
			Trainer.Instance.m_dGold = gold;
			Trainer.Instance.m_nRedJelly = redJelly;
			Trainer.Instance.m_nRainbowJelly = rainbowJelly;
			Trainer.Instance.m_nMileage = mileage;
			GameScene.Get<AntMineManager>().m_nMineOpenPrice = new ObscuredInt[] { 1000, 2000, 3000 };
			if (arrange != null)
			{
				arrange();
			}
		});
		EngineLoop.Step(0.02f);
	}

	private static string SecondsBeforeServerTime(double seconds)
	{
		return DateTime.Parse(BackEndManager.Instance.m_sServerTime).AddSeconds(-seconds).ToString();
	}

	[Fact]
	public void Mine_OpenLevelFillCollect()
	{
		Load(gold: 10000);
		AntMineManager mine = GameScene.Get<AntMineManager>();
		mine.m_MinePanel.SetActive(false);
		mine.OnClick_OpenMinePanel();
		Assert.True(mine.m_MinePanel.activeSelf);
		mine.OnClick_Mine(0);
		mine.OnClick_OpenMine(0);
		mine.OnClick_GoldMine(0);
		Assert.Equal(10000 - 1000 - 100, (double)Trainer.Instance.m_dGold);
		Assert.Equal(1, ES2.Load<int>("AntGoldMine_00_Lv"));

		// Level 1 mines every 598 s; the mine is near its next drop of trainer attack (10) x 1.
		mine.m_fGoldMiningTime = 597.8f;
		EngineLoop.StepFor(0.5f);
		Assert.Equal(10, (int)mine.m_nArrCurrMiningNum[0]);
		mine.OnClick_GetGold();
		EngineLoop.StepFor(2f);
		Assert.Equal(10000 - 1100 + 10, (double)Trainer.Instance.m_dGold);
		Assert.Equal(0, ES2.Load<int>("CurrGoldMineNum"));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void Mine_FillsWhileAway_UpToCap_AndRefusesWithoutMoney()
	{
		Load(gold: 500, arrange: () =>
		{
			ES2.Save(1, "OpenMine_0");
			ES2.Save(1, "OpenMine_1");
			ES2.Save(1, "OpenMine_2");
			ES2.Save(SecondsBeforeServerTime(10000), "LastSaveTime");
		});
		AntMineManager mine = GameScene.Get<AntMineManager>();
		// 10000 s away: gold 16 drops of 10 every 600 s (cap 100 hp x 10); the jelly mines stop at their cap of 5.
		Assert.Equal(160, (int)mine.m_nArrCurrMiningNum[0]);
		Assert.Equal(5, (int)mine.m_nArrCurrMiningNum[1]);
		Assert.Equal(5, (int)mine.m_nArrCurrMiningNum[2]);

		mine.OnClick_GetRedJelly();
		EngineLoop.StepFor(2f);
		Assert.Equal(5, (int)Trainer.Instance.m_nRedJelly);
		// An empty mine gives nothing; a level costs its price in its own money.
		mine.OnClick_GetRedJelly();
		mine.OnClick_RedJellyMine(1);
		Assert.False(ES2.Exists("AntRJMine_01_Lv"));
		mine.OnClick_OpenMine(1);
		Assert.Equal(500, (double)Trainer.Instance.m_dGold);
		EngineLoop.StepFor(2f);
		Assert.Equal(5, (int)Trainer.Instance.m_nRedJelly);
	}

	[Fact]
	public void Mercenary_UnlockScoutDischarge_ScoutedJoinBattle()
	{
		Load(arrange: () => Trainer.Instance.m_nJellyPeiece = 1500);
		MercenaryController controller = GameManager.Instance.m_mercenaryController;
		controller.m_mercenaryPanel.SetActive(false);
		controller.OnClick_OpenMercenaryPanel();
		Assert.True(controller.m_mercenaryPanel.activeSelf);
		// Stage 1 lists codes 0 to 3.
		MercenaryPanel[] panels = MadeWith<MercenaryPanel>();
		Assert.Equal(4, panels.Length);

		panels[0].OnClick_RemovalRock();
		controller.m_mercenaryRemovalLock.OnClick_RemovalLock_Ok();
		Assert.Equal(500, (int)Trainer.Instance.m_nJellyPeiece);
		Assert.Equal(1, (int)controller.m_nArrProssMercenary[0]);
		Assert.False(panels[0].m_lockPanel.activeSelf);

		panels[0].OnClick_ScoutAndDischarge();
		controller.m_mercenaryScoutDisCharge.OnClick_ScoutAndDischarge_Yes();
		Assert.Equal(2, (int)controller.m_nArrProssMercenary[0]);
		Assert.True(panels[0].m_scoutImageObj.activeSelf);

		// The next stage sends the scouted one into battle.
		GameManager.Instance.SetSpawnMercenary();
		EngineLoop.StepFor(1f);
		Assert.Contains(GameManager.Instance.m_dicMercenary[0], m => m.activeSelf && !m.GetComponent<Mercenary>().m_isDie);

		panels[0].OnClick_ScoutAndDischarge();
		controller.m_mercenaryScoutDisCharge.OnClick_ScoutAndDischarge_Yes();
		Assert.Equal(1, (int)controller.m_nArrProssMercenary[0]);
		Assert.Empty(EngineLoop.Errors);
	}

	// The store's purchase path from a package's buy button: the offer, the return policy, the store.
	private static void BuyPackage(StoreManager store, int package)
	{
		store.OnClick_Purchase_Package(package);
		store.OnClick_Purchase_Package_Ok();
		store.OnClick_ReturnPolicy_Ok();
	}

	private static bool Logged(string logType, string productId)
	{
		return BackendServer.Server.Logs.Exists(l => l["logType"].ToString() == logType && l["gamerInDate"].ToString() == GameScene.Player.InDate
			&& l["param"]["Purchase Product ID"]["S"].ToString() == productId);
	}

	[Fact]
	public void Store_PaidPurchase_AcceptedReceipt_GivesPackageAndLogsIt()
	{
		Load();
		StoreManager store = GameScene.Get<StoreManager>();
		store.m_storePanel.SetActive(false);
		store.OnClick_OpenStorePanel();
		Assert.True(store.m_storePanel.activeSelf);
		store.OnClick_Tab(0);

		UnityPurchasing.approveNextPurchase = true;
		BackendServer.Server.SetReceiptsAccepted(true);
		try
		{
			BuyPackage(store, 0);
			Assert.True(EngineLoop.StepUntil(() => CustomUtile.ES2_Load("Removal_Ads_Package", 0) == 1, 10f));
		}
		finally
		{
			BackendServer.Server.SetReceiptsAccepted(false);
		}
		// The first ad-removal package: no ads, 150 red jelly, 1089 mileage.
		Assert.Equal(150, (int)Trainer.Instance.m_nRedJelly);
		Assert.Equal(1089, (int)Trainer.Instance.m_nMileage);
		Assert.True(Logged("Purchase Package", IAPManager.product_RemovalAds_Package_01));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void Store_UnpaidOrRefusedReceipt_GivesNothing()
	{
		Load();
		StoreManager store = GameScene.Get<StoreManager>();
		// Unpaid: the billing stand-in declines, nothing reaches the server.
		BuyPackage(store, 0);
		EngineLoop.StepFor(2f);
		Assert.Equal(0, CustomUtile.ES2_Load("Removal_Ads_Package", 0));

		// Paid, but the server refuses the receipt: the fail panel tells its status, the failure is logged.
		UnityPurchasing.approveNextPurchase = true;
		BuyPackage(store, 0);
		Assert.True(EngineLoop.StepUntil(() => store.m_validateFailText.text == "400", 10f));
		Assert.True(EngineLoop.StepUntil(() => Logged("Fail_Validate_Android", IAPManager.product_RemovalAds_Package_01), 10f));
		EngineLoop.StepFor(2f);
		Assert.Equal(0, (int)Trainer.Instance.m_nRedJelly);
		Assert.Equal(0, (int)Trainer.Instance.m_nMileage);
		Assert.Equal(0, CustomUtile.ES2_Load("Removal_Ads_Package", 0));
		Assert.False(Logged("Purchase Package", IAPManager.product_RemovalAds_Package_01));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void Pet_BuyWithRainbowJelly_Equip_AttacksInBattle()
	{
		Load(rainbowJelly: 5000);
		StoreManager store = GameScene.Get<StoreManager>();
		PetContent[] contents = MadeWith<PetContent>();
		Assert.Equal(PetManager.Instance.m_jd_Pet["rows"].Count, contents.Length);

		// Firefly 1500, bee 3000; a bought pet is worn at once.
		contents[0].OnClick_Purchase();
		store.OnClick_PurchasePet_Ok();
		contents[1].OnClick_Purchase();
		store.OnClick_PurchasePet_Ok();
		Assert.Equal(500, (int)Trainer.Instance.m_nRainbowJelly);
		Assert.True(PetManager.Instance.IsPross(0) && PetManager.Instance.IsPross(1));
		Assert.Equal(2, PetManager.Instance.m_nCurrPet);
		contents[0].OnClick_EquipPet();
		Assert.Equal(1, PetManager.Instance.m_nCurrPet);
		// A third pet costs more than is left.
		contents[2].OnClick_Purchase();
		store.OnClick_PurchasePet_Ok();
		Assert.False(PetManager.Instance.IsPross(2));

		// The next stage sets the worn pet beside the trainer; its missile (what its attack fires) hurts an enemy it hits.
		GameManager.Instance.m_trainerAI.Init();
		Assert.True(PetManager.Instance.m_petAI.gameObject.activeSelf);
		Assert.True(EngineLoop.StepUntil(() => GameManager.Instance.m_dicEnemy.Values.Any(list => list.Any(e => e.activeSelf)), 10f));
		Enemy enemy = GameManager.Instance.m_dicEnemy.Values.SelectMany(list => list).First(e => e.activeSelf).GetComponent<Enemy>();
		enemy.gameObject.tag = "Enemy";
		double hp = enemy.m_fHP;
		PetManager.Instance.FireMissile(0, 3, 0, 0, Vector2.zero);
		PetMissile missile = MadeWith<PetMissile>().Single();
		typeof(PetMissile).GetMethod("OnTriggerEnter2D", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
			.Invoke(missile, new object[] { enemy.gameObject.AddComponent<BoxCollider2D>() });
		Assert.Equal(hp - 3, (double)enemy.m_fHP);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void Custom_BuyPartWithRainbowJelly_Equip_PackageThroughStore_AbilitiesOfWornParts()
	{
		Load(rainbowJelly: 1000);
		StoreManager store = GameScene.Get<StoreManager>();
		AntSpriteManager sprites = AntSpriteManager.Instance;
		store.m_DressRoomPanel.SetActive(false);
		store.OnClick_OpenCustum();
		Assert.True(store.m_DressRoomPanel.activeSelf);
		// One hat a row of Trainer_Custom; row 1 (cook) costs 300 and adds 5%.
		CustomParts[] hats = MadeWith<CustomParts>().Where(p => p.m_eParts == CustomParts.eParts.E_HAT).ToArray();
		hats[1].OnClick_Purchase();
		store.OnClick_PurchaseParts_Ok();
		Assert.Equal(700, (int)Trainer.Instance.m_nRainbowJelly);
		Assert.True(sprites.IsProssHat(1));
		Assert.Equal("0,1", ES2.Load<string>("ProssHat"));
		Assert.Equal(5f, sprites.GetHatAbility());
		Assert.Contains(store.m_dressRoomAnim.m_hatRenderer.sprite, sprites.GetTrainerHatStandAnim(1));

		hats[0].OnClick_Equip();
		Assert.Equal(0, (int)sprites.m_nTariner_Curr_Hat);
		hats[1].OnClick_Equip();
		Assert.Equal(1, (int)sprites.m_nTariner_Curr_Hat);

		// The baseball package (row 2) is bought through the store when its top (400) is owned; its
		// check panel lists hat to case and marks the top, the reward panel shows the other four.
		CustomParts top = MadeWith<CustomParts>().Where(p => p.m_eParts == CustomParts.eParts.E_TOP).ToArray()[2];
		top.OnClick_Purchase();
		store.OnClick_PurchaseParts_Ok();
		Assert.True(sprites.IsProssTop(2));
		string[] parts = { "Hat", "Top", "Bottom", "Weapon", "Case" };
		string[] names = { "야구선수 모자", "야구선수 상의", "야구선수 하의", "야구선수 무기", "야구선수 등껍질" };
		CustomPackage baseball = MadeWith<CustomPackage>()[1];
		UnityPurchasing.approveNextPurchase = true;
		BackendServer.Server.SetReceiptsAccepted(true);
		try
		{
			baseball.OnClick_Purchase_CustomPackage();
			Assert.Equal(names.Select((n, i) => i == 1 ? n + " <color=#ff1010>(보유중)</color>" : n), store.m_arrCustomPackagePurchaseNameText.Take(5).Select(t => t.text));
			store.OnClick_CustomPackagePurchase_Ok();
			store.OnClick_ReturnPolicy_Ok();
			Assert.True(EngineLoop.StepUntil(() => sprites.IsProssCustomPackage(2), 10f));
		}
		finally
		{
			BackendServer.Server.SetReceiptsAccepted(false);
		}
		for (int i = 0; i < parts.Length; i++)
		{
			Assert.Equal(i != 1, store.m_arrPurchaseCustomRewardContent[i].activeSelf);
			if (i != 1)
			{
				Assert.Equal(names[i], store.m_arrPurchaseCustomRewardNameText[i].text);
				Assert.Equal(parts[i] + "_002_Thumbnail", store.m_arrPurchaseCustomRewardImage[i].sprite.name);
			}
		}
		Assert.Equal(15f, sprites.GetHatAbility());
		Assert.Equal(10f, sprites.GetCaseAbility());
		Assert.True(Logged("Purchase Custom", IAPManager.product_Custom_BaseballPlayer));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void Mileage_SpendsMileageForProducts_RefusesShortBalance()
	{
		Load(mileage: 9000);
		StoreManager store = GameScene.Get<StoreManager>();
		store.OnClick_Tab_ChargeAndMileage(1);
		// Red jelly 500 for 3000, then a box of 10 samples for 5000.
		store.OnClick_PurchaseMileage(0);
		store.OnClick_PurchaseMileage_Ok();
		store.OnClick_PurchaseMileage(3);
		store.OnClick_PurchaseMileage_Ok();
		Assert.Equal(1000, (int)Trainer.Instance.m_nMileage);
		Assert.Equal(1000, ES2.Load<int>("Mileage"));
		Assert.Equal(500, (int)Trainer.Instance.m_nRedJelly);
		Assert.Equal(10, Trainer.Instance.m_nArrAntSample.Sum(n => (int)n));
		// Short of mileage: nothing given.
		store.OnClick_PurchaseMileage(1);
		store.OnClick_PurchaseMileage_Ok();
		Assert.Equal(1000, (int)Trainer.Instance.m_nMileage);
		Assert.Equal(0, (int)Trainer.Instance.m_nRainbowJelly);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void Ads_RewardThroughAdmob_ThenCooldown_FreeReward()
	{
		Load();
		StoreManager store = GameScene.Get<StoreManager>();
		Assert.True(store.m_ads_RJ_RemainTimeButton.enabled);
		store.OnClick_ShowAds(1);
		EngineLoop.StepFor(2.5f);
		// 5 to 10 red jelly, one AdMob view counted, the button waits out its 20 minutes.
		Assert.InRange((int)Trainer.Instance.m_nRedJelly, 5, 10);
		Assert.Equal(1, (int)store.m_nAdmobCount);
		Assert.False(store.m_ads_RJ_RemainTimeButton.enabled);
		Assert.Equal("19 : 59", store.m_ads_RJ_RemainTimeText.text);

		int redJelly = Trainer.Instance.m_nRedJelly;
		store.OnClick_Receive_Free(0);
		EngineLoop.StepFor(2f);
		Assert.Equal(redJelly + 1, (int)Trainer.Instance.m_nRedJelly);
		Assert.False(store.m_free_RJ_RemainTimeButton.enabled);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void Ads_FailedAdGivesNothing_UnityAdsAfterAdmobLimit_DailyLimit_RemovalPackageSkipsAd()
	{
		Load(arrange: () => RewardBasedVideoAd.failToLoad = true);
		StoreManager store = GameScene.Get<StoreManager>();
		try
		{
			// AdMob has no ad loaded: nothing shown, nothing given.
			store.OnClick_ShowAds(2);
			EngineLoop.StepFor(2f);
			Assert.Equal(0, (int)Trainer.Instance.m_nRainbowJelly);
			Assert.Equal(0, (int)store.m_nAdmobCount);
			RewardBasedVideoAd.failToLoad = false;

			// Past 25 AdMob views the Unity ad plays; a failed one gives nothing, a finished one rewards and counts.
			store.m_nAdmobCount = 26;
			Advertisement.showResult = ShowResult.Failed;
			store.OnClick_ShowAds(2);
			EngineLoop.StepFor(2f);
			Assert.Equal(0, (int)store.m_nAdsCount);
			Advertisement.showResult = ShowResult.Finished;
			store.OnClick_ShowAds(0);
			EngineLoop.StepFor(2f);
			Assert.True(Trainer.Instance.m_dGold > 0);
			Assert.Equal(1, (int)store.m_nAdsCount);

			// Past 25 of both, the day's ads are used up.
			store.m_nAdsCount = 26;
			double gold = Trainer.Instance.m_dGold;
			store.OnClick_ShowAds(0);
			EngineLoop.StepFor(2f);
			Assert.Equal(gold, (double)Trainer.Instance.m_dGold);

			// The ad-removal package gives the reward without an ad.
			ES2.Save(1, "Removal_Ads_Package");
			store.OnClick_ShowAds(1);
			EngineLoop.StepFor(2f);
			Assert.InRange((int)Trainer.Instance.m_nRedJelly, 5, 10);
		}
		finally
		{
			RewardBasedVideoAd.failToLoad = false;
			Advertisement.showResult = ShowResult.Finished;
		}
		Assert.Empty(EngineLoop.Errors);
	}

	private static double Wallet()
	{
		return Trainer.Instance.m_dGold + Trainer.Instance.m_nRedJelly + Trainer.Instance.m_nRainbowJelly;
	}

	// Catches the reward ant and gives what it brings by the button; returns the reward it showed and what was given.
	private static KeyValuePair<int, double> CatchRewardAnt(RewardAnt ant, Action receive)
	{
		ant.OnClick_RewardAnt();
		Assert.True(ant.m_rewardAntPanel.activeSelf);
		Assert.False(ant.gameObject.activeSelf);
		int shown = int.Parse(ant.m_rewardNumText.text.TrimStart('+'));
		double before = Wallet();
		receive();
		EngineLoop.StepFor(2f);
		Assert.False(ant.m_rewardAntPanel.activeSelf);
		return new KeyValuePair<int, double>(shown, Wallet() - before);
	}

	[Fact]
	public void RewardAnt_AppearsOnTimer_NormalOrThreeTimesWithAd()
	{
		Load();
		RewardAnt ant = GameManager.Instance.m_rewardAnt;
		Assert.False(ant.gameObject.activeSelf);
		EngineLoop.StepFor(300.5f);
		Assert.True(ant.gameObject.activeSelf);

		KeyValuePair<int, double> normal = CatchRewardAnt(ant, ant.OnClick_Receive_Normal);
		Assert.Equal(normal.Key, normal.Value);
		ant.Init();
		KeyValuePair<int, double> withAd = CatchRewardAnt(ant, ant.OnClick_Receive_ShowAds);
		Assert.Equal(withAd.Key * 3, withAd.Value);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void RewardAnt_AdNotLoadedGivesNormal_RemovalPackageGivesThreeTimesWithoutPanel()
	{
		Load(arrange: () => RewardBasedVideoAd.failToLoad = true);
		RewardAnt ant = GameManager.Instance.m_rewardAnt;
		try
		{
			ant.Init();
			KeyValuePair<int, double> noAd = CatchRewardAnt(ant, ant.OnClick_Receive_ShowAds);
			Assert.Equal(noAd.Key, noAd.Value);
		}
		finally
		{
			RewardBasedVideoAd.failToLoad = false;
		}

		ES2.Save(1, "Removal_Ads_Package");
		ant.Init();
		ant.m_rewardAntPanel.SetActive(false);
		double before = Wallet();
		ant.OnClick_RewardAnt();
		EngineLoop.StepFor(2f);
		Assert.False(ant.m_rewardAntPanel.activeSelf);
		// Gold is 50 times the gold gain, or 1 jelly; three times either.
		double given = Wallet() - before;
		float gold = AntSpriteManager.Instance.GetTrainerBaseGoldGain();
		gold = (gold + gold / 100f * AntSpriteManager.Instance.GetTrainerPersentGoldGain()) * 50f;
		Assert.True(given == 3 || given == (int)(gold * 3), given.ToString());
		Assert.Empty(EngineLoop.Errors);
	}
}
