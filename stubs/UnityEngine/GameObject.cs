// Stand-in for UnityEngine.GameObject (Unity engine): a named node holding components, with
// SetActive and Unity's active-in-hierarchy rule driving Awake/OnEnable/OnDisable.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_listComponent = new List<Component>();
		internal bool m_isActiveSelf = true;
		internal bool m_isAsset;
		internal bool m_isKeptOnLoad;
		internal bool m_isBlank;
		private readonly Transform m_transform;

		// Tags are set by the host, as a scene would (Camera.main looks for "MainCamera").
		public string tag = "Untagged";

		public GameObject(string name)
		{
			m_name = name;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_listComponent.Add(m_transform);
			EngineLoop.Register(this);
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public Transform transform
		{
			get { return m_transform; }
		}

		public bool activeSelf
		{
			get { return m_isActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (m_isDestroyed || !m_isActiveSelf)
				{
					return false;
				}
				Transform parent = m_transform.m_parent;
				return (object)parent == null ? !m_isAsset : parent.m_gameObject.activeInHierarchy;
			}
		}

		public T AddComponent<T>() where T : Component
		{
			Component component = AddComponentQuiet(typeof(T));
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour != null && activeInHierarchy)
			{
				behaviour.RefreshActive(true);
			}
			return (T)component;
		}

		public T GetComponent<T>()
		{
			foreach (Component component in m_listComponent)
			{
				if (component is T)
				{
					return (T)(object)component;
				}
			}
			// A blank object that stands for one the scene would have set holds whatever engine
			// component is asked of it.
			if (m_isBlank && typeof(Component).IsAssignableFrom(typeof(T)) && typeof(T).Assembly == typeof(Component).Assembly && !typeof(T).IsAbstract)
			{
				// Unity's GetComponent returns null when no such component is attached, but here a
				// blank object builds one through AddComponentQuiet, so a MonoBehaviour made this
				// way gets no Awake or OnEnable.
				return (T)(object)AddComponentQuiet(typeof(T));
			}
			return default(T);
		}

		public void SetActive(bool value)
		{
			if (m_isActiveSelf != value)
			{
				m_isActiveSelf = value;
				RefreshActive();
			}
		}

		internal Component AddComponentQuiet(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type, true);
			component.m_gameObject = this;
			// Unity's serializer never leaves a serialized list, array or string empty.
			for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && !field.IsNotSerialized && !field.IsInitOnly && field.GetValue(component) == null)
					{
						Type fieldType = field.FieldType;
						if (fieldType == typeof(string))
						{
							field.SetValue(component, "");
						}
						else if (fieldType.IsArray && !typeof(Object).IsAssignableFrom(fieldType.GetElementType()))
						{
							field.SetValue(component, Array.CreateInstance(fieldType.GetElementType(), 0));
						}
						else if (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>))
						{
							field.SetValue(component, Activator.CreateInstance(fieldType));
						}
					}
				}
			}
			m_listComponent.Add(component);
			if (component is MonoBehaviour)
			{
				EngineLoop.Register((MonoBehaviour)component);
			}
			return component;
		}

		// Sends Awake/OnEnable or OnDisable to the behaviours below whose state changed.
		internal void RefreshActive()
		{
			bool isActive = activeInHierarchy;
			foreach (Component component in m_listComponent.ToArray())
			{
				MonoBehaviour behaviour = component as MonoBehaviour;
				if (behaviour != null && !behaviour.m_isDestroyed)
				{
					behaviour.RefreshActive(isActive);
				}
			}
			foreach (Transform child in m_transform.m_listChild.ToArray())
			{
				child.m_gameObject.RefreshActive();
			}
		}

		internal void DestroyTree()
		{
			if (m_isDestroyed)
			{
				return;
			}
			m_isActiveSelf = false;
			RefreshActive();
			SendDestroy();
			m_transform.SetParentQuiet(null, false);
		}

		private void SendDestroy()
		{
			foreach (Transform child in m_transform.m_listChild.ToArray())
			{
				child.m_gameObject.SendDestroy();
			}
			foreach (Component component in m_listComponent.ToArray())
			{
				MonoBehaviour behaviour = component as MonoBehaviour;
				if (behaviour != null && behaviour.m_isAwoken)
				{
					EngineLoop.Send(behaviour, "OnDestroy");
				}
				component.m_isDestroyed = true;
			}
			m_isDestroyed = true;
			EngineLoop.Unregister(this);
		}

		internal void DestroyComponent(Component component)
		{
			if (component is Transform)
			{
				Debug.LogError("Can't destroy Transform component.");
				return;
			}
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour != null)
			{
				behaviour.RefreshActive(false);
				if (behaviour.m_isAwoken)
				{
					EngineLoop.Send(behaviour, "OnDestroy");
				}
			}
			component.m_isDestroyed = true;
			m_listComponent.Remove(component);
		}
	}
}
