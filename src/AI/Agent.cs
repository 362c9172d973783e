/*
 * Base for AI agents that form a chain of command. A top agent with no superior creates its own
 * AISettings and takes the DecisionMap and RocketMap singletons. Each subordinate instead shares
 * its superior's settings, maps, decision map entry and alliance. Subclasses fill acceptedOrders,
 * and SetOrder queues only orders of those types; Act is overridden to run the next queued order.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Models;

namespace AI {
	public class Agent {
		
		protected Agent superior;
		protected System.Random rnd;
		
		protected OrderQueue orderQueue;
		protected Order currentOrder;
		protected AISettings _aiSettings;
		
		protected List<Order.OrderType> acceptedOrders;
		
		protected DecisionMap decisionMap;
		protected DecisionMapEntry _dme;
		
		protected RocketMap rocketMap;
		
		protected AllianceModel alliance;
		protected IGameModel game;
		
		protected TechTree techTree;
		
		public Agent(Agent superior = null)
		{
			this.superior = superior;
		}
		
		~Agent() {
			
		}
		
		/// <summary>
		/// Both branches call alliance.GetTechTree, so a top-level agent must have alliance set
		/// before this runs. Each agent gets its own Random and OrderQueue.
		/// </summary>
		protected virtual void Init() {
			if (superior == null) {
				_aiSettings = new AISettings();
				decisionMap = DecisionMap.Instance;
				rocketMap = RocketMap.Instance;
			} else {
				_aiSettings = superior._aiSettings;
				decisionMap = superior.decisionMap;
				rocketMap = superior.rocketMap;
				_dme = superior.DME;
				alliance = superior.alliance;
			}	
			
			techTree = alliance.GetTechTree();
			rnd = new System.Random();
			orderQueue = new OrderQueue();
				
		}	
				
		public virtual void TearDown() {
			orderQueue.Clear();
			orderQueue = null;
			techTree = null;
			decisionMap = null;
			rocketMap = null;
			_dme = null;
			alliance = null;
		}
			
		public void SetOrder(Order order) {
			if (acceptedOrders.Contains(order.Type))
			orderQueue.InsertOrder(order);	
		}
		
		public virtual void Act() {
		}
	
		public void OnCurrentActFailed() {
		}		
		
		
		public AISettings SettingsFromAI { get { return _aiSettings; } }
		public DecisionMapEntry DME { get { return _dme; } }

	}
}
