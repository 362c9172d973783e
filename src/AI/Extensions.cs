using System;
using System.Collections.Generic;

namespace AI {
	public static class Extensions {
		
		private static Random rnd = new Random();
		
		/// <summary>
		/// Holds a value to 0..1.
		/// </summary>
		public static float LimitToNeed(this float value) {
			return Math.Clamp(value, 0f, 1f);
		}
		
		/// <summary>
		/// Shuffles the list in place.
		/// </summary>
		public static void Shuffle<T>(this IList<T> list) {
			for (int i = list.Count - 1; i > 0; i--) {
				int j = rnd.Next(i + 1);
				T t = list[i];
				list[i] = list[j];
				list[j] = t;
			}
		}
	}
}
