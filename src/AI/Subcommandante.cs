using System;
using System.Collections.Generic;
using System.Linq;
using Models;

namespace AI {
	/// <summary>
	/// The top-level agent of one computer alliance. Each act draws an order from the settings'
	/// shares: arm and disarm go to its DefenseMinister, attack, defense and strikes to its General,
	/// and it expands and researches itself.
	/// </summary>
	public class Subcommandante : Agent {
		
		private static Dictionary<AllianceModel, Subcommandante> subcommandantes = new Dictionary<AllianceModel, Subcommandante>();
		
		/// <summary>
		/// The alliance whose first strike hit this one, until the General's counter-strike reads it.
		/// </summary>
		public AllianceModel firstStrikeAttackingAlliance;
		
		private General general;
		private DefenseMinister defenseMinister;
		
		public Subcommandante(AllianceModel alliance) {
			this.alliance = alliance;
			Init();
			_dme = decisionMap.GetEntry(alliance);
			general = new General(this);
			defenseMinister = new DefenseMinister(this);
			subcommandantes[alliance] = this;
		}
		
		public override void TearDown() {
			subcommandantes.Remove(alliance);
			general.TearDown();
			defenseMinister.TearDown();
			base.TearDown();
		}
		
		/// <summary>
		/// Defends while rockets come at the alliance, rarely strikes first, and otherwise draws arm,
		/// attack, expansion, research or disarm by their shares. An alliance without nations tears
		/// its agents down.
		/// </summary>
		public override void Act() {
			if (alliance.Nations.Count == 0) {
				TearDown();
				return;
			}
			_aiSettings.Recalculate();
			
			if (rocketMap.NumRocketsAttacking(alliance) > 0) {
				Command(general, Order.OrderType.Defend);
			} else if (DME.NumRocketsOfType.Sum() >= AISettings.AI_STANDARD_FIRST_STRIKE_MIN_ROCKET_COUNT && rnd.NextDouble() < AISettings.AI_STANDARD_FIRST_STRIKE_PROBABILITY) {
				Command(general, Order.OrderType.FirstStrike);
			} else {
				double draw = rnd.NextDouble();
				if ((draw -= _aiSettings.ArmNormalized) < 0) {
					Command(defenseMinister, Order.OrderType.Arm);
				} else if ((draw -= _aiSettings.AttackNormalized) < 0) {
					Command(general, Order.OrderType.Attack);
				} else if ((draw -= _aiSettings.ExpansionNormalized) < 0) {
					Expand();
				} else if ((draw -= _aiSettings.ResearchNormalized) < 0) {
					Research();
				} else {
					Command(defenseMinister, Order.OrderType.Disarm);
				}
			}
		}
		
		public void RequestSuperWeapon(UnityEngine.Vector3 target, NationModel enemy, AllianceModel alliance) {
			alliance.SuperWeaponManager.UseSuperWeapon(target, enemy);
		}
		
		public void RequestDefensiveSuperWeapon(AllianceModel alliance) {
			alliance.SuperWeaponManager.UseDefensiveSuperWeapon();
		}
		
		/// <summary>
		/// Every active nation in reach fires at the enemy, whose subcommandante learns the attacker
		/// and has its General strike back.
		/// </summary>
		public void RequestFirstStrike(NationModel enemy) {
			LaunchAll(enemy);
			Subcommandante victim;
			if (enemy.Alliance != null && subcommandantes.TryGetValue(enemy.Alliance, out victim)) {
				victim.firstStrikeAttackingAlliance = alliance;
				victim.Command(victim.general, Order.OrderType.CounterStrike);
			}
		}
		
		public void RequestCounterStrike(NationModel enemy) {
			LaunchAll(enemy);
		}
		
		private void LaunchAll(NationModel enemy) {
			foreach (NationModel n in alliance.Nations.ToList()) {
				if (n.CurrentState == NationState.States.active && n.CheckAttackPossibility(enemy.Position))
					n.RequestRocketLaunch(this, enemy.Position, enemy);
			}
		}
		
		private void Command(Agent agent, Order.OrderType type) {
			agent.SetOrder(new Order(type, Order.OrderPrio.High));
			agent.Act();
		}
		
		/// <summary>
		/// An active nation takes a neighbour that has no alliance and is idle, or is destroyed.
		/// </summary>
		private void Expand() {
			List<NationModel> nations = alliance.Nations.ToList();
			nations.Shuffle();
			foreach (NationModel n in nations) {
				if (n.CurrentState != NationState.States.active)
					continue;
				foreach (NationView nv in n.AllNeighbors) {
					NationModel target = nv.GetModel();
					if ((target.Alliance == null && target.CurrentState == NationState.States.idle) || target.WasDestroyed) {
						UnityEngine.Debug.Log(alliance.Name + ": Expand from " + n.NationName + " to " + target.NationName);
						n.ExpandTo(this, target);
						return;
					}
				}
			}
			OnCurrentActFailed();
		}
		
		/// <summary>
		/// An active nation researches an open upgrade or, while the alliance has no superweapon, a
		/// superweapon: only those are left, or by chance.
		/// </summary>
		private void Research() {
			NationModel nation = alliance.Nations.Find(n => n.CurrentState == NationState.States.active);
			List<TechTree.Branches> branches = Enum.GetValues(typeof(TechTree.Branches)).Cast<TechTree.Branches>().Where(b => b != TechTree.Branches.NOT_SET && !techTree.IsLocked(b)).ToList();
			List<TechTree.Branches> superWeapons = branches.FindAll(b => (int)b > 99);
			if (techTree.SuperWeapon.WeaponState != TechTreeSuperWeapon.WeaponStates.NotResearched)
				superWeapons.Clear();
			branches.RemoveAll(b => (int)b > 99);
			if (superWeapons.Count > 0 && (branches.Count == 0 || rnd.NextDouble() < AISettings.AI_RESEARCH_SUPERWEAPON_PROBABILTY))
				branches = superWeapons;
			
			if (nation == null || branches.Count == 0) {
				OnCurrentActFailed();
				return;
			}
			TechTree.Branches branch = branches[rnd.Next(branches.Count)];
			UnityEngine.Debug.Log(alliance.Name + ": Research " + branch + " in " + nation.NationName);
			nation.Research(this, branch);
		}
	}
}
