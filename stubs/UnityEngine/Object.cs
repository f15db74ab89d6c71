// Stand-in for UnityEngine.Object (Unity engine): the base of every engine object, with Unity's
// "destroyed equals null" comparison, Instantiate (a clone of a GameObject with its components and
// children) and Destroy (at the end of the frame).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal string m_name = "";
		internal bool m_isDestroyed;

		// A component goes by its GameObject's name.
		public string name
		{
			get { return this is Component ? ((Component)this).m_gameObject.m_name : m_name; }
			set
			{
				if (this is Component)
				{
					((Component)this).m_gameObject.m_name = value;
				}
				else
				{
					m_name = value;
				}
			}
		}

		public static implicit operator bool(Object o)
		{
			return (object)o != null && !o.m_isDestroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool isNullA = !a;
			bool isNullB = !b;
			if (isNullA || isNullB)
			{
				return isNullA && isNullB;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return Clone(original, null, false, Vector3.zero, Quaternion.identity);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return Clone(original, parent, false, Vector3.zero, Quaternion.identity);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return Clone(original, null, true, position, rotation);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			return Clone(original, parent, true, position, rotation);
		}

		public static void Destroy(Object obj)
		{
			if (obj)
			{
				EngineLoop.QueueDestroy(obj);
			}
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!obj)
			{
				return;
			}
			GameObject go = obj as GameObject;
			Component component = obj as Component;
			if (go != null)
			{
				go.DestroyTree();
			}
			else if (component != null)
			{
				component.m_gameObject.DestroyComponent(component);
			}
			else
			{
				obj.m_isDestroyed = true;
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go)
			{
				// A child marks its root as kept here, so the whole tree survives a load; Unity
				// acts only on root objects and just warns for a child.
				go.transform.Root().m_gameObject.m_isKeptOnLoad = true;
			}
		}

		// Builds the copy without messages, copies the fields, then places and activates it.
		private static T Clone<T>(T original, Transform parent, bool isWorld, Vector3 position, Quaternion rotation) where T : Object
		{
			if (!original)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject ?? (original is Component ? ((Component)(Object)original).gameObject : null);
			if (source == null)
			{
				// The copy stops before Object's own fields, so an asset copied here keeps an
				// empty name, while Unity names it after the original with "(Clone)" added.
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<Object, Object>());
				return (T)copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CloneTree(source, map);
			root.m_name = source.m_name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields(pair.Key, pair.Value, map);
				}
			}
			Transform tr = root.transform;
			if (isWorld)
			{
				tr.SetParentQuiet(parent, false);
				tr.position = position;
				tr.rotation = rotation;
			}
			else
			{
				tr.SetParentQuiet(parent, false);
			}
			root.RefreshActive();
			return (T)map[original];
		}

		private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.m_name);
			copy.m_isActiveSelf = source.m_isActiveSelf;
			copy.m_isBlank = source.m_isBlank;
			copy.tag = source.tag;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.CopyLocal(source.transform);
			foreach (Component component in source.m_listComponent)
			{
				if (!(component is Transform))
				{
					map[component] = copy.AddComponentQuiet(component.GetType());
				}
			}
			foreach (Transform child in source.transform.m_listChild)
			{
				GameObject childCopy = CloneTree(child.m_gameObject, map);
				childCopy.transform.SetParentQuiet(copy.transform, false);
			}
			return copy;
		}

		// Copies what Unity would serialize: every field of the stand-in's own components, and the
		// public or [SerializeField] fields of the game's. References into the cloned hierarchy are
		// re-pointed; arrays and lists are copied.
		private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			Assembly stubs = typeof(Object).Assembly;
			for (Type type = source.GetType(); type != typeof(Object) && type != typeof(Component) && type != null; type = type.BaseType)
			{
				if (type == typeof(MonoBehaviour))
				{
					continue;
				}
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool isSerialized = !field.IsNotSerialized
						&& (type.Assembly == stubs || ((field.IsPublic || field.IsDefined(typeof(SerializeField), true)) && !field.IsInitOnly));
					if (isSerialized)
					{
						field.SetValue(target, Repoint(field.GetValue(source), map));
					}
				}
			}
		}

		private static object Repoint(object value, Dictionary<Object, Object> map)
		{
			Object obj = value as Object;
			Object mapped;
			if ((object)obj != null && map.TryGetValue(obj, out mapped))
			{
				return mapped;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++)
				{
					copy.SetValue(Repoint(copy.GetValue(i), map), i);
				}
				return copy;
			}
			if (value != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value)
				{
					list.Add(Repoint(item, map));
				}
				return list;
			}
			// Any other reference, such as a dictionary or an instance of a plain [Serializable]
			// class, is shared with the original here; Unity gives a serializable class its own
			// copy in the clone.
			return value;
		}
	}
}
