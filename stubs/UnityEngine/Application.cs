// Stand-in for UnityEngine.Application (Unity engine). The data folder is the setting
// UNITY_DATA_PATH (a real folder, made on first use), else "UserData" under the working folder.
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
	}
}
