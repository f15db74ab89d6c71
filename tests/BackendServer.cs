using System;
using System.IO;
using System.Threading;
using BackEnd;
using BackEndServer;
using Xunit;

/// <summary>
/// Starts the game-server stand-in once per process (the SDK's singletons are process-wide), points
/// BACKEND_BASE_URL at it and UNITY_DATA_PATH at a fresh temp folder, then initialises the SDK with
/// the keys BackEndManager.Initialize passes.
/// </summary>
public static class BackendServer
{
	public const string ClientAppId = "BACKEND_CLIENT_APP_ID";
	public const string SignatureKey = "BACKEND_SIGNATURE_KEY";

	private static readonly object s_lock = new object();
	private static GameServer s_server;
	private static Backend s_backend;

	public static GameServer Server
	{
		get { Start(); return s_server; }
	}

	public static Backend Backend
	{
		get { Start(); return s_backend; }
	}

	private static string RepoRoot
	{
		get
		{
			DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
			while (!Directory.Exists(Path.Combine(dir.FullName, "charts")))
			{
				dir = dir.Parent;
			}
			return dir.FullName;
		}
	}

	private static void Start()
	{
		lock (s_lock)
		{
			if (s_backend != null)
			{
				return;
			}
			string dataPath = Path.Combine(Path.GetTempPath(), "unity-data-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dataPath);
			Environment.SetEnvironmentVariable("UNITY_DATA_PATH", dataPath);

			s_server = new GameServer(ClientAppId, SignatureKey, Path.Combine(RepoRoot, "charts"),
				Path.Combine(RepoRoot, "stubs", "GameServer", "ServerData.json"));
			Environment.SetEnvironmentVariable("BACKEND_BASE_URL", s_server.Start());
			s_backend = Backend.Initialize(ClientAppId, SignatureKey, "BACKEND_HASH_KEY", false);
		}
	}

	/// <summary>Signs up a new custom account, which becomes the SDK's current player.</summary>
	public static string NewPlayer()
	{
		string id = "player-" + Guid.NewGuid().ToString("N");
		BackendReturnObject bro = Backend.BMember.CustomSignUp(id, "pw");
		Assert.True(bro.IsSuccess(), bro.ToString());
		return id;
	}

	/// <summary>A new player with a nickname; Id logs in again with As.</summary>
	public class Player
	{
		public string Id;
		public string Nickname;
		public string InDate;
	}

	public static Player NewNamedPlayer()
	{
		Player player = new Player { Id = NewPlayer(), Nickname = "ant" + Guid.NewGuid().ToString("N").Substring(0, 10) };
		BackendReturnObject bro = Backend.BMember.CreateNickname(true, player.Nickname);
		Assert.True(bro.IsSuccess(), bro.ToString());
		player.InDate = Backend.BMember.GetUserInfo().GetReturnValuetoJSON()["row"]["inDate"].ToString();
		return player;
	}

	public static void As(Player player)
	{
		Assert.True(Backend.BMember.CustomLogin(player.Id, "pw").IsSuccess());
	}

	/// <summary>Runs a callback form of the SDK and waits for its result.</summary>
	public static BackendReturnObject Wait(Action<BackEnd.Util.FinishChecker.isCompleted> call)
	{
		BackendReturnObject result = null;
		ManualResetEvent done = new ManualResetEvent(false);
		call(bro => { result = bro; done.Set(); });
		Assert.True(done.WaitOne(10000), "no callback");
		return result;
	}
}
