/*
 * Runs an alliance's military actions. Act takes the next queued order and runs an attack, a
 * defence, an automatic interception, a counter strike or a first strike. Strikes and superweapon
 * uses are requested from the superior, which must be a Subcommandante because the code casts it
 * to that type. Each carried-out action is reported to the shared decision map as a draw. A tech
 * tree handler remembers a superweapon once it can be used; Attack spends offensive ones and
 * CheckForDefensiveSuperWeapon spends an Iron Dome.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Models;


namespace AI {
	public class General : Agent {
		
		SuperWeaponTypes superWeaponToUse;
		
		public General(Agent superior) : base(superior) 
		{
			Init();
		}	
		
		protected override void Init() {
			
			base.Init();
			
			acceptedOrders = new List<Order.OrderType>() {
				Order.OrderType.Attack,
				Order.OrderType.Defend,
				Order.OrderType.CounterStrike,
				Order.OrderType.FirstStrike
			};


			techTree.SuperWeaponUpdateEvent += OnSuperWeaponUpdate;
			superWeaponToUse = SuperWeaponTypes.NONE;
		}		
		
		public override void TearDown() {
			techTree.SuperWeaponUpdateEvent -= OnSuperWeaponUpdate;
			acceptedOrders.Clear();		
			superWeaponToUse = SuperWeaponTypes.NONE;
			base.TearDown();
		}
		        
		public override void Act() {
			
			currentOrder = orderQueue.GetNextOrder();
			switch(currentOrder.Type) {
			case Order.OrderType.Attack:
				Attack();
				break;
			case Order.OrderType.Defend:
				Defend();
				break;
			case Order.OrderType.AutoDefend:
				AutoDefend(currentOrder.nationInNeed, currentOrder.attackingWeapon);
				break;
			case Order.OrderType.CounterStrike:
				CounterStrike();
				break;	
			case Order.OrderType.FirstStrike:
				FirstStrike();
				break;	
			default:
				OnCurrentActFailed();
				break;
			}	
		}

		private void Attack()
		{
			NationModel enemy = decisionMap.GetEnemyNationToAttack(alliance, currentOrder.FocusOn);
			if (enemy != null) {
				// When an offensive superweapon other than the Iron Dome is usable, the superior
				// is asked to use it on the enemy in 25% of attacks. The remembered weapon is
				// cleared after the use is confirmed.
				if (superWeaponToUse != SuperWeaponTypes.NONE && superWeaponToUse != SuperWeaponTypes.IRONDOME
					&& rnd.NextDouble() < AISettings.AI_USE_SUPERWEAPON_PROBABILITY) {
					((Subcommandante)superior).RequestSuperWeapon(enemy.Position, enemy, alliance);
					if (superWeaponToUse == SuperWeaponTypes.STEALTHBOMBER) {
						decisionMap.ReportDraw(DecisionMap.DrawType.StealthUse, DME.Alliance, enemy.Alliance);
					} else if (superWeaponToUse == SuperWeaponTypes.TSAR) {
						for (int i = 0; i < AISettings.SEVERITY_OF_TSAR_USE_IN_DM; i++)
							decisionMap.ReportDraw(DecisionMap.DrawType.TSARUse, DME.Alliance, enemy.Alliance);
					} else if (superWeaponToUse == SuperWeaponTypes.COBALT) {
						decisionMap.ReportDraw(DecisionMap.DrawType.CobaltUse, DME.Alliance, enemy.Alliance);
					}
					alliance.SuperWeaponManager.ConfirmSuperWeaponUse();
					superWeaponToUse = SuperWeaponTypes.NONE;
				} else {	
					// Nations are tried in random order. The first active one holding a rocket
					// type that can reach the enemy launches once, and the method returns.
					List<NationModel> sourceNations = DME.Alliance.Nations.ToList();
					sourceNations.Shuffle();
					
					foreach( var n in sourceNations){
						if (n.CurrentState == NationState.States.active) {
							float distance = (enemy.Position - n.Position).sqrMagnitude;
							// Distances stay squared, so each reach is squared too. An enemy 60
							// away gives 3600, which is beyond IRBM reach (2704) but within ICBM
							// reach (5776), so only an ICBM holder qualifies.
							if (distance > Mathf.Pow(AISettings.REACH_ICBM, 2.0f)) {
								continue;
							}
							if (distance > Mathf.Pow(AISettings.REACH_IRBM, 2.0f)) {
								if (n.HasWeaponOfType(Weapon.WeaponType.ICBM)) {
									n.RequestRocketLaunch(this, enemy.Position, enemy);
									decisionMap.ReportDraw(DecisionMap.DrawType.Attack, DME.Alliance, enemy.Alliance);
									return;
								}
							} else if (distance > Mathf.Pow(AISettings.REACH_CRUISE, 2.0f)) {
								if ( n.HasWeaponOfType(Weapon.WeaponType.IRBM ) ||
									 n.HasWeaponOfType(Weapon.WeaponType.ICBM) ) {
									n.RequestRocketLaunch(this, enemy.Position, enemy);
									decisionMap.ReportDraw(DecisionMap.DrawType.Attack, DME.Alliance, enemy.Alliance);
									return;
								}
							} else if ( n.HasWeaponOfType(Weapon.WeaponType.Cruise ) ||
								n.HasWeaponOfType(Weapon.WeaponType.IRBM) ||
								n.HasWeaponOfType(Weapon.WeaponType.ICBM) ) {
								n.RequestRocketLaunch(this, enemy.Position, enemy);
								decisionMap.ReportDraw(DecisionMap.DrawType.Attack, DME.Alliance, enemy.Alliance);
								return;
							}	
						}
					}	
				}
				// if Attack could not be carried out, increase ArmCurrent
				_aiSettings.ArmCurrent = 1.0f;
				OnCurrentActFailed();
			} else {
				OnCurrentActFailed();
			}
		}
		
		/// <summary>
		/// Public entry point for interceptions that skips the order queue.
		/// </summary>
		public void PlayerAutoDefend(NationModel nation, Weapon weapon) {
			AutoDefend(nation, weapon);
		}
		
		public void CheckForDefensiveSuperWeapon() {
			// Only an Iron Dome counts as defensive. With the trigger at 1, any single rocket
			// attacking the alliance deploys it.
			if (HasDefensiveSuperWeapon && rocketMap.NumRocketsAttacking(alliance) >= AISettings.AI_AUTO_DEFENSE_SUPERWEAPON_TRIGGER) {
				((Subcommandante)superior).RequestDefensiveSuperWeapon(alliance);
				switch(superWeaponToUse) {
				case SuperWeaponTypes.IRONDOME:
					Debug.Log("Deploying an Iron Dome");
					decisionMap.ReportDraw(DecisionMap.DrawType.IronDomeUse, DME.Alliance);
					break;
				default:
					break;
				}
				alliance.SuperWeaponManager.ConfirmSuperWeaponUse();
				superWeaponToUse = SuperWeaponTypes.NONE;
			}
		} 
		
		private void AutoDefend(NationModel theAttackedOne, Weapon theAttackingWeapon) {
			// Returns early for a weapon already flagged for interception, so this method sends it
			// no second interceptor.
			if (theAttackingWeapon.IsFlaggedForInterception) return;			
			theAttackedOne.RequestInterceptorLaunch(this, theAttackingWeapon);
			// Only an exact NRocket is removed from the rocket map, since GetType is compared for
			// equality rather than tested with is.
			if (theAttackingWeapon.GetType() == typeof(NRocket)) {
				rocketMap.RemoveRocket((NRocket) theAttackingWeapon);
			}
			decisionMap.ReportDraw(DecisionMap.DrawType.Defend, DME.Alliance);
		}
		
		private void Defend() {
			
			// A deployable Iron Dome is tried first, before any interceptor is sent.
			CheckForDefensiveSuperWeapon();
			
			RocketMapEntry rocket = rocketMap.GetNearestRocket(DME.Alliance);
			Weapon attacking_rocket = null;
			if (rocket != null) {
				attacking_rocket = rocket.ReturnRocket;
			}


			if (attacking_rocket != null ) { 
				// get nearest nation to rocket
				List<NationModel> nations  =  DME.Alliance.Nations.FindAll(e => e.HasWeaponOfType(Weapon.WeaponType.Cruise));
				nations.Sort(delegate (NationModel n1, NationModel n2) {
					return (n1.Position - attacking_rocket.target).sqrMagnitude.CompareTo( (n2.Position - attacking_rocket.target).sqrMagnitude );
				});
				
				NationModel target = null;
				foreach (var n in nations) {
					if (n.CurrentState == NationState.States.active) {
						target = n;
						break;
					}
				}
				// check if in range
				if (target != null) {
					// In range means within 1.2 * 35 = 42 units of the target, compared in squared
					// form as 1764.
					if ( (target.Position - attacking_rocket.target).sqrMagnitude <= Mathf.Pow(AISettings.INTERCEPTION_REACH_FACTOR*AISettings.REACH_CRUISE, 2) ) {	
						target.RequestInterceptorLaunch(this, attacking_rocket);
						if (attacking_rocket.GetType() == typeof(NRocket)) {
							rocketMap.RemoveRocket((NRocket) attacking_rocket);
						}
						decisionMap.ReportDraw(DecisionMap.DrawType.Defend, DME.Alliance);
					} else {
						OnCurrentActFailed();
					}
				} else {
					// If no cruise-holding nation is active, then half the time a high-priority
					// attack on the rocket's alliance is queued. Act is then called again at once
					// to run the next order.
					if (rnd.NextDouble() < 0.5f) {
						Order attackOrder = new Order(Order.OrderType.Attack, Order.OrderPrio.High);
						attackOrder.FocusOn = attacking_rocket.alliance;
						SetOrder(attackOrder); 
						Act();					
					} else {
						OnCurrentActFailed();
					}
				}
			} else {
				OnCurrentActFailed();
			}
		}
		
		public void FirstStrike() {
			NationModel enemy = decisionMap.GetEnemyNationToAttack(alliance, currentOrder.FocusOn);
			
			if (enemy != null) {
				((Subcommandante)superior).RequestFirstStrike(enemy);
				decisionMap.ReportDraw(DecisionMap.DrawType.FirstStrike, DME.Alliance, enemy.Alliance);
			} else {
				OnCurrentActFailed();
			}
		}
		
		public void CounterStrike() {
			// In 80% of cases the counter strike runs 2 seconds later through Shell.CallDelayed;
			// otherwise the order fails.
			if (rnd.NextDouble() < AISettings.AI_COUNTERSTRIKE_REACTION_PROB) {
				Shell.Instance.CallDelayed(CounterStrikeExec, AISettings.AI_COUNTERSTRIKE_REACTION_TIME);
			} else {
				OnCurrentActFailed();
			}
		}
		
		public void CounterStrikeExec() {
			// The superior's attacking alliance is read and cleared together, so a second delayed
			// call finds null and fails.
			AllianceModel attackingAlliance  = ((Subcommandante)superior).firstStrikeAttackingAlliance;
			((Subcommandante)superior).firstStrikeAttackingAlliance = null;
			
			if (attackingAlliance != null) {
				// The cast to float avoids integer division. With 1 attacker nation against 6 own
				// nations the ratio is 0.17, under 0.2, so a normal Attack focused on the attacker
				// runs instead of a counter strike.
				if( ( (float) attackingAlliance.Nations.Count / DME.Alliance.Nations.Count ) < AISettings.AI_COUNTERSTRIKE_NUM_NATIONS_TRIGGER) {
					// Attack reads currentOrder.FocusOn, so a fresh order is assigned here
					// directly rather than queued.
					currentOrder = new Order(Order.OrderType.Attack, Order.OrderPrio.High);
					currentOrder.FocusOn = attackingAlliance;
					Attack();
				} else {
					List<NationModel> attackedNations = attackingAlliance.Nations;
					attackedNations.Shuffle();
					if (attackedNations.Count > 0 ) {
						// Prefers a nation whose Alliance is the attacker, and falls back to the
						// first nation in the shuffled list.
						NationModel enemy = (from n in attackedNations where n.Alliance == attackingAlliance select n).FirstOrDefault();
						if (enemy == null) {
							enemy =  attackedNations.First();
						}
						((Subcommandante)superior).RequestCounterStrike(enemy);
						decisionMap.ReportDraw(DecisionMap.DrawType.CounterStrike, DME.Alliance);
					} else {
						OnCurrentActFailed();
					}
				}
			} else {
				OnCurrentActFailed();
			}
		}
		
		private void OnSuperWeaponUpdate(object sender, SuperWeaponUpdateArgs e) {
			// Only CanUse is stored. Attack and CheckForDefensiveSuperWeapon clear it after use.
			if (e.WeaponState == TechTreeSuperWeapon.WeaponStates.CanUse) {
				this.superWeaponToUse = e.WeaponType;
			}

		}
		
		public bool HasDefensiveSuperWeapon { get { return superWeaponToUse  == SuperWeaponTypes.IRONDOME; } }
				
	} 
}
