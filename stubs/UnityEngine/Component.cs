// Stand-in for UnityEngine.Component, Behaviour, Transform and RectTransform (Unity engine):
// components attached to a GameObject, and the transform hierarchy with local and world placement.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject
		{
			get { return m_gameObject; }
		}

		public Transform transform
		{
			get { return m_gameObject.transform; }
		}

		public T GetComponent<T>()
		{
			return m_gameObject.GetComponent<T>();
		}

		/// <summary>
		/// A tag that is not defined just gives false in this stub, unlike Unity, which throws for
		/// it.
		/// </summary>
		public bool CompareTag(string tag)
		{
			return m_gameObject.tag == tag;
		}
	}

	public class Behaviour : Component
	{
		internal bool m_isEnabled = true;

		public bool enabled
		{
			get { return m_isEnabled; }
			set
			{
				if (m_isEnabled == value)
				{
					return;
				}
				m_isEnabled = value;
				MonoBehaviour behaviour = this as MonoBehaviour;
				if (behaviour != null && m_gameObject.activeInHierarchy)
				{
					behaviour.RefreshEnabled();
				}
			}
		}
	}

	public class Transform : Component
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_listChild = new List<Transform>();
		private Vector3 m_localPosition;
		private Quaternion m_localRotation = Quaternion.identity;
		private Vector3 m_localScale = new Vector3(1f, 1f, 1f);

		internal Transform()
		{
		}

		public Vector3 position
		{
			get { return (object)m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = (object)m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Vector3 localScale
		{
			get { return m_localScale; }
			set { m_localScale = value; }
		}

		internal Quaternion rotation
		{
			get { return (object)m_parent == null ? m_localRotation : m_parent.rotation.Multiply(m_localRotation); }
			set { m_localRotation = (object)m_parent == null ? value : m_parent.rotation.Inverse().Multiply(value); }
		}

		public Vector3 right
		{
			get { return rotation.Rotate(new Vector3(1f, 0f, 0f)); }
		}

		public Vector3 up
		{
			get { return rotation.Rotate(new Vector3(0f, 1f, 0f)); }
		}

		public void SetParent(Transform p)
		{
			SetParentQuiet(p, true);
			m_gameObject.RefreshActive();
		}

		// Moves along the transform's own axes.
		public void Translate(Vector3 v)
		{
			position = position + rotation.Rotate(v);
		}

		internal Transform Root()
		{
			return (object)m_parent == null ? this : m_parent.Root();
		}

		internal void CopyLocal(Transform source)
		{
			m_localPosition = source.m_localPosition;
			m_localRotation = source.m_localRotation;
			m_localScale = source.m_localScale;
		}

		/// <summary>
		/// When isWorldPositionStays is true, only world position and rotation are kept and
		/// localScale is left unchanged, whereas Unity also adjusts the local scale so the world
		/// scale stays the same.
		/// </summary>
		internal void SetParentQuiet(Transform p, bool isWorldPositionStays)
		{
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			if ((object)m_parent != null)
			{
				m_parent.m_listChild.Remove(this);
			}
			m_parent = p;
			if ((object)p != null)
			{
				p.m_listChild.Add(this);
			}
			if (isWorldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
			}
		}

		private Vector3 TransformPoint(Vector3 p)
		{
			return position + rotation.Rotate(Vector3.Scale(p, LossyScale()));
		}

		private Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 scale = LossyScale();
			Vector3 local = rotation.Inverse().Rotate(p + position * -1f);
			return new Vector3(scale.x == 0f ? 0f : local.x / scale.x, scale.y == 0f ? 0f : local.y / scale.y, scale.z == 0f ? 0f : local.z / scale.z);
		}

		private Vector3 LossyScale()
		{
			return (object)m_parent == null ? m_localScale : Vector3.Scale(m_parent.LossyScale(), m_localScale);
		}
	}

	public class RectTransform : Transform
	{
	}
}
