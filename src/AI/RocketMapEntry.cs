/*
 * Holds one rocket in flight for the RocketMap's list.
 */
namespace AI {
	public class RocketMapEntry {
		
		public RocketMapEntry(NRocket rocket) {
			ReturnRocket = rocket;
		}
		
		public NRocket ReturnRocket { get; private set; }
	}
}
