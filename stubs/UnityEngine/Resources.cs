// Stand-in for UnityEngine.Resources, AssetBundle and AsyncOperation (Unity engine): the game's art
// and sound are absent, so every asset loaded is a blank placeholder of the asked type (a GameObject
// placeholder is outside the scene, like a prefab). A bundle opens when its file exists.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_isDone;

		public bool isDone
		{
			get { return IsDone(); }
		}

		internal virtual bool IsDone()
		{
			return m_isDone;
		}
	}

	public static class Resources
	{
		public static T Load<T>(string p) where T : Object
		{
			return Placeholder<T>(Path.GetFileName(p));
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation { m_isDone = true };
		}

		internal static T Placeholder<T>(string name) where T : Object
		{
			Object asset = typeof(T) == typeof(GameObject) ? EngineLoop.CreatePrefab(name) : (Object)Activator.CreateInstance(typeof(T), true);
			asset.m_name = name;
			return (T)asset;
		}
	}

	public class AssetBundle : Object
	{
		private readonly List<Object> m_listAsset = new List<Object>();

		public static AssetBundle LoadFromFile(string p)
		{
			if (!File.Exists(p))
			{
				Debug.LogError("Unable to open archive file: " + p);
				return null;
			}
			return new AssetBundle { m_name = Path.GetFileName(p) };
		}

		public T LoadAsset<T>(string n) where T : Object
		{
			T asset = (EngineLoop.BundleAsset == null ? null : EngineLoop.BundleAsset(n) as T) ?? Resources.Placeholder<T>(n);
			m_listAsset.Add(asset);
			return asset;
		}

		// With true, the assets taken from the bundle go too.
		public void Unload(bool b)
		{
			if (b)
			{
				foreach (Object asset in m_listAsset)
				{
					asset.m_isDestroyed = true;
				}
			}
			m_listAsset.Clear();
			m_isDestroyed = true;
		}
	}
}
