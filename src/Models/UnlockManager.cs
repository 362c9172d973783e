using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Models
{
	/// <summary>
	/// Records the continents that the player's alliance has conquered.
	/// </summary>
	public sealed class UnlockManager
	{
		public static readonly UnlockManager Instance = new UnlockManager();
		
		private UnlockManager()
		{
			ConqueredContinents = new HashSet<string>();
		}
		
		/// <summary>
		/// Each continent by the names of its nations.
		/// </summary>
		public HashSet<string> ConqueredContinents {get; private set;}
		
		/// <summary>
		/// The continent is every nation linked to this one through neighbours. When all of them
		/// belong to its alliance, the conquest is recorded once and logged.
		/// </summary>
		public void CheckContinentConquer(NationModel nation)
		{
			List<NationModel> continent = new List<NationModel> {nation};
			for(int i=0; i<continent.Count; i++)
			{
				if(continent[i].Alliance != nation.Alliance)
					return;
				foreach(NationView nv in continent[i].GetLegacyNeighborViews())
					if(!continent.Contains(nv.GetModel()))
						continent.Add(nv.GetModel());
			}
			
			string name = string.Join(", ", continent.Select(n => n.NationName).OrderBy(n => n));
			if(ConqueredContinents.Add(name))
				Debug.Log(nation.Alliance.Name + " has conquered the continent of " + name);
		}
	}
}
