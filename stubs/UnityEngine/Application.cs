// Stand-in for UnityEngine.Application (Unity engine). The data folder is the setting
// UNITY_DATA_PATH (a real folder, made on first use), else "UserData" under the working folder.
// Reachability, opened addresses and quitting go through EngineLoop, where the host sets and reads them.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2
	}

	public static class Application
	{
		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.Android; }
		}

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
				if (string.IsNullOrEmpty(path))
				{
					path = Path.Combine(Environment.CurrentDirectory, "UserData");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string streamingAssetsPath
		{
			get { return Path.Combine(persistentDataPath, "StreamingAssets"); }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static NetworkReachability internetReachability
		{
			get { return EngineLoop.internetReachability; }
		}

		public static void OpenURL(string u)
		{
			Debug.Log("OpenURL: " + u);
			EngineLoop.OpenedUrls.Add(u);
		}

		// OnApplicationQuit goes out at the end of the frame; the host reads EngineLoop.QuitRequested.
		public static void Quit()
		{
			EngineLoop.QuitRequested = true;
		}
	}
}
