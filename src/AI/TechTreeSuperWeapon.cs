namespace AI {
	/// <summary>
	/// An alliance's superweapon: its type and how far it has come.
	/// </summary>
	public class TechTreeSuperWeapon {
		
		public enum WeaponStates {
			NotResearched,
			CanBuild,
			Building,
			CanUse
		}
		
		public SuperWeaponTypes WeaponType { get; set; }
		public WeaponStates WeaponState { get; set; }
	}
}
