using System;
using System.Collections.Generic;
using UnityEngine;
using AI;
using Models;

/// <summary>
/// Sets the match up from the scene, runs delayed calls and has the computer alliances act.
/// </summary>
public class Shell : MonoBehaviour
{
	public static Shell Instance {get; private set;}
	
	/// <summary>
	/// The alliance the player plays; every other alliance is run by a Subcommandante.
	/// </summary>
	public UsedAlliances.AllianceName humanAlliance;
	
	private List<KeyValuePair<float, Action>> delayedCalls = new List<KeyValuePair<float, Action>>();
	private System.Random rnd = new System.Random();
	
	void Awake()
	{
		Instance = this;
	}
	
	/// <summary>
	/// Each nation of the scene joins the alliance its legacy name gives, one alliance a name;
	/// nations without a name stay neutral.
	/// </summary>
	void Start()
	{
		UsedAlliances.GetInstance().Reset();
		GameModel game = new GameModel();
		Dictionary<UsedAlliances.AllianceName, AllianceModel> alliances = new Dictionary<UsedAlliances.AllianceName, AllianceModel>();
		
		foreach(GameObject nationObject in GameObject.FindGameObjectsWithTag("nation"))
		{
			NationModel nation = nationObject.GetComponent<NationView>().GetModel();
			UsedAlliances.AllianceName name = nation.GetLegacyAllianceName();
			if(name == UsedAlliances.AllianceName.NOTSET)
				continue;
			if(UsedAlliances.GetInstance().UseAlliance(name))
				alliances[name] = new AllianceModel(name, name == humanAlliance, game);
			alliances[name].AddNation(nation);
		}
		
		DecisionMap.Instance.Setup(alliances.Values);
		foreach(AllianceModel alliance in alliances.Values)
		{
			alliance.Setup();
			if(!alliance.IsHuman)
				ActAfter(new Subcommandante(alliance), Between(AISettings.AI_INITAL_ACTION_DELAY_MIN, AISettings.AI_INITAL_ACTION_DELAY_MAX));
		}
	}
	
	public void CallDelayed(Action action, float seconds)
	{
		delayedCalls.Add(new KeyValuePair<float, Action>(Time.time + seconds, action));
	}
	
	void Update()
	{
		List<KeyValuePair<float, Action>> due = delayedCalls.FindAll(c => c.Key <= Time.time);
		delayedCalls.RemoveAll(c => c.Key <= Time.time);
		foreach(KeyValuePair<float, Action> call in due)
			call.Value();
	}
	
	/// <summary>
	/// The subcommandante acts, and again after every interval until it has torn itself down.
	/// </summary>
	private void ActAfter(Subcommandante subcommandante, float seconds)
	{
		CallDelayed(() =>
		{
			subcommandante.Act();
			if(subcommandante.DME != null)
				ActAfter(subcommandante, Between(AISettings.AI_INTERACTION_INTERVAL_MIN, AISettings.AI_INTERACTION_INTERVAL_MAX));
		}, seconds);
	}
	
	private float Between(float min, float max)
	{
		return min + (float)rnd.NextDouble() * (max - min);
	}
}
