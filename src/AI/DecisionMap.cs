using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Models;

namespace AI {
	/// <summary>
	/// Every alliance in play, what the agents report of them, and whom to attack.
	/// </summary>
	public class DecisionMap {
		
		public enum DrawType {
			BuildRocket,
			Disarm,
			Attack,
			Defend,
			FirstStrike,
			CounterStrike,
			TSARUse,
			CobaltUse,
			StealthUse,
			IronDomeUse
		}
		
		public static readonly DecisionMap Instance = new DecisionMap();
		
		private static readonly DrawType[] hostileDraws = {
			DrawType.Attack, DrawType.FirstStrike, DrawType.CounterStrike, DrawType.TSARUse, DrawType.CobaltUse, DrawType.StealthUse
		};
		
		private static readonly float[] attackChooserWeights = {
			AISettings.AI_DECISIIONMAP_ATTACK_CHOOSER_MOST_ATTACKING,
			AISettings.AI_DECISIIONMAP_ATTACK_CHOOSER_MOST_EXPANDING,
			AISettings.AI_DECISIIONMAP_ATTACK_CHOOSER_MOST_ROCKTES,
			AISettings.AI_DECISIIONMAP_ATTACK_CHOOSER_LEAST_ROCKTES,
			AISettings.AI_DECISIIONMAP_ATTACK_CHOOSER_MOST_NATIONS,
			AISettings.AI_DECISIIONMAP_ATTACK_CHOOSER_LEAST_NATIONS,
			AISettings.AI_DECISIIONMAP_ATTACK_CHOOSER_HEALTHIEST,
			AISettings.AI_DECISIIONMAP_ATTACK_CHOOSER_UNHEALTHIEST,
			AISettings.AI_DECISIIONMAP_ATTACK_CHOOSER_RANDOM
		};
		
		private List<DecisionMapEntry> entries = new List<DecisionMapEntry>();
		private System.Random rnd = new System.Random();
		
		/// <summary>
		/// Starts a match: one new entry for each alliance in play.
		/// </summary>
		public void Setup(IEnumerable<AllianceModel> alliances) {
			entries = alliances.Select(a => new DecisionMapEntry(a)).ToList();
		}
		
		public DecisionMapEntry GetEntry(AllianceModel alliance) {
			return entries.Find(e => e.Alliance == alliance);
		}
		
		public void ReportDraw(DrawType type, AllianceModel actor, AllianceModel target = null) {
			Debug.Log(actor.Name + ": " + type + (target != null ? " against " + target.Name : ""));
			if (hostileDraws.Contains(type))
				GetEntry(actor).NumHostileDraws++;
		}
		
		/// <summary>
		/// Of the alliance focusOn, or without it of an enemy alliance picked by the attack chooser
		/// weights, the nation nearest this alliance's nations; null when no enemy has a nation.
		/// </summary>
		public NationModel GetEnemyNationToAttack(AllianceModel alliance, AllianceModel focusOn) {
			AllianceModel enemy = focusOn ?? ChooseEnemyAlliance(alliance);
			if (enemy == null)
				return null;
			return enemy.Nations.OrderBy(e => alliance.Nations.Select(n => (n.Position - e.Position).sqrMagnitude).DefaultIfEmpty().Min()).FirstOrDefault();
		}
		
		private AllianceModel ChooseEnemyAlliance(AllianceModel alliance) {
			List<DecisionMapEntry> enemies = entries.FindAll(e => e.Alliance != alliance && e.Alliance.Nations.Count > 0);
			if (enemies.Count == 0)
				return null;
			
			// most attacking, most expanding, most and least rockets, most and least nations,
			// healthiest and unhealthiest, random
			Func<DecisionMapEntry, float>[] choosers = {
				e => e.NumHostileDraws,
				e => e.Alliance.Nations.Sum(n => n.NumExpansions),
				e => e.NumRocketsOfType.Sum(),
				e => -e.NumRocketsOfType.Sum(),
				e => e.NumNations,
				e => -e.NumNations,
				e => (float)e.Alliance.Nations.Average(n => n.Health),
				e => -(float)e.Alliance.Nations.Average(n => n.Health),
				e => (float)rnd.NextDouble()
			};
			float draw = (float)rnd.NextDouble() * attackChooserWeights.Sum();
			int chooser = 0;
			while (chooser < choosers.Length - 1 && (draw -= attackChooserWeights[chooser]) > 0)
				chooser++;
			return enemies.OrderByDescending(choosers[chooser]).First().Alliance;
		}
	}
}
