// Stand-in for Unity's player loop (Unity engine); host side, not a Unity type.
//
// The host (the example, a test) drives the game with it:
//   - place objects as a scene would: `new GameObject("name").AddComponent<T>()` (Awake and OnEnable run
//     at once, Start before the first update), set public fields, `transform.SetParent`, `tag`;
//     `CreatePrefab(name)` makes an object outside the scene (no messages) to Instantiate from, blank
//     like the objects FillBlanks makes (it holds whatever engine component is asked of it);
//     `CreateBlank(name)` makes such a blank object in the scene;
//   - step frames: `Step(deltaTime)` runs one frame (Start, FixedUpdate steps of Time.fixedDeltaTime with
//     their WaitForFixedUpdate coroutines, Update, coroutines, LateUpdate, then the end of the frame:
//     Destroy, scene loads, OnApplicationQuit); `StepFor(seconds)` runs frames of Time.fixedDeltaTime;
//     `StepUntil(condition, seconds)` runs such frames until the condition holds or that much real
//     time passes (for work done on other threads, e.g. HTTP);
//   - read what the game asked for: `Scenes` / `LastScene` (SceneManager loads), `QuitRequested`,
//     `OpenedUrls`; set `internetReachability`; send `Pause(bool)` (OnApplicationPause);
//   - read `Errors`: exceptions thrown by messages and coroutines (logged as Unity does, and kept);
//   - `BundleAsset`: what a loaded asset bundle holds, by asset name (null: a blank placeholder);
//   - `FillBlanks(behaviour, arrayLength)`: the references a scene would set get blank objects;
//   - `Reset()` between tests: drops every object without messages, and clears the clock, the recorded
//     requests, the errors and the stand-ins' statics (sign-in, rewarded video ad, screen, PlayerPrefs cache).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class EngineLoop
	{
		private static readonly List<GameObject> s_listObject = new List<GameObject>();
		private static readonly List<MonoBehaviour> s_listBehaviour = new List<MonoBehaviour>();
		private static readonly List<Coroutine> s_listCoroutine = new List<Coroutine>();
		private static readonly List<Object> s_listDestroy = new List<Object>();
		private static readonly List<AsyncOperation> s_listSceneOperation = new List<AsyncOperation>();
		private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> s_dicMessage = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
		private static bool s_isSceneRequested;
		private static bool s_isQuitSent;
		private static int s_nFrame;
		private static float s_fFixedTime;

		public static readonly List<string> Scenes = new List<string>();
		public static readonly List<string> OpenedUrls = new List<string>();
		public static readonly List<Exception> Errors = new List<Exception>();
		public static bool QuitRequested { get; internal set; }
		public static Func<string, Object> BundleAsset;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static string LastScene
		{
			get { return Scenes.Count == 0 ? null : Scenes[Scenes.Count - 1]; }
		}

		public static GameObject CreatePrefab(string name)
		{
			GameObject go = new GameObject(name);
			go.m_isAsset = true;
			go.m_isBlank = true;
			s_listObject.Remove(go);
			return go;
		}

		// A scene object that stands for one the scene would have set: it holds whatever engine
		// component is asked of it.
		public static GameObject CreateBlank(string name)
		{
			GameObject go = new GameObject(name);
			go.m_isBlank = true;
			return go;
		}

		public static void Step(float deltaTime)
		{
			s_nFrame++;
			Time.s_fTime += deltaTime;
			RunStarts();
			s_fFixedTime += deltaTime;
			while (s_fFixedTime >= Time.fixedDeltaTime - 1e-5f)
			{
				s_fFixedTime -= Time.fixedDeltaTime;
				Time.s_fDeltaTime = Time.fixedDeltaTime;
				RunStarts();
				SendAll("FixedUpdate", true);
				ResumeCoroutines(true);
			}
			Time.s_fDeltaTime = deltaTime;
			RunStarts();
			SendAll("Update", true);
			ResumeCoroutines(false);
			SendAll("LateUpdate", true);
			EndOfFrame();
		}

		public static void StepFor(float seconds)
		{
			for (float elapsed = 0f; elapsed < seconds - 1e-5f; elapsed += Time.fixedDeltaTime)
			{
				Step(Time.fixedDeltaTime);
			}
		}

		public static bool StepUntil(Func<bool> condition, float seconds)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!condition())
			{
				if (watch.Elapsed.TotalSeconds > seconds)
				{
					return false;
				}
				Step(Time.fixedDeltaTime);
				Thread.Sleep(1);
			}
			return true;
		}

		public static void Pause(bool pause)
		{
			SendAll("OnApplicationPause", false, pause);
		}

		public static void Reset()
		{
			foreach (GameObject go in s_listObject)
			{
				go.m_isDestroyed = true;
				foreach (Component component in go.m_listComponent)
				{
					component.m_isDestroyed = true;
				}
			}
			s_listObject.Clear();
			s_listBehaviour.Clear();
			s_listCoroutine.Clear();
			s_listDestroy.Clear();
			s_listSceneOperation.Clear();
			s_isSceneRequested = false;
			s_isQuitSent = false;
			s_nFrame = 0;
			s_fFixedTime = 0f;
			Time.s_fTime = 0f;
			Time.s_fDeltaTime = 0f;
			Time.fixedDeltaTime = 0.02f;
			Scenes.Clear();
			OpenedUrls.Clear();
			Errors.Clear();
			QuitRequested = false;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Screen.Reset();
			PlayerPrefs.Reset();
			Social.s_localUser = null;
			GooglePlayGames.PlayGamesPlatform.Reset();
			GoogleMobileAds.Api.RewardBasedVideoAd.Reset();
		}

		internal static void Register(GameObject go)
		{
			s_listObject.Add(go);
		}

		internal static void Unregister(GameObject go)
		{
			s_listObject.Remove(go);
		}

		internal static void Register(MonoBehaviour behaviour)
		{
			s_listBehaviour.Add(behaviour);
		}

		internal static IEnumerable<GameObject> Objects()
		{
			return s_listObject;
		}

		internal static void QueueDestroy(Object obj)
		{
			if (!s_listDestroy.Contains(obj))
			{
				s_listDestroy.Add(obj);
			}
		}

		internal static void RequestScene(string sceneName, AsyncOperation operation)
		{
			Scenes.Add(sceneName);
			s_isSceneRequested = true;
			s_listSceneOperation.Add(operation);
		}

		// Calls the message by name, public or private, declared on the behaviour's class or a base.
		internal static void Send(MonoBehaviour behaviour, string message, params object[] args)
		{
			MethodInfo method = FindMessage(behaviour.GetType(), message, args.Length);
			if (method == null)
			{
				return;
			}
			try
			{
				object result = method.Invoke(behaviour, args);
				if (result is IEnumerator && message == "Start")
				{
					behaviour.StartCoroutine((IEnumerator)result);
				}
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException);
			}
		}

		internal static void Start(Coroutine coroutine)
		{
			s_listCoroutine.Add(coroutine);
			Advance(coroutine);
		}

		internal static void StopCoroutines(MonoBehaviour behaviour)
		{
			foreach (Coroutine coroutine in s_listCoroutine)
			{
				if (coroutine.m_owner == (object)behaviour)
				{
					coroutine.m_isDone = true;
				}
			}
		}

		private static MethodInfo FindMessage(Type type, string message, int argCount)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, message);
			MethodInfo method;
			if (!s_dicMessage.TryGetValue(key, out method))
			{
				for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (candidate.Name == message && candidate.GetParameters().Length == argCount)
						{
							method = candidate;
						}
					}
				}
				s_dicMessage[key] = method;
			}
			return method;
		}

		private static bool IsLive(MonoBehaviour behaviour)
		{
			return !behaviour.m_isDestroyed && behaviour.m_isEnabled && behaviour.m_gameObject.activeInHierarchy;
		}

		private static void RunStarts()
		{
			foreach (MonoBehaviour behaviour in s_listBehaviour.ToArray())
			{
				if (!behaviour.m_isStarted && behaviour.m_isAwoken && IsLive(behaviour))
				{
					behaviour.m_isStarted = true;
					Send(behaviour, "Start");
				}
			}
		}

		private static void SendAll(string message, bool isStartedOnly, params object[] args)
		{
			s_listBehaviour.RemoveAll(b => b.m_isDestroyed);
			foreach (MonoBehaviour behaviour in s_listBehaviour.ToArray())
			{
				if (IsLive(behaviour) && (behaviour.m_isStarted || !isStartedOnly))
				{
					Send(behaviour, message, args);
				}
			}
		}

		private static void ResumeCoroutines(bool isFixed)
		{
			foreach (Coroutine coroutine in s_listCoroutine.ToArray())
			{
				MonoBehaviour owner = coroutine.m_owner;
				if (owner.m_isDestroyed || !owner.m_gameObject.activeInHierarchy)
				{
					coroutine.m_isDone = true;
				}
				if (coroutine.m_isDone || isFixed != coroutine.m_wait is WaitForFixedUpdate)
				{
					continue;
				}
				if (!isFixed && (coroutine.m_nYieldFrame == s_nFrame || !IsReady(coroutine.m_wait, coroutine.m_fResumeTime)))
				{
					continue;
				}
				Advance(coroutine);
			}
			s_listCoroutine.RemoveAll(c => c.m_isDone);
		}

		private static bool IsReady(object wait, float resumeTime)
		{
			if (wait is WaitForSeconds)
			{
				return Time.time >= resumeTime - 1e-4f;
			}
			if (wait is Coroutine)
			{
				return ((Coroutine)wait).m_isDone;
			}
			if (wait is AsyncOperation)
			{
				return ((AsyncOperation)wait).isDone;
			}
			return true;
		}

		// Runs the routine on top of the stack to its next yield; a yielded IEnumerator runs nested.
		private static void Advance(Coroutine coroutine)
		{
			while (!coroutine.m_isDone)
			{
				IEnumerator routine = coroutine.m_stackRoutine.Peek();
				bool hasMore;
				try
				{
					hasMore = routine.MoveNext();
				}
				catch (Exception e)
				{
					LogException(e);
					coroutine.m_isDone = true;
					return;
				}
				if (!hasMore)
				{
					coroutine.m_stackRoutine.Pop();
					coroutine.m_isDone = coroutine.m_stackRoutine.Count == 0;
					continue;
				}
				if (routine.Current is IEnumerator)
				{
					coroutine.m_stackRoutine.Push((IEnumerator)routine.Current);
					continue;
				}
				coroutine.m_wait = routine.Current;
				coroutine.m_nYieldFrame = s_nFrame;
				if (routine.Current is WaitForSeconds)
				{
					coroutine.m_fResumeTime = Time.time + ((WaitForSeconds)routine.Current).m_fSeconds;
				}
				return;
			}
		}

		private static void EndOfFrame()
		{
			foreach (Object obj in s_listDestroy.ToArray())
			{
				Object.DestroyImmediate(obj);
			}
			s_listDestroy.Clear();
			if (s_isSceneRequested)
			{
				s_isSceneRequested = false;
				foreach (GameObject go in s_listObject.ToArray())
				{
					if ((object)go.transform.m_parent == null && !go.m_isKeptOnLoad)
					{
						Object.DestroyImmediate(go);
					}
				}
				foreach (AsyncOperation operation in s_listSceneOperation)
				{
					operation.m_isDone = true;
				}
				s_listSceneOperation.Clear();
			}
			if (QuitRequested && !s_isQuitSent)
			{
				s_isQuitSent = true;
				SendAll("OnApplicationQuit", false);
			}
		}

		// Gives each serialized reference of the behaviour that is still empty a blank object, as the
		// scene would have set it: a child GameObject, a child holding the engine component asked for, or
		// a blank asset (sprite, sound, ...); an empty array of those gets arrayLength blank entries, and a sized one blanks where it is empty.
		// References to the game's own components stay empty: the host places those.
		public static void FillBlanks(MonoBehaviour behaviour, int arrayLength)
		{
			for (Type type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false))
					{
						continue;
					}
					object value = field.GetValue(behaviour);
					if (field.FieldType.IsArray && IsBlankable(field.FieldType.GetElementType()))
					{
						Array array = value == null || ((Array)value).Length == 0 ? Array.CreateInstance(field.FieldType.GetElementType(), arrayLength) : (Array)value;
						for (int i = 0; i < array.Length; i++)
						{
							if (array.GetValue(i) == null)
							{
								array.SetValue(Blank(field.FieldType.GetElementType(), field.Name + i, behaviour), i);
							}
						}
						field.SetValue(behaviour, array);
					}
					else if (IsBlankable(field.FieldType) && (value == null || !(Object)value))
					{
						field.SetValue(behaviour, Blank(field.FieldType, field.Name, behaviour));
					}
				}
			}
		}

		private static bool IsBlankable(Type type)
		{
			return typeof(Object).IsAssignableFrom(type) && type.Assembly == typeof(Object).Assembly && !type.IsAbstract;
		}

		private static Object Blank(Type type, string name, MonoBehaviour owner)
		{
			if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
			{
				Object asset = (Object)Activator.CreateInstance(type, true);
				asset.m_name = name;
				return asset;
			}
			GameObject go = CreateBlank(name);
			go.transform.SetParent(owner.transform);
			if (type == typeof(GameObject) || type == typeof(Transform))
			{
				return type == typeof(GameObject) ? (Object)go : go.transform;
			}
			Component component = go.AddComponentQuiet(type);
			if (component is MonoBehaviour)
			{
				((MonoBehaviour)component).RefreshActive(go.activeInHierarchy);
			}
			return component;
		}

		private static void LogException(Exception e)
		{
			Errors.Add(e);
			Debug.LogError(e);
		}
	}
}
