using UnityEngine;
using AI;
using Models;

/// <summary>
/// A weapon flying from its nation to its target in ROCKET_FLY_TIME, half when upgraded. On arrival
/// the target nation takes a hit, unless its alliance's Iron Dome is up, and the weapon is gone.
/// </summary>
public class Weapon : MonoBehaviour
{
	/// <summary>
	/// The first three index the arsenal's three slots.
	/// </summary>
	public enum WeaponType
	{
		Cruise,
		IRBM,
		ICBM,
		NONE
	}
	
	public Vector3 target;
	public AllianceModel alliance;
	public NationModel firingNation;
	public NationModel targetNation;
	
	protected float flightTime;
	protected float flown;
	private Vector3 start;
	
	public bool IsFlaggedForInterception {get; private set;}
	public GameObject InterceptTargetGO {get {return gameObject;}}
	
	public void FlagForInterception()
	{
		IsFlaggedForInterception = true;
	}
	
	/// <summary>
	/// Sends a weapon of type T, its object tagged tag, from the firing nation to target.
	/// </summary>
	public static T Launch<T>(string tag, NationModel firingNation, NationModel targetNation, Vector3 target, bool upgraded) where T : Weapon, new()
	{
		GameObject weaponObject = new GameObject(typeof(T).Name + " from " + firingNation.NationName + " to " + targetNation.NationName);
		weaponObject.tag = tag;
		weaponObject.transform.position = firingNation.Position;
		
		T weapon = weaponObject.AddComponent<T>();
		weapon.start = firingNation.Position;
		weapon.target = target;
		weapon.alliance = firingNation.Alliance;
		weapon.firingNation = firingNation;
		weapon.targetNation = targetNation;
		weapon.flightTime = upgraded ? AISettings.ROCKET_FLY_TIME / 2 : AISettings.ROCKET_FLY_TIME;
		Debug.Log(weaponObject.name + " launched");
		return weapon;
	}
	
	protected virtual void Update()
	{
		flown += Time.deltaTime;
		transform.position = Vector3.Lerp(start, target, flown / flightTime);
		if(flown < flightTime)
			return;
		
		if(targetNation.Alliance == null || !targetNation.Alliance.SuperWeaponManager.IronDomeActive)
			targetNation.ReceiveDamage();
		Debug.Log(gameObject.name + " landed: " + targetNation.NationName + " " + targetNation.CurrentState + ", health " + targetNation.Health);
		Destroy(gameObject);
	}
}
