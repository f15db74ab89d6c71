// The start: does Unity's part. It starts the game-server stand-in on a loopback port, places the login
// scene's objects as the scene would, steps frames until the game asks for scGame, and clicks the
// buttons a player would; then places the game scene, steps it a while, prints what the game holds and
// quits. It launches twice on one data folder: the first launch signs up, the second, a process of its
// own as a relaunched app is, logs in with the saved token.
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using BackEndServer;
using GooglePlayGames;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		if (args.Length == 3)
		{
			// The relaunch: the server and the data folder come from the first process's settings.
			s_sGoogleUser = args[1];
			s_sGoogleToken = args[2];
			return Launch(args[0]) && EngineLoop.Errors.Count == 0 ? 0 : 1;
		}
		string root = AppDomain.CurrentDomain.BaseDirectory;
		while (!Directory.Exists(Path.Combine(root, "charts")))
		{
			root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
		}
		string dataPath = Path.Combine(Environment.CurrentDirectory, "ExampleData");
		if (Directory.Exists(dataPath))
		{
			Directory.Delete(dataPath, true);
		}
		Environment.SetEnvironmentVariable("UNITY_DATA_PATH", dataPath);
		GameServer server = new GameServer("BACKEND_CLIENT_APP_ID", "BACKEND_SIGNATURE_KEY", Path.Combine(root, "charts"),
			Path.Combine(root, "stubs", "GameServer", "ServerData.json"));
		Environment.SetEnvironmentVariable("BACKEND_BASE_URL", server.Start());
		Console.WriteLine("[example] game server at " + server.BaseAddress + ", data folder " + dataPath);

		bool isDone = Launch("first launch") && EngineLoop.Errors.Count == 0 && Relaunch("second launch") == 0;
		server.Dispose();
		return isDone ? 0 : 1;
	}

	// Starts this program again under the same runtime (Mono), with the phone's Google account.
	private static int Relaunch(string name)
	{
		ProcessStartInfo start = new ProcessStartInfo(Process.GetCurrentProcess().MainModule.FileName,
			string.Format("\"{0}\" \"{1}\" \"{2}\" \"{3}\"", Assembly.GetEntryAssembly().Location, name, PlayGamesPlatform.UserName, PlayGamesPlatform.IdToken));
		start.UseShellExecute = false;
		using (Process process = Process.Start(start))
		{
			process.WaitForExit();
			return process.ExitCode;
		}
	}

	// Places the login scene's objects as the scene would.
	public static LoginManager PlaceLoginScene()
	{
		LoginManager login = PlaceLoginManager();
		GameObject logo = new GameObject("LoginLogo");
		logo.transform.localScale = new Vector3(5f, 5f, 1f);
		logo.AddComponent<LoginLogo>();
		LoginBackground head = new GameObject("LoginBackground").AddComponent<LoginBackground>();
		LoginBackground next = new GameObject("LoginBackground").AddComponent<LoginBackground>();
		head.m_isHead = true;
		head.m_nextBackgroundTr = next.transform;
		next.m_nextBackgroundTr = head.transform;
		return login;
	}

	// The scene without its logo, which starts the login.
	public static LoginManager PlaceLoginManager()
	{
		new GameObject("ES2Init").AddComponent<ES2Init>();
		LoginManager login = new GameObject("LoginManager").AddComponent<LoginManager>();
		EngineLoop.FillBlanks(login, 0);
		// The scene keeps the panels and buttons hidden until the code shows them.
		foreach (FieldInfo field in typeof(LoginManager).GetFields())
		{
			if (field.FieldType == typeof(GameObject))
			{
				((GameObject)field.GetValue(login)).SetActive(false);
			}
		}
		return login;
	}

	private static string s_sGoogleUser;
	private static string s_sGoogleToken;

	private static bool Launch(string name)
	{
		Console.WriteLine("[example] " + name + ": login scene");
		EngineLoop.Reset();
		// The phone's Google account stays the same from one launch to the next.
		PlayGamesPlatform.UserName = s_sGoogleUser ?? PlayGamesPlatform.UserName;
		PlayGamesPlatform.IdToken = s_sGoogleToken ?? PlayGamesPlatform.IdToken;
		LoginManager login = PlaceLoginScene();
		bool isLoadingPlaced = false;
		bool isLoadClicked = false;
		while (EngineLoop.LastScene != "scGame")
		{
			if (!EngineLoop.StepUntil(() => login.m_downloadIndetifyPanel.activeSelf || login.m_downloadFailPanel.activeSelf
				|| login.m_gameStartBtn.activeSelf || login.m_failLoginPanel.activeSelf || login.m_userBlockPanel.activeSelf
				|| login.m_updatePanel.activeSelf || (EngineLoop.LastScene == "scLoading" && !isLoadingPlaced) || EngineLoop.LastScene == "scGame", 30f))
			{
				Console.WriteLine("[example] the login scene stopped waiting");
				return false;
			}
			if (login.m_downloadIndetifyPanel.activeSelf)
			{
				Console.WriteLine("[example] download prompt: " + login.m_NetworkStateText.text + "; clicks OK (OnClickDownloadOk)");
				login.OnClickDownloadOk();
			}
			else if (login.m_downloadFailPanel.activeSelf)
			{
				Console.WriteLine("[example] download failed; clicks OK to try again (OnClickReStartDownloadOk)");
				login.OnClickReStartDownloadOk();
			}
			else if (login.m_ServerLoadButton.activeSelf && !isLoadClicked)
			{
				Console.WriteLine("[example] start button shown with the load button; clicks load and its OK (OnClick_LoadUserData, OnClick_LoadUsetData_Ok)");
				isLoadClicked = true;
				login.OnClick_LoadUserData();
				login.OnClick_LoadUsetData_Ok();
			}
			else if (login.m_gameStartBtn.activeSelf)
			{
				Console.WriteLine("[example] start button shown; clicks game start (OnClickGameStart)");
				login.OnClickGameStart();
			}
			else if (EngineLoop.LastScene == "scLoading" && !isLoadingPlaced)
			{
				Console.WriteLine("[example] the game asks for scLoading; places its Loading");
				isLoadingPlaced = true;
				new GameObject("Loading").AddComponent<Loading>();
			}
			else if (EngineLoop.LastScene != "scGame")
			{
				Console.WriteLine("[example] the login scene shows a panel it cannot pass: fail "
					+ login.m_failLoginPanel.activeSelf + ", block " + login.m_userBlockPanel.activeSelf + ", update " + login.m_updatePanel.activeSelf);
				return false;
			}
		}
		Console.WriteLine("[example] the game asks for scGame; places it. Trainer: " + Trainer.Instance.m_sName + ", googleLogin saved: " + ES2.Load<bool>("googleLogin"));
		GameScene.Place();
		float end = Time.time + 20f;
		EngineLoop.StepUntil(() => Time.time >= end, 60f);
		GameManager game = GameScene.Get<GameManager>();
		TutorialManager tutorial = GameScene.Get<TutorialManager>();
		Console.WriteLine("[example] after 20 s of play: eggs " + game.m_nCurrSpawnEgg + "/" + game.m_nMaxSpawnEgg + ", stage " + (game.m_nStatusStage * 20 + game.m_nNumStage + 1)
			+ ", gold " + Trainer.Instance.m_dGold + ", tutorial " + (tutorial.m_isTutorial ? "step " + tutorial.m_nTutorialNum + ": " + tutorial.m_messageText.text : "done"));
		Console.WriteLine("[example] quits (OnApplicationQuit)");
		Application.Quit();
		EngineLoop.Step(Time.fixedDeltaTime);
		return true;
	}
}
