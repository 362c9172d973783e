using System.Linq;
using UnityEngine;
using Models;

namespace AI {
	/// <summary>
	/// One alliance's superweapon, one at a time: once researched it is built, used and spent.
	/// </summary>
	public class SuperWeaponManager {
		
		private AllianceModel alliance;
		private float ironDomeUntil;
		
		public SuperWeaponManager(AllianceModel alliance) {
			this.alliance = alliance;
		}
		
		public void BuildSuperWeapon() {
			TechTreeSuperWeapon superWeapon = alliance.GetTechTree().SuperWeapon;
			if (superWeapon.WeaponState != TechTreeSuperWeapon.WeaponStates.CanBuild)
				return;
			SuperWeaponTypes type = superWeapon.WeaponType;
			alliance.GetTechTree().SetSuperWeaponState(type, TechTreeSuperWeapon.WeaponStates.Building);
			Shell.Instance.CallDelayed(() => alliance.GetTechTree().SetSuperWeaponState(type, TechTreeSuperWeapon.WeaponStates.CanUse), AISettings.TIME_TO_BUILD_SUPERWEAPON[type]);
		}
		
		/// <summary>
		/// The Tsar destroys the enemy nation, cobalt puts it under cobalt, and the stealth bomber
		/// flies to it from this alliance's nation nearest the target.
		/// </summary>
		public void UseSuperWeapon(Vector3 target, NationModel enemy) {
			switch (ReadySuperWeapon) {
			case SuperWeaponTypes.TSAR:
				for (int hits = enemy.Health; hits > 0; hits--)
					enemy.ReceiveDamage();
				break;
			case SuperWeaponTypes.COBALT:
				enemy.CobaltHit();
				break;
			case SuperWeaponTypes.STEALTHBOMBER:
				NationModel from = alliance.Nations.OrderBy(n => (n.Position - target).sqrMagnitude).FirstOrDefault();
				if (from != null)
					Weapon.Launch<StealthBomber>("air", from, enemy, target, false);
				break;
			}
		}
		
		/// <summary>
		/// The Iron Dome keeps weapons landing on the alliance from doing damage for IRONDOME_DURATION.
		/// </summary>
		public void UseDefensiveSuperWeapon() {
			if (ReadySuperWeapon == SuperWeaponTypes.IRONDOME)
				ironDomeUntil = Time.time + AISettings.IRONDOME_DURATION;
		}
		
		public bool IronDomeActive { get { return Time.time < ironDomeUntil; } }
		
		public void ConfirmSuperWeaponUse() {
			alliance.GetTechTree().SetSuperWeaponState(alliance.GetTechTree().SuperWeapon.WeaponType, TechTreeSuperWeapon.WeaponStates.NotResearched);
		}
		
		/// <summary>
		/// The superweapon that can be used now, or NONE.
		/// </summary>
		private SuperWeaponTypes ReadySuperWeapon {
			get {
				TechTreeSuperWeapon superWeapon = alliance.GetTechTree().SuperWeapon;
				return superWeapon.WeaponState == TechTreeSuperWeapon.WeaponStates.CanUse ? superWeapon.WeaponType : SuperWeaponTypes.NONE;
			}
		}
	}
}
