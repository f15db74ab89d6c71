using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BackEnd;
using UnityEngine;
using Xunit;

/// <summary>
/// Places the game scene (scGame), which is not written, as its scene file would: a fresh install
/// (new data folder) with a new player logged in and the charts in PlayerPrefs as SaveChart leaves
/// them; the scene's managers on one root, their engine references given blank objects, their
/// references to each other pointed at the placed ones; then Awake/OnEnable for all, and Start.
/// </summary>
public static class GameScene
{
	/// <summary>The components the game scene holds, in the scene's order.</summary>
	public static readonly Type[] Managers =
	{
		typeof(ES2Init), typeof(GameManager), typeof(AntSpriteManager), typeof(SwipeManager), typeof(BattleManager),
		typeof(StageManager), typeof(StoreManager), typeof(IAPManager), typeof(AntMineManager), typeof(DictionaryManager),
		typeof(EffectManager), typeof(GameOption), typeof(NoticeAntEventManager), typeof(PetManager), typeof(QuestManager),
		typeof(SkillManager), typeof(SocialManager), typeof(TopUI), typeof(TutorialManager), typeof(UpgradeUI),
		typeof(UpgradeAnt), typeof(UpgradeTrainer), typeof(UpgradeProduct), typeof(UpgradeSkill), typeof(UpgradeMutant),
		typeof(TrainerFieldUI), typeof(MercenaryController), typeof(MercenaryScoutDischarge), typeof(MercenaryRemovalLock),
		typeof(AntSampleController), typeof(AttendanceController), typeof(InCase), typeof(AntInCase), typeof(RewardAnt),
		typeof(NewAntUI), typeof(PresentPanel), typeof(Admob), typeof(UnityAds), typeof(PhotonChatManager), typeof(TrainerAI)
	};

	/// <summary>
	/// The scene's prefabs, by the field that holds them ("Type.field" before "field"), with the
	/// components they carry; an array field holds one prefab of each type, in the charts' order.
	/// </summary>
	public static readonly Dictionary<string, Type[]> Prefabs = new Dictionary<string, Type[]>
	{
		{ "m_swipeContentPrefab", new[] { typeof(SwipeContent) } }, { "m_enemySoulPrefab", new[] { typeof(Soul) } },
		{ "m_antSoulPrefab", new[] { typeof(Soul) } }, { "m_resurrectionSoulPrefab", new[] { typeof(ResurrectionSoul) } },
		{ "m_goldPrefab", new[] { typeof(Gold) } }, { "QuestManager.m_goldPrefab", new[] { typeof(Jelly) } }, { "m_DamagPrefab", new[] { typeof(Damage) } },
		{ "m_mileagePrefab", new[] { typeof(Mileage) } }, { "m_newAntPanelPrefab", new[] { typeof(NewAntUI), typeof(ScaleLerpUI) } },
		{ "m_redJellyPrefab", new[] { typeof(Jelly) } }, { "m_rainbowJellyPrefab", new[] { typeof(Jelly) } },
		{ "m_stunPrefab", new[] { typeof(LoopEffect) } }, { "m_boombHeartPrefab", new[] { typeof(SingleEffect) } },
		{ "m_boombStarPrefab", new[] { typeof(SingleEffect) } }, { "m_dustPrefab", new[] { typeof(SingleEffect) } },
		{ "m_acidPrefab", new[] { typeof(AntQueenAcid) } }, { "m_tornadoPrefab", new[] { typeof(AntQueenTornado) } },
		{ "m_childTrantulaPrefab", new[] { typeof(ChildTrantula) } }, { "m_cannonPrefab", new[] { typeof(Cannon) } },
		{ "m_arrMissilePrefab", Enumerable.Repeat(typeof(PetMissile), 6).ToArray() }, { "m_openAntUpgradePanel", new[] { typeof(OpenAntUpgrade), typeof(ReuseContent) } },
		{ "m_mutantContent", new[] { typeof(OpenAntMutant), typeof(ReuseContent) } }, { "m_rankPanelPrafab", new[] { typeof(RankPanel) } },
		{ "m_arrCustomPartsPrefab", Enumerable.Repeat(typeof(CustomParts), 5).ToArray() }, { "m_customPackagePrefab", new[] { typeof(CustomPackage) } },
		{ "m_petContentPrefab", new[] { typeof(PetContent) } }, { "m_friendListContentPrefab", new[] { typeof(FriendListContent) } },
		{ "m_requestFriendListContentPrefab", new[] { typeof(RequestFriendListContent) } },
		{ "m_sendMessageContentPrefab", new[] { typeof(FriendMessage) } }, { "m_receiveMessageContentPrefab", new[] { typeof(FriendMessage) } },
		{ "m_attendanceContentPrefab", new[] { typeof(AttendanceContent) } }, { "m_dictionaryContentPrefab", new[] { typeof(DictionaryContent) } },
		{ "m_antInCasePrefab", new[] { typeof(AntInCase) } }, { "m_mercenaryPanelPrefab", new[] { typeof(MercenaryPanel) } },
		{ "m_noticeAntEventPrefab", new[] { typeof(NoticeAndEvent) } }, { "m_presentPanelPrefab", new[] { typeof(PresentPanel) } },
		{ "m_lightningPrefab", new[] { typeof(Lightning) } }, { "m_stageButtonObj", new[] { typeof(StageButtonController), typeof(ReuseContent) } },
		{ "m_arrBossPrefab", new[] { typeof(AntLion), typeof(KingSnail), typeof(Beetle), typeof(HermitCrab), typeof(Longicorn), typeof(Mantis), typeof(Tarantula), typeof(CannonToad) } }
	};

	/// <summary>Arrays whose length the scene sets and the code loops over, by field name.</summary>
	public static readonly Dictionary<string, int> ArraySizes = new Dictionary<string, int>
	{
		{ "m_arrCustomContentTr", 6 }, { "m_nArrAntSampleLevel", 15 }
	};

	/// <summary>Components that share an object with a manager.</summary>
	public static readonly Dictionary<Type, Type> Companions = new Dictionary<Type, Type>
	{
		{ typeof(UpgradeAnt), typeof(ReuseScroll) }, { typeof(UpgradeMutant), typeof(ReuseScroll) }, { typeof(InCase), typeof(ScaleLerpUI) }
	};

	/// <summary>Panels that open and close through their ScaleLerpUI; they start closed.</summary>
	public static readonly string[] Panels =
	{
		"m_purchaseCheckPanel", "m_skillExplanationPanel", "m_antLockPanel", "m_tipPanel", "m_saveAndLoadPanel", "m_noticePanel",
		"m_myInfoPanel", "m_customPackagePurchaseCheckPanel", "m_checkManyAmountPanel", "m_checkBossPanel", "m_DictionaryPanel"
	};

	/// <summary>The bundle's prefabs, by the start of their asset name.</summary>
	public static readonly Dictionary<string, Type> BundlePrefabs = new Dictionary<string, Type>
	{
		{ "Ant_", typeof(Ant) }, { "Enemy_", typeof(Enemy) }, { "AntTunnel_Enemy_", typeof(EnemyAnt) }, { "Mercenary_", typeof(Mercenary) }
	};

	/// <summary>How many blank entries an array reference gets.</summary>
	public const int ArrayLength = 60;

	public static GameObject Root;
	public static BackendServer.Player Player;
	public static readonly Dictionary<Type, MonoBehaviour> Placed = new Dictionary<Type, MonoBehaviour>();

	/// <summary>
	/// Loads the scene. arrange runs after the managers are placed and before they wake, where a test
	/// sets what its scene would hold (prefabs, sizes) or what an earlier session saved (ES2).
	/// </summary>
	public static void Load(Action arrange = null)
	{
		EngineLoop.Reset();
		Backend backend = BackendServer.Backend;
		string dataPath = Path.Combine(Path.GetTempPath(), "unity-data-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataPath);
		Environment.SetEnvironmentVariable("UNITY_DATA_PATH", dataPath);

		Player = BackendServer.NewNamedPlayer();
		BackendReturnObject charts = BackendServer.Wait(done => backend.Chart.GetChartAndSave(done));
		Assert.True(charts.IsSuccess(), charts.ToString());
		backend.Chart.SaveChart(charts);
		// What the login scene left: the SDK and its last reply, the trainer and the server time.
		ES2Init.Init();
		BackEndManager.Instance.Initialize();
		typeof(BackEndManager).GetField("m_bro", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(BackEndManager.Instance, new BackendReturnObject());
		Trainer.Instance.Init(Player.Nickname);
		BackEndManager.Instance.GetServerTime();
		// The login scene downloaded the bundle and loaded it before this scene.
		Directory.CreateDirectory(Path.Combine(dataPath, "Bundle"));
		File.WriteAllBytes(Path.Combine(dataPath, "Bundle", "FF00250.unity3d"), new byte[0]);
		AssetBundleManager.Instance.Load();
		Place(arrange);
	}

	/// <summary>
	/// Places the scene's objects; alone, it is the game scene again after a scene load, where the
	/// managers kept with DontDestroyOnLoad and the player stay.
	/// </summary>
	public static void Place(Action arrange = null)
	{
		Root = new GameObject("scGame");
		Root.SetActive(false);
		Placed.Clear();
		MethodInfo add = typeof(GameObject).GetMethod("AddComponent");
		foreach (Type type in Managers)
		{
			GameObject go = EngineLoop.CreateBlank(type.Name);
			go.transform.SetParent(Root.transform);
			Placed[type] = (MonoBehaviour)add.MakeGenericMethod(type).Invoke(go, null);
			Type companion;
			if (Companions.TryGetValue(type, out companion))
			{
				Fill((MonoBehaviour)add.MakeGenericMethod(companion).Invoke(go, null));
			}
		}
		foreach (MonoBehaviour behaviour in Placed.Values.ToArray())
		{
			Fill(behaviour);
		}
		foreach (MonoBehaviour manager in Placed.Values)
		{
			foreach (FieldInfo field in manager.GetType().GetFields().Where(f => Panels.Contains(f.Name) && f.FieldType == typeof(GameObject)))
			{
				GameObject panel = (GameObject)field.GetValue(manager);
				Fill(panel.AddComponent<ScaleLerpUI>());
				panel.SetActive(false);
			}
		}
		// The scene's values that the code reads: each costume slot's part, the swipe zone's bounds.
		GameObject[] parts = Get<StoreManager>().m_arrCustomPartsPrefab;
		for (int i = 0; i < parts.Length; i++)
		{
			parts[i].GetComponent<CustomParts>().m_eParts = (CustomParts.eParts)(i + 1);
		}
		SwipeManager swipe = Get<SwipeManager>();
		swipe.m_fBoundaryLeft = -2f;
		swipe.m_fBoundaryRight = 2f;
		swipe.m_fBoundaryBottom = -3f;
		swipe.m_fBoundaryTop = 3f;
		swipe.m_fBoundarySpawnLeft = -1.5f;
		swipe.m_fBoundarySpawnRight = 1.5f;
		swipe.m_fBoundarySpawnBottom = -2.5f;
		swipe.m_fBoundarySpawnTop = 2.5f;
		Dictionary<string, GameObject> bundle = new Dictionary<string, GameObject>();
		EngineLoop.BundleAsset = name =>
		{
			string prefix = BundlePrefabs.Keys.Where(name.StartsWith).OrderByDescending(key => key.Length).FirstOrDefault();
			if (prefix != null && !bundle.ContainsKey(name))
			{
				bundle[name] = Prefab(BundlePrefabs[prefix]).gameObject;
			}
			return prefix == null ? null : bundle[name];
		};
		if (arrange != null)
		{
			arrange();
		}
		Root.SetActive(true);
		EngineLoop.Step(Time.fixedDeltaTime);
	}

	/// <summary>
	/// Gives the behaviour's engine references blank objects and its references to the game's own
	/// components the placed manager of that type, else a new object holding that component.
	/// </summary>
	public static void Fill(MonoBehaviour behaviour)
	{
		MethodInfo add = typeof(GameObject).GetMethod("AddComponent");
		for (Type type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
		{
			foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				int size;
				if (ArraySizes.TryGetValue(field.Name, out size) && field.FieldType.IsArray && (field.GetValue(behaviour) == null || ((Array)field.GetValue(behaviour)).Length == 0))
				{
					field.SetValue(behaviour, Array.CreateInstance(field.FieldType.GetElementType(), size));
				}
				Type[] prefab;
				if ((Prefabs.TryGetValue(type.Name + "." + field.Name, out prefab) || Prefabs.TryGetValue(field.Name, out prefab)) && field.GetValue(behaviour) == null)
				{
					field.SetValue(behaviour, field.FieldType.IsArray ? (object)prefab.Select(t => Prefab(t, typeof(Boss).IsAssignableFrom(t) ? typeof(BossInfo) : null).gameObject).ToArray() : Prefab(prefab).gameObject);
				}
			}
		}
		EngineLoop.FillBlanks(behaviour, ArrayLength);
		for (Type type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
		{
			foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				Type fieldType = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
				if (!(field.IsPublic || field.IsDefined(typeof(SerializeField), false)) || !typeof(MonoBehaviour).IsAssignableFrom(fieldType)
					|| fieldType.IsAbstract || field.Name.StartsWith("m_curr") || (field.GetValue(behaviour) as UnityEngine.Object) || field.FieldType.IsArray && field.GetValue(behaviour) != null)
				{
					continue;
				}
				MonoBehaviour other = Placed.TryGetValue(fieldType, out other) ? other : (MonoBehaviour)typeof(GameObject).GetMethod("GetComponent").MakeGenericMethod(fieldType).Invoke(behaviour.gameObject, null);
				if (other != null && !field.FieldType.IsArray)
				{
					field.SetValue(behaviour, other);
					continue;
				}
				// Objects the scene holds but shows only when asked (panels, skills, bosses) start inactive.
				Array array = Array.CreateInstance(fieldType, field.FieldType.IsArray ? ArrayLength : 1);
				for (int i = 0; i < array.Length; i++)
				{
					MonoBehaviour created;
					if (field.Name.Contains("refab"))
					{
						created = Prefab(fieldType);
					}
					else
					{
						GameObject go = EngineLoop.CreateBlank(field.Name);
						go.SetActive(false);
						go.transform.SetParent(behaviour.transform);
						created = (MonoBehaviour)add.MakeGenericMethod(fieldType).Invoke(go, null);
						Fill(created);
					}
					array.SetValue(created, i);
				}
				field.SetValue(behaviour, field.FieldType.IsArray ? (object)array : array.GetValue(0));
			}
		}
	}

	public static T Get<T>() where T : MonoBehaviour
	{
		return (T)Placed[typeof(T)];
	}

	/// <summary>A prefab holding these components (and their blank references); gives the first.</summary>
	public static MonoBehaviour Prefab(params Type[] types)
	{
		GameObject go = EngineLoop.CreatePrefab(types[0].Name);
		MethodInfo add = typeof(GameObject).GetMethod("AddComponent");
		MonoBehaviour[] behaviours = types.Where(t => t != null).Select(t => (MonoBehaviour)add.MakeGenericMethod(t).Invoke(go, null)).ToArray();
		foreach (MonoBehaviour behaviour in behaviours)
		{
			Fill(behaviour);
		}
		return behaviours[0];
	}
}
