using System.Linq;

namespace Models
{
	/// <summary>
	/// A nation's rockets: a count and a capacity per weapon type, indexed by (int)Weapon.WeaponType.
	/// </summary>
	public class NationArsenal
	{
		private NationModel nationModel;
		private int[] numOfWeapons = new int[3];
		private int[] capacity = new int[3];
		
		public NationArsenal(NationModel nationModel)
		{
			this.nationModel = nationModel;
		}
		
		/// <summary>
		/// What the running build adds and the running disarm takes, applied by the view when its
		/// time is up.
		/// </summary>
		public int[] NumOfWeaponsToBuild {get; set;}
		public int[] NumOfWeaponsToDebuild {get; set;}
		
		public int MaxRocketCapacity {get {return capacity.Sum();}}
		public int TotalRockets {get {return numOfWeapons.Sum();}}
		public bool CanBuildRockets {get {return TotalRockets < MaxRocketCapacity;}}
		
		/// <summary>
		/// Each type holds as many as the nation's scene setting, one more with the capacity upgrade.
		/// </summary>
		public void RecalculateCapacity()
		{
			int upgrade = nationModel.Alliance != null && nationModel.Alliance.GetTechTree().Capacityupgrade ? 1 : 0;
			for(int i=0; i<capacity.Length; i++)
				capacity[i] = nationModel.GetLegacyNumOfWeapons()[i] + upgrade;
		}
		
		public bool HasWeaponOfType(Weapon.WeaponType type)
		{
			return numOfWeapons[(int)type] > 0;
		}
		
		public int NumWeaponsOfType(Weapon.WeaponType type)
		{
			return numOfWeapons[(int)type];
		}
		
		public bool CanBuildRocketOfType(Weapon.WeaponType type)
		{
			return CanBuildRockets && numOfWeapons[(int)type] < capacity[(int)type];
		}
		
		public void RemoveWeapon(Weapon.WeaponType type)
		{
			numOfWeapons[(int)type]--;
		}
		
		public void AddBuiltWeapons()
		{
			for(int i=0; i<numOfWeapons.Length; i++)
				numOfWeapons[i] += NumOfWeaponsToBuild[i];
			NumOfWeaponsToBuild = null;
		}
		
		public void RemoveDisarmedWeapons()
		{
			for(int i=0; i<numOfWeapons.Length; i++)
				numOfWeapons[i] -= NumOfWeaponsToDebuild[i];
			NumOfWeaponsToDebuild = null;
		}
	}
}
