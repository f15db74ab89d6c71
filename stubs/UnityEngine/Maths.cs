// Stand-in for Unity's maths types (Unity engine): vectors, colours, quaternion, rays, Mathf and
// Random, with the members the game uses. The types Easy Save names but the game never fills
// (Vector4, Rect, Bounds, Matrix4x4, BoneWeight) are bare.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero
		{
			get { return new Vector2(0f, 0f); }
		}

		public static Vector2 right
		{
			get { return new Vector2(1f, 0f); }
		}

		public static Vector2 up
		{
			get { return new Vector2(0f, 1f); }
		}

		public static Vector2 operator +(Vector2 a, Vector2 b)
		{
			return new Vector2(a.x + b.x, a.y + b.y);
		}

		public static Vector2 operator -(Vector2 a, Vector2 b)
		{
			return new Vector2(a.x - b.x, a.y - b.y);
		}

		public static Vector2 operator *(Vector2 a, float d)
		{
			return new Vector2(a.x * d, a.y * d);
		}

		public static implicit operator Vector2(Vector3 v)
		{
			return new Vector2(v.x, v.y);
		}

		public static implicit operator Vector3(Vector2 v)
		{
			return new Vector3(v.x, v.y, 0f);
		}

		public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
		{
			t = Math.Max(0f, Math.Min(1f, t));
			return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
		}

		public static float Distance(Vector2 a, Vector2 b)
		{
			float dx = a.x - b.x;
			float dy = a.y - b.y;
			return (float)Math.Sqrt(dx * dx + dy * dy);
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y)
		{
			this.x = x;
			this.y = y;
			z = 0f;
		}

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero
		{
			get { return new Vector3(0f, 0f, 0f); }
		}

		public static Vector3 up
		{
			get { return new Vector3(0f, 1f, 0f); }
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator *(Vector3 a, float d)
		{
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		internal static Vector3 Scale(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		internal float Magnitude()
		{
			return (float)Math.Sqrt(x * x + y * y + z * z);
		}
	}

	public struct Vector4
	{
	}

	public struct Quaternion
	{
		private float m_x;
		private float m_y;
		private float m_z;
		private float m_w;

		private Quaternion(float x, float y, float z, float w)
		{
			m_x = x;
			m_y = y;
			m_z = z;
			m_w = w;
		}

		public static Quaternion identity
		{
			get { return new Quaternion(0f, 0f, 0f, 1f); }
		}

		internal Quaternion Multiply(Quaternion q)
		{
			return new Quaternion(
				m_w * q.m_x + m_x * q.m_w + m_y * q.m_z - m_z * q.m_y,
				m_w * q.m_y + m_y * q.m_w + m_z * q.m_x - m_x * q.m_z,
				m_w * q.m_z + m_z * q.m_w + m_x * q.m_y - m_y * q.m_x,
				m_w * q.m_w - m_x * q.m_x - m_y * q.m_y - m_z * q.m_z);
		}

		internal Quaternion Inverse()
		{
			return new Quaternion(-m_x, -m_y, -m_z, m_w);
		}

		internal Vector3 Rotate(Vector3 v)
		{
			Quaternion r = Multiply(new Quaternion(v.x, v.y, v.z, 0f)).Multiply(Inverse());
			return new Vector3(r.m_x, r.m_y, r.m_z);
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
		public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color yellow { get { return new Color(1f, 0.92156863f, 0.015686275f, 1f); } }

		public static implicit operator Color(Color32 c)
		{
			return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
		}
	}

	public struct Color32
	{
		internal byte r;
		internal byte g;
		internal byte b;
		internal byte a;

		public Color32(byte r, byte g, byte b, byte a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public struct Ray
	{
		private Vector3 m_origin;
		private Vector3 m_direction;

		internal Ray(Vector3 origin, Vector3 direction)
		{
			m_origin = origin;
			float length = direction.Magnitude();
			// Only a direction of length exactly zero gives zero here, and any other length is
			// scaled to one; Unity's normalizing also gives zero for lengths at or below 1e-5.
			m_direction = length > 0f ? direction * (1f / length) : Vector3.zero;
		}

		public Vector3 origin
		{
			get { return m_origin; }
		}

		public Vector3 direction
		{
			get { return m_direction; }
		}
	}

	public struct Ray2D
	{
		private Vector2 m_origin;
		private Vector2 m_direction;

		public Ray2D(Vector2 o, Vector2 d)
		{
			m_origin = o;
			float length = Vector2.Distance(d, Vector2.zero);
			// Only an exact zero length gives zero here, while Unity's Vector2 normalizing also
			// gives zero for lengths at or below 1e-5.
			m_direction = length > 0f ? d * (1f / length) : Vector2.zero;
		}

		public Vector2 origin
		{
			get { return m_origin; }
		}

		public Vector2 direction
		{
			get { return m_direction; }
		}
	}

	public struct Rect
	{
	}

	public struct Bounds
	{
	}

	public struct Matrix4x4
	{
	}

	public struct BoneWeight
	{
	}

	public static class Mathf
	{
		public static float Floor(float f)
		{
			return (float)Math.Floor(f);
		}

		public static int FloorToInt(float f)
		{
			return (int)Math.Floor(f);
		}

		// Halves go to the even number, as System.Math.Round does.
		public static float Round(float f)
		{
			return (float)Math.Round(f);
		}

		public static float Repeat(float t, float l)
		{
			return Math.Max(0f, Math.Min(l, t - (float)Math.Floor(t / l) * l));
		}
	}

	public static class Random
	{
		private static readonly System.Random s_random = new System.Random();

		// Both ends included.
		public static float Range(float a, float b)
		{
			return a + (float)s_random.NextDouble() * (b - a);
		}

		// The upper end excluded.
		public static int Range(int a, int b)
		{
			return a < b ? s_random.Next(a, b) : a;
		}
	}
}
