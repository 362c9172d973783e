/*
 * An order an agent hands down. Its type and priority are fixed when it is built, while the focus
 * alliance, the nation in need and the attacking weapon are set afterwards as needed.
 */
using Models;

namespace AI {
	public class Order {
		
		public enum OrderType {
			Arm,
			Disarm,
			Attack,
			Defend,
			AutoDefend,
			CounterStrike,
			FirstStrike
		}
		
		/// <summary>
		/// High orders are taken before normal ones.
		/// </summary>
		public enum OrderPrio {
			High,
			Normal
		}
		
		public Order(OrderType type, OrderPrio prio) {
			Type = type;
			Prio = prio;
		}
		
		public OrderType Type { get; private set; }
		public OrderPrio Prio { get; private set; }
		
		public AllianceModel FocusOn;
		public NationModel nationInNeed;
		public Weapon attackingWeapon;
	}
}
