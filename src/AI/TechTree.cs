using System;
using System.Collections.Generic;

namespace AI {
	/// <summary>
	/// One alliance's research. Upgrade branches lie below 100 and stay locked once researched;
	/// superweapon branches are 100 plus their SuperWeaponTypes and are released after each research.
	/// </summary>
	public class TechTree {
		
		public enum Branches {
			NOT_SET = 0,
			ICBMUPGRADE,
			CRUISEUPGRADE,
			DUALCRUISEBUILD,
			CAPACITYUPGRADE,
			HEALTHUPGRADE,
			TSAR = 100 + SuperWeaponTypes.TSAR,
			STEALTHBOMBER,
			COBALT,
			IRONDOME
		}
		
		public event EventHandler<TechTreeUpdateArgs> TechTreeUpdateEvent;
		public event EventHandler<SuperWeaponUpdateArgs> SuperWeaponUpdateEvent;
		
		private List<Branches> lockedBranches = new List<Branches>();
		private List<Branches> researchedBranches = new List<Branches>();
		private TechTreeSuperWeapon superWeapon = new TechTreeSuperWeapon();
		
		public void LockBranch(Branches branch) {
			if (!lockedBranches.Contains(branch))
				lockedBranches.Add(branch);
		}
		
		public void ReleaseBranch(Branches branch) {
			lockedBranches.Remove(branch);
		}
		
		public bool IsLocked(Branches branch) {
			return lockedBranches.Contains(branch);
		}
		
		/// <summary>
		/// Called when a nation's research of the branch is done: an upgrade takes effect at once, a
		/// superweapon can be built.
		/// </summary>
		public void OnResearched(Branches branch) {
			if ((int)branch > 99) {
				SetSuperWeaponState((SuperWeaponTypes)(branch - 100), TechTreeSuperWeapon.WeaponStates.CanBuild);
				return;
			}
			researchedBranches.Add(branch);
			
			TechTreeUpdateArgs.UpdateTypes type = TechTreeUpdateArgs.UpdateTypes.RefreshWeaponBarDisplay;
			if (branch == Branches.CAPACITYUPGRADE)
				type = TechTreeUpdateArgs.UpdateTypes.RecalculateWeaponBarCapacity;
			else if (branch == Branches.HEALTHUPGRADE)
				type = TechTreeUpdateArgs.UpdateTypes.RecalculateMaxHealth;
			if (TechTreeUpdateEvent != null)
				TechTreeUpdateEvent(this, new TechTreeUpdateArgs(type));
		}
		
		public void SetSuperWeaponState(SuperWeaponTypes weaponType, TechTreeSuperWeapon.WeaponStates weaponState) {
			superWeapon.WeaponType = weaponType;
			superWeapon.WeaponState = weaponState;
			if (SuperWeaponUpdateEvent != null)
				SuperWeaponUpdateEvent(this, new SuperWeaponUpdateArgs(weaponType, weaponState));
		}
		
		/// <summary>
		/// The range upgrade for ICBMs, the speed upgrade for cruise missiles, none for IRBMs.
		/// </summary>
		public bool GetWeaponUpgrade(Weapon.WeaponType type) {
			if (type == Weapon.WeaponType.ICBM)
				return Icbmupgrade;
			return type == Weapon.WeaponType.Cruise && Cruiseupgrade;
		}
		
		public bool Icbmupgrade { get { return researchedBranches.Contains(Branches.ICBMUPGRADE); } }
		public bool Cruiseupgrade { get { return researchedBranches.Contains(Branches.CRUISEUPGRADE); } }
		public bool Dualcruisebuild { get { return researchedBranches.Contains(Branches.DUALCRUISEBUILD); } }
		public bool Capacityupgrade { get { return researchedBranches.Contains(Branches.CAPACITYUPGRADE); } }
		public bool Healthupgrade { get { return researchedBranches.Contains(Branches.HEALTHUPGRADE); } }
		public TechTreeSuperWeapon SuperWeapon { get { return superWeapon; } }
	}
}
