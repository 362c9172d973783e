// Stands in for the game engine's player loop: the host calls Step once a frame, in the engine's place.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		internal static readonly List<MonoBehaviour> fresh = new List<MonoBehaviour>();
		private static readonly List<MonoBehaviour> running = new List<MonoBehaviour>();

		/// <summary>
		/// Advances Time by deltaTime, calls Awake and then Start on every new live behaviour, and
		/// then Update on all of them, each found by name as the engine does.
		/// </summary>
		public static void Step(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			MonoBehaviour[] starting = fresh.ToArray();
			fresh.Clear();
			foreach (MonoBehaviour b in starting)
				Send(b, "Awake");
			foreach (MonoBehaviour b in starting)
				Send(b, "Start");
			running.AddRange(starting);
			running.RemoveAll(b => !b);
			foreach (MonoBehaviour b in running.ToArray())
				Send(b, "Update");
		}

		/// <summary>
		/// Unloads the scene: every object is destroyed.
		/// </summary>
		public static void Clear()
		{
			foreach (GameObject g in GameObject.all.ToArray())
				Object.Destroy(g);
			fresh.Clear();
			running.Clear();
		}

		private static void Send(MonoBehaviour b, string message)
		{
			for (Type t = b.GetType(); b && t != null; t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null)
				{
					m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
					return;
				}
			}
		}
	}
}
