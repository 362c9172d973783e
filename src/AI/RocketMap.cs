using System.Collections.Generic;
using System.Linq;
using Models;

namespace AI {
	/// <summary>
	/// The rockets in flight, from launch until they land, are destroyed or are removed.
	/// </summary>
	public class RocketMap {
		
		public static readonly RocketMap Instance = new RocketMap();
		
		private List<RocketMapEntry> entries = new List<RocketMapEntry>();
		
		public void AddRocket(NRocket rocket) {
			entries.Add(new RocketMapEntry(rocket));
		}
		
		public void RemoveRocket(NRocket rocket) {
			entries.RemoveAll(e => e.ReturnRocket == rocket);
		}
		
		public int NumRocketsAttacking(AllianceModel alliance) {
			return Attacking(alliance).Count();
		}
		
		/// <summary>
		/// Of the rockets headed for the alliance, the one nearest its target, or null.
		/// </summary>
		public RocketMapEntry GetNearestRocket(AllianceModel alliance) {
			return Attacking(alliance).OrderBy(e => (e.ReturnRocket.target - e.ReturnRocket.transform.position).sqrMagnitude).FirstOrDefault();
		}
		
		private IEnumerable<RocketMapEntry> Attacking(AllianceModel alliance) {
			entries.RemoveAll(e => !e.ReturnRocket);
			return entries.Where(e => alliance.Nations.Contains(e.ReturnRocket.targetNation));
		}
	}
}
