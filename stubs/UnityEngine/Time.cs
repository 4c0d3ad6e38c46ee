// Stand-in for Unity's UnityEngine.Time (engine replacement, see README): game time advances by a fixed frame step.
namespace UnityEngine
{
	public static class Time
	{
		internal static float deltaTimeValue;
		public static float time;
		public static float timeScale = 1f;
		public static float fixedDeltaTime = Host.FrameStep;
		public static float unscaledDeltaTime;
		public static float unscaledTime;
		public static float realtimeSinceStartup;
		public static int frameCount;

		public static float deltaTime { get { return Host.inFixedStep ? fixedDeltaTime : deltaTimeValue; } }

		internal static void Reset()
		{
			deltaTimeValue = 0f;
			time = 0f;
			timeScale = 1f;
			fixedDeltaTime = Host.FrameStep;
			unscaledDeltaTime = 0f;
			unscaledTime = 0f;
			realtimeSinceStartup = 0f;
			frameCount = 0;
		}
	}
}
