// Plays the engine's part for a match of computer alliances: lays out the scene, then runs the
// player loop for the simulated seconds given (180 by default). The log is the game's own.
using System;
using System.Collections.Generic;
using UnityEngine;
using Models;

/// <summary>
/// Views by nation name: Nation fills it, and Neighbors and the final report read it. A repeated
/// name replaces the earlier view.
/// </summary>
public static class Program
{
	private static Dictionary<string, NationView> nations = new Dictionary<string, NationView>();

	public static void Main(string[] args)
	{
		// Twelve nations on the y = 0 plane. The links below may name only these.
		Nation("Washington", UsedAlliances.AllianceName.USA, 0, 0);
		Nation("Texas", UsedAlliances.AllianceName.USA, 20, -15);
		Nation("Canada", UsedAlliances.AllianceName.NOTSET, 10, 25);
		Nation("Mexico", UsedAlliances.AllianceName.NOTSET, 30, -35);
		Nation("Paris", UsedAlliances.AllianceName.WesternEurope, 60, 10);
		Nation("Berlin", UsedAlliances.AllianceName.WesternEurope, 75, 15);
		Nation("Spain", UsedAlliances.AllianceName.NOTSET, 55, -10);
		Nation("Moscow", UsedAlliances.AllianceName.Russia, 100, 20);
		Nation("Siberia", UsedAlliances.AllianceName.Russia, 120, 40);
		Nation("Ukraine", UsedAlliances.AllianceName.NOTSET, 90, 5);
		Nation("Beijing", UsedAlliances.AllianceName.China, 135, 0);
		Nation("Mongolia", UsedAlliances.AllianceName.NOTSET, 130, 25);
		// Each pair is linked both ways, so a border is listed once. A name not added above throws
		// KeyNotFoundException.
		Neighbors("Washington", "Canada", "Texas");
		Neighbors("Texas", "Mexico");
		Neighbors("Paris", "Spain", "Berlin");
		Neighbors("Berlin", "Ukraine");
		Neighbors("Moscow", "Ukraine", "Siberia");
		Neighbors("Mongolia", "Beijing", "Siberia");

		new GameObject("Shell").AddComponent<Shell>();

		// The first argument, if given, is read with float.Parse, so text that is not a number
		// throws before the loop.
		float seconds = args.Length > 0 ? float.Parse(args[0]) : 180f;
		// Fixed 0.1-second steps. The float sum drifts, so 180 seconds gives about 1800 steps
		// rather than exactly that many.
		for (float time = 0; time < seconds; time += 0.1f)
			PlayerLoop.Step(0.1f);

		Console.WriteLine("After " + seconds + " seconds:");
		foreach (NationView view in nations.Values)
		{
			NationModel model = view.GetModel();
			// A nation whose model has no alliance prints as neutral.
			Console.WriteLine(model.NationName + ": " + (model.Alliance != null ? model.Alliance.Name.ToString() : "neutral") + ", " + model.CurrentState + ", health " + model.Health + ", rockets " + model.TotalRockets);
		}
	}

	private static void Nation(string name, UsedAlliances.AllianceName alliance, float x, float z)
	{
		GameObject nation = new GameObject(name);
		nation.tag = "nation";
		nation.transform.position = new Vector3(x, 0, z);
		NationView view = nation.AddComponent<NationView>();
		view.allianceName = alliance;
		// Every nation gets the same three weapon counts.
		view.numOfWeapons = new[] {2, 1, 1};
		nations[name] = view;
	}

	private static void Neighbors(string name, params string[] others)
	{
		foreach (string other in others)
		{
			nations[name].neighbors.Add(nations[other]);
			nations[other].neighbors.Add(nations[name]);
		}
	}
}
