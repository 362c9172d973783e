/*
 * Stands in for a nation's scene object: Awake builds the NationModel, and the view copies the
 * model's materials into plain fields. Each timed action (build, disarm, expansion, research, wait
 * after launch) runs through RunProgress, which calls back into the model and its arsenal once
 * Shell.Instance.CallDelayed fires. The progress and cobalt timers each use a counter as a token,
 * so raising the counter cancels the callback already scheduled. Launched rockets are added to
 * RocketMap, which is how the AI counts the rockets headed for an alliance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using AI;
using Models;

/// <summary>
/// A nation of the scene. It makes its model, shows the model's materials, and runs one timed
/// action at a time, calling the model back when its time is up. Outline, rings, expander, bars and
/// warning are kept as plain state.
/// </summary>
public class NationView : MonoBehaviour, INationView
{
	#region Scene settings
	public UsedAlliances.AllianceName allianceName;
	public List<NationView> neighbors = new List<NationView>();
	/// <summary>
	/// How many weapons of each type the nation can hold, indexed by (int)Weapon.WeaponType.
	/// </summary>
	public int[] numOfWeapons = {1, 1, 1};
	public float buildTime = 10f;
	public float disarmTime = 10f;
	public float expansionTime = 15f;
	public float researchTime = 30f;
	#endregion
	
	#region Visuals
	public Material nationMaterial;
	public Material overlayMaterial;
	public bool outline;
	public bool weaponBarShown;
	public int weaponBarRockets;
	public bool progressBarActive;
	public bool ringsActive;
	public bool attackWarning;
	public bool cobaltActive;
	#endregion
	
	private NationModel model;
	private RocketBase rocketBase;
	private NationModel expansionTarget;
	private int progress;
	private int cobalt;
	
	void Awake()
	{
		model = new NationModel();
		// Subscribed before UpdateMaterials so the first materials already reach the fields.
		model.MaterialChanged += ShowMaterials;
		model.SetView(this);
		rocketBase = gameObject.AddComponent<RocketBase>();
		// Capacity comes from numOfWeapons, so the default {1, 1, 1} gives one of each type, or
		// two with the capacity upgrade.
		model.Arsenal.RecalculateCapacity();
		model.UpdateMaterials();
	}
	
	public NationModel GetModel() {return model;}
	public Transform GetGameObjectTransform() {return transform;}
	public IGraphicsManager GetGraphicsManager() {return GraphicsManager.Instance;}
	public RocketBase GetRocketBase() {return rocketBase;}
	public UsedAlliances.AllianceName GetLegacyAllianceName() {return allianceName;}
	public List<NationView> GetLegacyNeighborViews() {return neighbors;}
	public int[] GetLegacyNumOfWeapons() {return numOfWeapons;}
	
	private void ShowMaterials()
	{
		nationMaterial = model.NationMaterial;
		// Without an active overlay the field is null rather than keeping a stale material.
		overlayMaterial = model.IsOverlayActive ? model.OverlayMaterial : null;
	}
	
	public void ShowWeaponBar() {weaponBarShown = true;}
	public void UpdateWeaponBar() {weaponBarRockets = model.TotalRockets;}
	public void SetOutline(bool active) {outline = active;}
	public void ReceiveAttackWarning() {attackWarning = true;}
	public void DisplayRings(bool regularattack) {ringsActive = true;}
	public void DestroyRings() {ringsActive = false;}
	
	public void HideBarAndProgress()
	{
		weaponBarShown = false;
		DeactivateProgressBar();
	}
	
	public void DeactivateProgressBar()
	{
		// Raising the token makes any pending RunProgress callback return without calling its
		// action, so hiding the bar also cancels the timed action.
		progress++;
		progressBarActive = false;
	}
	
	/// <summary>
	/// Stops a running expansion; the target, half taken, gets its old state back.
	/// </summary>
	public void DestroyExpander()
	{
		if(expansionTarget == null)
			return;
		// ExpandOnDestroyed tells whether the target was destroyed before the expansion began.
		expansionTarget.CurrentState = expansionTarget.ExpandOnDestroyed ? NationState.States.destroyed : NationState.States.idle;
		expansionTarget.ExpandOnDestroyed = false;
		expansionTarget = null;
		// This cancels the pending ExpandTo callback, so the target is never added to the
		// alliance.
		DeactivateProgressBar();
	}
	
	public void BuildRocket(Agent agent, Weapon.WeaponType weaponType)
	{
		RunProgress(buildTime, () => { model.Arsenal.AddBuiltWeapons(); model.OnRocketBuilt(); });
	}
	
	public void DisarmRocket(Agent agent, Weapon.WeaponType weaponType)
	{
		RunProgress(disarmTime, () => { model.Arsenal.RemoveDisarmedWeapons(); model.OnRocketDisarmed(); });
	}
	
	public void ExpandTo(Agent agent, NationModel targetNation)
	{
		expansionTarget = targetNation;
		RunProgress(expansionTime, () =>
		{
			// Cleared before AddNation so a later DestroyExpander finds no target and does
			// nothing.
			expansionTarget = null;
			model.Alliance.AddNation(targetNation);
			model.OnExpanded(targetNation);
		});
	}
	
	public void Research(Agent agent, TechTree.Branches branch)
	{
		// Superweapon branches are 100 plus their SuperWeaponTypes, so subtracting 100 gives the
		// key for TIME_TO_RESEARCH_SUPERWEAPON, e.g. TSAR maps back to SuperWeaponTypes.TSAR.
		float seconds = (int)branch > 99 ? AISettings.TIME_TO_RESEARCH_SUPERWEAPON[(SuperWeaponTypes)(branch - 100)] : researchTime;
		RunProgress(seconds, () => { model.Alliance.GetTechTree().OnResearched(branch); model.OnReseached(); });
	}
	
	public void WaitAfterLaunch(Agent agent, float seconds)
	{
		RunProgress(seconds, model.OnLaunched);
	}
	
	/// <summary>
	/// While the nation is active, a rocket leaves it for the target nation, which is warned.
	/// </summary>
	public bool RequestRocketLaunch(Vector3 target, bool upgraded, Weapon.WeaponType weaponType, NationModel firingNation, NationModel targetNation)
	{
		if(model.CurrentState != NationState.States.active)
			return false;
		// The weapon leaves the arsenal before the launch; an inactive nation returns false with
		// its arsenal untouched.
		model.Arsenal.RemoveWeapon(weaponType);
		NRocket rocket = Weapon.Launch<NRocket>("rocket", firingNation, targetNation, target, upgraded);
		// Registering it lets RocketMap.NumRocketsAttacking see it, which makes the target's
		// Subcommandante defend.
		RocketMap.Instance.AddRocket(rocket);
		targetNation.ReceiveAttackWarning(rocket);
		return true;
	}
	
	public void CobaltHit()
	{
		EndCobaltAfter(AISettings.COBALT_DURATION);
	}
	
	/// <summary>
	/// A running cobalt effect ends on the next frame.
	/// </summary>
	public void StartCobaltCoroutineKiller()
	{
		if(cobaltActive)
			EndCobaltAfter(0f);
	}
	
	public void Reset()
	{
		DeactivateProgressBar();
		// Raising the cobalt token cancels a pending cobalt end without calling OnCobaltHitDone.
		cobalt++;
		cobaltActive = outline = weaponBarShown = ringsActive = attackWarning = false;
		expansionTarget = null;
		nationMaterial = overlayMaterial = null;
	}
	
	private void EndCobaltAfter(float seconds)
	{
		// A newer hit or a reset raises the token, so only the latest scheduled end clears
		// cobaltActive.
		int running = ++cobalt;
		cobaltActive = true;
		Shell.Instance.CallDelayed(() =>
		{
			if(running != cobalt)
				return;
			cobaltActive = false;
			model.OnCobaltHitDone();
		}, seconds);
	}
	
	private void RunProgress(float seconds, Action done)
	{
		int running = ++progress;
		progressBarActive = true;
		Shell.Instance.CallDelayed(() =>
		{
			if(running != progress)
				return;
			progressBarActive = false;
			done();
		}, seconds);
	}
}
