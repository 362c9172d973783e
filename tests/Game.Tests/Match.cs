using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Models;
using Xunit;

// The engine stand-in and the game's singletons are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A scene laid out as the engine loads it, then started by the player loop. Builds, disarms,
/// expansions and research take 0.2 seconds; a computer alliance first acts after a second.
/// </summary>
public class Match
{
	private List<NationView> views = new List<NationView>();

	public Match()
	{
		PlayerLoop.Clear();
	}

	public Match Nation(string name, UsedAlliances.AllianceName alliance, float x, params int[] capacity)
	{
		GameObject nation = new GameObject(name);
		nation.tag = "nation";
		nation.transform.position = new Vector3(x, 0, 0);
		NationView view = nation.AddComponent<NationView>();
		view.allianceName = alliance;
		if (capacity.Length > 0)
			view.numOfWeapons = capacity;
		view.buildTime = view.disarmTime = view.expansionTime = view.researchTime = 0.2f;
		views.Add(view);
		return this;
	}

	public Match Link(int a, int b)
	{
		views[a].neighbors.Add(views[b]);
		views[b].neighbors.Add(views[a]);
		return this;
	}

	public NationModel[] Start(UsedAlliances.AllianceName human = UsedAlliances.AllianceName.NOTSET)
	{
		new GameObject("Shell").AddComponent<Shell>().humanAlliance = human;
		PlayerLoop.Step(0.1f);
		return views.Select(v => v.GetModel()).ToArray();
	}

	public NationView View(int i)
	{
		return views[i];
	}

	public static void Run(float seconds)
	{
		for (int i = 0; i < Math.Round(seconds * 10); i++)
			PlayerLoop.Step(0.1f);
	}

	/// <summary>
	/// Each nation builds one weapon of the type, all at once.
	/// </summary>
	public static void Build(Weapon.WeaponType type, params NationModel[] nations)
	{
		foreach (NationModel nation in nations)
			nation.BuildRocket(null, type);
		Run(0.3f);
	}

	public static StringWriter Log()
	{
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		return log;
	}

	public static NRocket[] Rockets()
	{
		return GameObject.FindGameObjectsWithTag("rocket").Select(r => r.GetComponent<NRocket>()).ToArray();
	}
}
