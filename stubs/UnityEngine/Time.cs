// Stand-in for Unity's Time: a simulated clock advanced by EngineRuntime.RunFrame, 1/30 s of real time a frame.
namespace UnityEngine
{
	public static class Time
	{
		// Scaled by timeScale.
		public static float time => (float)EngineRuntime.gameTime;
		public static float deltaTime => EngineRuntime.deltaTime;
		// Not scaled.
		public static float realtimeSinceStartup => (float)EngineRuntime.realTime;
		public static int frameCount => EngineRuntime.frameCount;

		public static float timeScale
		{
			get => EngineRuntime.timeScale;
			set => EngineRuntime.timeScale = value < 0f ? 0f : value;
		}
	}
}
