/*
 * Builds and scraps rockets for its alliance in answer to Arm and Disarm orders. Act takes the
 * next queued order and dispatches it, and any other type counts as a failed act. A handler on the
 * tech tree's superweapon events remembers a weapon that has reached CanBuild, and Arm may build
 * that weapon instead of a rocket. When no rocket can be built or scrapped, the minister sets the
 * expansion or research drive to 1.0 with even odds. That shifts the shared AISettings shares
 * toward that drive.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Models;

namespace AI {
	public class DefenseMinister : Agent {
		
		private SuperWeaponTypes superWeaponToBuild;

		public DefenseMinister(Agent superior) : base(superior)
		{
			Init();
		}
		
		protected override void Init () {
			
			base.Init();
			
			acceptedOrders = new List<Order.OrderType>() {
				Order.OrderType.Arm,
				Order.OrderType.Disarm
			};

			// Unsubscribed in TearDown; until then the tech tree holds a reference to this
			// minister through the handler.
			techTree.SuperWeaponUpdateEvent += OnSuperWeaponUpdate;
			superWeaponToBuild = SuperWeaponTypes.NONE;
			
		}
		
		public override void TearDown() {
			techTree.SuperWeaponUpdateEvent -= OnSuperWeaponUpdate;
			acceptedOrders.Clear();
			superWeaponToBuild = SuperWeaponTypes.NONE;
			base.TearDown();
		}
		
		public override void Act() {
			currentOrder = orderQueue.GetNextOrder();
			switch(currentOrder.Type) {
			case Order.OrderType.Arm:
				Arm();
				break;				
			case Order.OrderType.Disarm:
				Disarm();
				break;				
			default:
				OnCurrentActFailed();
				break;
			}	
		}

		private void Arm() {
			// Picks one random active nation that can build rockets, and every later choice in Arm
			// acts on that one nation.
			List<NationModel> nations = DME.Alliance.Nations.ToList();
			nations.Shuffle();
			NationModel target = null;
			foreach (var n in nations){
				if (n.CurrentState == NationState.States.active && n.CanBuildRockets) {
					target = n;
					break;
				}
			}
			
			if (target != null ) {
				if (superWeaponToBuild != SuperWeaponTypes.NONE && rnd.NextDouble() < AISettings.AI_USE_SUPERWEAPON_PROBABILITY) {
					DME.Alliance.SuperWeaponManager.BuildSuperWeapon();
					superWeaponToBuild = SuperWeaponTypes.NONE;
				} else  if (DME.NumRocketsOfType[(int)Weapon.WeaponType.Cruise] < Mathf.Floor(DME.NumNations * AISettings.CRUISE_TO_NATION_FACTOR)) {
					if (target.NumWeaponsOfType(Weapon.WeaponType.Cruise) == 0) {
						target.BuildRocket(this, Weapon.WeaponType.Cruise);
						decisionMap.ReportDraw(DecisionMap.DrawType.BuildRocket, DME.Alliance);
					} else if (target.CanBuildRocketOfType(Weapon.WeaponType.ICBM)) {
						target.BuildRocket(this, Weapon.WeaponType.ICBM);
						decisionMap.ReportDraw(DecisionMap.DrawType.BuildRocket, DME.Alliance);
					} else if (target.CanBuildRocketOfType(Weapon.WeaponType.IRBM)) {
						target.BuildRocket(this, Weapon.WeaponType.IRBM);
						decisionMap.ReportDraw(DecisionMap.DrawType.BuildRocket, DME.Alliance);
					} else if (target.NumWeaponsOfType(Weapon.WeaponType.Cruise) > 1) {
						Disarm();
					} else if (rnd.NextDouble() < 0.5f) { 						
						_aiSettings.ExpansionCurrent = 1.0f;
						OnCurrentActFailed();
					} else {
						_aiSettings.ResearchCurrent = 1.0f; 
						OnCurrentActFailed();
					}
				} else if (target.CanBuildRocketOfType(Weapon.WeaponType.ICBM)) {
					target.BuildRocket(this, Weapon.WeaponType.ICBM);
					decisionMap.ReportDraw(DecisionMap.DrawType.BuildRocket, DME.Alliance);
				} else if (target.CanBuildRocketOfType(Weapon.WeaponType.IRBM)) {
					target.BuildRocket(this, Weapon.WeaponType.IRBM);
					decisionMap.ReportDraw(DecisionMap.DrawType.BuildRocket, DME.Alliance);
				} else if (target.NumWeaponsOfType(Weapon.WeaponType.Cruise) > 1) {
					Disarm();
				} else if (rnd.NextDouble() < 0.5) {
					_aiSettings.ExpansionCurrent = 1.0f;
					OnCurrentActFailed();
				} else {
					_aiSettings.ResearchCurrent = 1.0f;
					OnCurrentActFailed();
				}			
			} else if (rnd.NextDouble() < 0.5f) {
				_aiSettings.ExpansionCurrent = 1.0f;
				OnCurrentActFailed();
			} else {
				_aiSettings.ResearchCurrent = 1.0f; 
				OnCurrentActFailed();
			}
		}
		
		private void Disarm() {
			// Shuffling makes both the early-exit pick and ties in rocket count random.
			List<NationModel> nations = DME.Alliance.Nations.ToList();
			
			nations.Shuffle();
			NationModel target = null;
			// Because this starts at 0, a nation with no rockets is never chosen as the target.
			int maxNumRockets = 0;
			NationModel fallbackTarget = null;
			foreach(var n in nations) {
				if (n.CurrentState == NationState.States.active) {
					// The first active nation with more than one cruise missile ends the search
					// and loses a cruise missile. In that case, target only reflects the nations
					// visited before it.
					if (n.NumWeaponsOfType(Weapon.WeaponType.Cruise) > 1 ) {
						fallbackTarget = n;
						break;
					} else if (n.TotalRockets > maxNumRockets) {
						maxNumRockets = n.TotalRockets;
						target = n;
					}
				}
			}
			if (fallbackTarget != null ) {
				fallbackTarget.DisarmRocket(this, Weapon.WeaponType.Cruise);
				decisionMap.ReportDraw(DecisionMap.DrawType.Disarm, DME.Alliance);
			} else if (target != null ) { 
				// Otherwise, the nation with the most rockets loses its longest-range type first:
				// ICBM, then IRBM, then cruise.
				if (target.HasWeaponOfType(Weapon.WeaponType.ICBM)) {
					target.DisarmRocket(this, Weapon.WeaponType.ICBM);
					decisionMap.ReportDraw(DecisionMap.DrawType.Disarm, DME.Alliance);
				} else if (target.HasWeaponOfType(Weapon.WeaponType.IRBM)) {
					target.DisarmRocket(this, Weapon.WeaponType.IRBM);
					decisionMap.ReportDraw(DecisionMap.DrawType.Disarm, DME.Alliance);
				} else if (target.HasWeaponOfType(Weapon.WeaponType.Cruise)) {
					target.DisarmRocket(this, Weapon.WeaponType.Cruise);
					decisionMap.ReportDraw(DecisionMap.DrawType.Disarm, DME.Alliance);
				} else {
					OnCurrentActFailed();
				}
			} else {
				OnCurrentActFailed();
			}
		}
		
		
		private void OnSuperWeaponUpdate(object sender, SuperWeaponUpdateArgs e) {
			// Only CanBuild is stored, and other states leave the remembered weapon unchanged. Arm
			// clears it after building.
			if (e.WeaponState == TechTreeSuperWeapon.WeaponStates.CanBuild) {
				this.superWeaponToBuild = e.WeaponType;
			}

		}
		
	}
}
