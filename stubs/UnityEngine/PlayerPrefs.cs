// Stand-in for UnityEngine.PlayerPrefs (Unity engine): a keyed store kept in the file
// PlayerPrefs.json of the data folder, written on every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using LitJson;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static readonly object s_lock = new object();
		private static string s_path;
		private static Dictionary<string, string> s_values;

		private static Dictionary<string, string> Values()
		{
			string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
			if (s_values == null || s_path != path)
			{
				s_path = path;
				s_values = File.Exists(path)
					? JsonMapper.ToObject<Dictionary<string, string>>(File.ReadAllText(path, Encoding.UTF8))
					: new Dictionary<string, string>();
			}
			return s_values;
		}

		private static string Get(string key)
		{
			lock (s_lock)
			{
				string value;
				return Values().TryGetValue(key, out value) ? value : null;
			}
		}

		private static void Set(string key, string value)
		{
			lock (s_lock)
			{
				Values()[key] = value;
				Save();
			}
		}

		public static void Save()
		{
			lock (s_lock)
			{
				File.WriteAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"), JsonMapper.ToJson(Values()), Encoding.UTF8);
			}
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			return Get(key) ?? defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Set(key, value);
		}

		public static int GetInt(string key, int defaultValue)
		{
			int value;
			// Values are stored as text, so a key set with SetString reads back here whenever it
			// parses; Unity keeps each key's type and gives the default when the type differs.
			return int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value.ToString(CultureInfo.InvariantCulture));
		}

		public static float GetFloat(string key, float defaultValue)
		{
			float value;
			return float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, value.ToString("R", CultureInfo.InvariantCulture));
		}

		// Host side (EngineLoop.Reset): the store is read again from the data folder.
		internal static void Reset()
		{
			lock (s_lock)
			{
				s_values = null;
			}
		}
	}
}
