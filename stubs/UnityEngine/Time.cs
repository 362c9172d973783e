// Stands in for the game engine's Time, advanced by PlayerLoop.Step.
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}
}
