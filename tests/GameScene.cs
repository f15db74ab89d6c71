using System;
using System.IO;
using System.Reflection;
using System.Threading;
using BackEnd;
using UnityEngine;
using Xunit;

/// <summary>
/// The tests' part of the game scene: a fresh install (new data folder) with a new player logged in,
/// the charts in PlayerPrefs as SaveChart leaves them and what the rest of the login scene leaves;
/// then the scene placed as the example places it.
/// </summary>
public static partial class GameScene
{
	public static BackendServer.Player Player;

	/// <summary>Loads the scene; arrange runs as in Place.</summary>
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
		// What the login scene left: the SDK and its last reply, the trainer, the server time and the
		// downloaded bundle, loaded.
		ES2Init.Init();
		BackEndManager.Instance.Initialize();
		typeof(BackEndManager).GetField("m_bro", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(BackEndManager.Instance, new BackendReturnObject());
		Trainer.Instance.Init(Player.Nickname);
		BackEndManager.Instance.GetServerTime();
		Directory.CreateDirectory(Path.Combine(dataPath, "Bundle"));
		File.WriteAllBytes(Path.Combine(dataPath, "Bundle", "FF00250.unity3d"), new byte[0]);
		AssetBundleManager.Instance.Load();
		Place(arrange);
		// The game reads the first server time it asks for 10 s of game time later, which the tests'
		// frames reach sooner than the reply may come back on the SDK's thread.
		SpinWait.SpinUntil(() => !string.IsNullOrEmpty(BackEndManager.Instance.m_sLastLocalSaveTime)
			|| Application.internetReachability == NetworkReachability.NotReachable, 10000);
	}
}
