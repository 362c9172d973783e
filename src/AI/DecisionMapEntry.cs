using System.Linq;
using Models;

namespace AI {
	/// <summary>
	/// What the agents know of one alliance, counted anew from its nations whenever it is dirty.
	/// </summary>
	public class DecisionMapEntry {
		
		private int[] numRocketsOfType = new int[3];
		private int numNations;
		
		public DecisionMapEntry(AllianceModel alliance) {
			Alliance = alliance;
		}
		
		public AllianceModel Alliance { get; private set; }
		
		/// <summary>
		/// Attacks, first strikes, counter-strikes and superweapon strikes reported by the alliance.
		/// </summary>
		public int NumHostileDraws { get; set; }
		
		public int[] NumRocketsOfType { get { Refresh(); return numRocketsOfType; } }
		public int NumNations { get { Refresh(); return numNations; } }
		
		private void Refresh() {
			if (!Alliance.IsDirty)
				return;
			Alliance.IsDirty = false;
			numNations = Alliance.Nations.Count;
			for (int i = 0; i < numRocketsOfType.Length; i++)
				numRocketsOfType[i] = Alliance.Nations.Sum(n => n.NumWeaponsOfType((Weapon.WeaponType)i));
		}
	}
}
