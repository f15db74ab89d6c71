// Stand-in for UnityEngine.Time (Unity engine): the clock of the frame loop that EngineLoop steps.
namespace UnityEngine
{
	public static class Time
	{
		internal static float s_fDeltaTime;
		internal static float s_fTime;

		public static float deltaTime
		{
			get { return s_fDeltaTime; }
		}

		public static float fixedDeltaTime { get; set; } = 0.02f;

		public static float time
		{
			get { return s_fTime; }
		}
	}
}
