// Stand-in for Unity's device types (Unity engine): no touch screen, mouse or keyboard reports
// anything; the screen has a size the game may set; vibration is only logged.
using System;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Ended = 3,
		Canceled = 4
	}

	public enum KeyCode
	{
		Escape = 27
	}

	public struct Touch
	{
		internal TouchPhase m_phase;
		internal Vector2 m_position;

		public TouchPhase phase
		{
			get { return m_phase; }
		}

		public Vector2 position
		{
			get { return m_position; }
		}
	}

	public static class Input
	{
		public static int touchCount
		{
			get { return 0; }
		}

		public static Vector3 mousePosition
		{
			get { return Vector3.zero; }
		}

		public static Touch GetTouch(int i)
		{
			throw new ArgumentException("Index out of bounds.");
		}

		public static bool GetMouseButtonDown(int b)
		{
			return false;
		}

		public static bool GetMouseButtonUp(int b)
		{
			return false;
		}

		public static bool GetKeyDown(KeyCode k)
		{
			return false;
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		internal static int s_nWidth;
		internal static int s_nHeight;

		static Screen()
		{
			Reset();
		}

		public static int width
		{
			get { return s_nWidth; }
		}

		// The density of a screen that is not there is unknown, which Unity reports as 0.
		public static float dpi
		{
			get { return 0f; }
		}

		public static int sleepTimeout { get; set; }

		public static void SetResolution(int w, int h, bool f)
		{
			s_nWidth = w;
			s_nHeight = h;
		}

		internal static void Reset()
		{
			s_nWidth = 1080;
			s_nHeight = 1920;
			sleepTimeout = SleepTimeout.SystemSetting;
		}
	}

	public static class Handheld
	{
		public static void Vibrate()
		{
			Debug.Log("Vibrate");
		}
	}
}
