/*
 * Carries the type and state that TechTree.SetSuperWeaponState raises with SuperWeaponUpdateEvent
 * each time it sets them.
 */
using System;

namespace AI {
	public class SuperWeaponUpdateArgs : EventArgs {
		
		public SuperWeaponUpdateArgs(SuperWeaponTypes weaponType, TechTreeSuperWeapon.WeaponStates weaponState) {
			WeaponType = weaponType;
			WeaponState = weaponState;
		}
		
		public SuperWeaponTypes WeaponType { get; private set; }
		public TechTreeSuperWeapon.WeaponStates WeaponState { get; private set; }
	}
}
