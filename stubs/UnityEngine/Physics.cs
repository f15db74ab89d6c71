// Stand-in for Unity's physics types (Unity engine): the physics engine is not rebuilt, so no body
// moves by itself and queries find nothing; a test calls the method a hit or a trigger would call.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
	}

	public class BoxCollider2D : Collider2D
	{
	}

	public class CircleCollider2D : Collider2D
	{
	}

	public class PolygonCollider2D : Collider2D
	{
	}

	public class BoxCollider : Component
	{
	}

	public class CapsuleCollider : Component
	{
	}

	public class SphereCollider : Component
	{
	}

	public class MeshCollider : Component
	{
	}

	public class Rigidbody2D : Component
	{
		internal Vector2 m_force;

		public bool simulated { get; set; } = true;
		public float gravityScale { get; set; } = 1f;

		// Kept, not simulated.
		public void AddForce(Vector2 f)
		{
			m_force = m_force + f;
		}
	}

	public class Collision2D
	{
		internal Collider2D m_collider;

		public Collider2D collider
		{
			get { return m_collider; }
		}
	}

	public struct RaycastHit2D
	{
		internal Collider2D m_collider;
		internal Vector2 m_point;

		public Collider2D collider
		{
			get { return m_collider; }
		}

		public Vector2 point
		{
			get { return m_point; }
		}
	}

	public static class Physics2D
	{
		public static RaycastHit2D Raycast(Vector2 o, Vector2 d, float dist, int mask)
		{
			return new RaycastHit2D();
		}

		public static Collider2D[] OverlapCircleAll(Vector2 p, float r, int mask)
		{
			return new Collider2D[0];
		}
	}

	public static class LayerMask
	{
		private static readonly Dictionary<string, int> s_dicLayer = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
		};

		// Unity's built-in layers; the project's own layer table is not part of the code, so other
		// names are unknown (-1).
		public static int NameToLayer(string l)
		{
			int layer;
			return s_dicLayer.TryGetValue(l, out layer) ? layer : -1;
		}
	}
}
