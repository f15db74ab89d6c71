// Stand-in for UnityEngine.SystemInfo (Unity engine): the device is this machine.
using System;

namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string operatingSystem
		{
			get { return Environment.OSVersion.VersionString; }
		}

		public static string deviceModel
		{
			get { return Environment.MachineName; }
		}
	}
}
