/*
 * Splits what a NationModel asks of its view into three kinds. The first are getters for its
 * transform, graphics, rocket base and the Legacy alliance name, neighbour views and weapon
 * counts. The second are display updates for bars, outline, rings and cobalt. The third are
 * actions that take the ordering Agent, plus a timed wait after launch.
 */
using System.Collections.Generic;
using UnityEngine;
using AI;

namespace Models
{
	/// <summary>
	/// What a nation's model asks of its view.
	/// </summary>
	public interface INationView : IObserver
	{
		Transform GetGameObjectTransform();
		IGraphicsManager GetGraphicsManager();
		RocketBase GetRocketBase();
		UsedAlliances.AllianceName GetLegacyAllianceName();
		List<NationView> GetLegacyNeighborViews();
		int[] GetLegacyNumOfWeapons();
		
		void ShowWeaponBar();
		void UpdateWeaponBar();
		void HideBarAndProgress();
		void DeactivateProgressBar();
		void SetOutline(bool active);
		void ReceiveAttackWarning();
		void DisplayRings(bool regularattack);
		void DestroyRings();
		void DestroyExpander();
		void CobaltHit();
		void StartCobaltCoroutineKiller();
		void Reset();
		
		void BuildRocket(Agent agent, Weapon.WeaponType weaponType);
		void DisarmRocket(Agent agent, Weapon.WeaponType weaponType);
		void ExpandTo(Agent agent, NationModel targetNation);
		void Research(Agent agent, TechTree.Branches branch);
		void WaitAfterLaunch(Agent agent, float seconds);
		bool RequestRocketLaunch(Vector3 target, bool upgraded, Weapon.WeaponType weaponType, NationModel firingNation, NationModel targetNation);
	}
}
