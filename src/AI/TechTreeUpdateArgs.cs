/*
 * Tells TechTreeUpdateEvent listeners what a finished upgrade needs: capacity, max health or a
 * weapon bar refresh.
 */
using System;

namespace AI {
	public class TechTreeUpdateArgs : EventArgs {
		
		public TechTreeUpdateArgs(UpdateTypes type) {
			Type = type;
		}
		
		public UpdateTypes Type { get; private set; }
		
		public enum UpdateTypes {
			RecalculateWeaponBarCapacity,
			RecalculateMaxHealth,
			RefreshWeaponBarDisplay
		}
	}
}
