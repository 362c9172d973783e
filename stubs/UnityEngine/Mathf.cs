// Stands in for the game engine's Mathf.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
	}
}
