/*
 * Superweapon kinds: TechTree branches are 100 plus these values, and NONE means none is ready.
 */
namespace AI {
	public enum SuperWeaponTypes {
		NONE = 0,
		TSAR,
		STEALTHBOMBER,
		COBALT,
		IRONDOME
	}
}
