using System.Collections.Generic;

namespace AI {
	public class OrderQueue {
		
		private List<Order> orders = new List<Order>();
		
		/// <summary>
		/// High orders go before normal ones, each kind in the order given. The queue holds at most
		/// ORDER_STACK_LENGTHS orders; the last one beyond is dropped.
		/// </summary>
		public void InsertOrder(Order order) {
			int index = order.Prio == Order.OrderPrio.High ? orders.FindIndex(o => o.Prio != Order.OrderPrio.High) : -1;
			orders.Insert(index < 0 ? orders.Count : index, order);
			if (orders.Count > AISettings.ORDER_STACK_LENGTHS)
				orders.RemoveAt(orders.Count - 1);
		}
		
		/// <summary>
		/// Takes the first order, or null when there is none.
		/// </summary>
		public Order GetNextOrder() {
			if (orders.Count == 0)
				return null;
			Order order = orders[0];
			orders.RemoveAt(0);
			return order;
		}
		
		public void Clear() {
			orders.Clear();
		}
	}
}
