/*
 * Holds the tuning constants the AI agents read, plus one mutable set of five drives per instance:
 * arm, attack, expansion, research and disarm. Each drive has a target need clamped to [0,1], a
 * current value that moves toward that need, and a normalized share of the five current values.
 * Recalculate moves every current value 15% of the way toward its need and then renormalizes. The
 * Current setters instead jump a value and renormalize at once. The Need setters do not
 * renormalize, so a changed need shows in the shares only after the next Recalculate.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace AI {
	public class AISettings  {
		
		public const float AI_INITAL_ACTION_DELAY_MIN = 1f;
		public const float AI_INITAL_ACTION_DELAY_MAX = 5f;
		
		public const float AI_INTERACTION_INTERVAL_MIN = 2f;
		public const float AI_INTERACTION_INTERVAL_MAX = 4.5f;
		
		public const float AI_INTERACTION_FEATHER = 0.25f;
		
		public const float AI_AUTO_DEFENSE_MANUAL_PROBABILTY = 0.1f;
		/// <summary>
		/// General.CheckForDefensiveSuperWeapon deploys a held Iron Dome once the rocket map counts
		/// at least this many rockets attacking the alliance.
		/// </summary>
		public const int AI_AUTO_DEFENSE_SUPERWEAPON_TRIGGER = 1;
		
		/// <summary>
		/// DefenseMinister.Arm keeps the alliance's cruise missiles at Floor(nations * 0.5) before
		/// it prefers longer-range rockets; with 5 nations that is Floor(2.5) = 2.
		/// </summary>
		public const float CRUISE_TO_NATION_FACTOR = 0.5f;
		
		public const int AI_SURRENDER_UPPER_TRIGGER = 7;
		public const int AI_SURRENDER_LOWER_TRIGGER = 2;
		
		/// <summary>
		/// General.Defend multiplies REACH_CRUISE by this factor, so a defending nation must lie
		/// within 1.2 * 35 = 42 units of the incoming rocket's target.
		/// </summary>
		public const float INTERCEPTION_REACH_FACTOR = 1.2f;
		
		/// <summary>
		/// General.Attack compares squared distances against these reaches. A target 40 away gives
		/// 1600, which is past cruise reach (1225) but within IRBM reach (2704), so only an IRBM or
		/// ICBM holder may fire.
		/// </summary>
		public const float REACH_CRUISE = 35f;
		public const float REACH_IRBM = 52f;
		public const float REACH_ICBM = 76f;
		public const float ROCKET_FLY_TIME = 5f;
		
		public const float DECISION_MAP_RECALC_INTERVAL = 5; 
		public const float WAIT_AFTER_LAUNCH_TIME = 30; 
		public const float FAST_PLAY_TIMESCALE = 3; 
		public const float COBALT_DURATION = 45;
		public const float IRONDOME_DURATION = 45;
		public const int MAX_HEALTH = 12;
		public const int ORDER_STACK_LENGTHS = 3;
		public const int MAX_LOCKED_ALLIANCES = 2;
		
		//TIT FOR TAT
		public const bool USE_TIT_FOR_TAT = false;
		public const int TIT_FOR_TAT_TRIGGER_N1 = 1;
		public const int TIT_FOR_TAT_TRIGGER_N3 = 2;
		public const int TIT_FOR_TAT_TRIGGER_N20 = 5;
		public const int TIT_FOR_TAT_TRIGGER_N100 = 12;
		public const int TIT_FOR_TAT_PAROLE_DRAWS = 12;
		public const int TIT_FOR_TAT_PAROLE_CLEAN_DRAWS = 32;
		public const float TIT_FOR_TAT_PAROLE_FACTOR = 0.6f;
		
		//FIRSTSTRIKE
		public const float FIRST_STRIKE_RADIUS = 10.0f;
		public const float COUNTER_STRIKE_REACTION_TIME = 1.5f;
		
		//Standard First strike
		public const float AI_STANDARD_FIRST_STRIKE_PROBABILITY = 0.01f;
		public const int AI_STANDARD_FIRST_STRIKE_MIN_ROCKET_COUNT = 5;
		
		public const bool AI_USE_JUMP_ON_FIRST_STRIKE_BANDWAGON = true;
		public const float AI_JUMP_ON_FIRST_STRIKE_BANDWAGON_PROBABILTIY = 0.5f;
		
		public const float AI_COUNTERSTRIKE_REACTION_PROB = 0.8f;
		public const float AI_COUNTERSTRIKE_REACTION_TIME = 2f;
		/// <summary>
		/// General.CounterStrikeExec answers with a plain attack when attacker nations divided by
		/// own nations is below this value. For example, 1 of 6 gives about 0.17, which leads to an
		/// attack, while 2 of 6 gives 0.33, which leads to a counter strike.
		/// </summary>
		public const float AI_COUNTERSTRIKE_NUM_NATIONS_TRIGGER = 0.2f;
		
		public const float CRAZY_UPPER_TRIGGER = 2f;
		public const float CRAZY_LOWER_TRIGGER = 0.2f;
		public const float AI_CRAZY_PROBABILITY_FIRSTSTRIKE = 0.05f;
		

		public static Models.UsedAlliances.AllianceName[] ALLIANCE_ORDER = {
			Models.UsedAlliances.AllianceName.USA,
		        Models.UsedAlliances.AllianceName.WesternEurope,
		        Models.UsedAlliances.AllianceName.NorthKorea,
		        Models.UsedAlliances.AllianceName.Russia,
		        Models.UsedAlliances.AllianceName.IndiaPakistan,
		        Models.UsedAlliances.AllianceName.Israel,
		        Models.UsedAlliances.AllianceName.Brasil,
		        Models.UsedAlliances.AllianceName.SouthAfrica,
		        Models.UsedAlliances.AllianceName.Australia,
		        Models.UsedAlliances.AllianceName.China,
		        Models.UsedAlliances.AllianceName.Iran,
		        Models.UsedAlliances.AllianceName.Kazakhstan };
		
		/// <summary>
		/// Lists the same twelve alliance names as ALLIANCE_ORDER in a different sequence.
		/// </summary>
		public static readonly Models.UsedAlliances.AllianceName[] ALLIANCE_GEO_ORDER = {
		        Models.UsedAlliances.AllianceName.USA,
		        Models.UsedAlliances.AllianceName.Brasil,
		        Models.UsedAlliances.AllianceName.WesternEurope,
		        Models.UsedAlliances.AllianceName.SouthAfrica,
		        Models.UsedAlliances.AllianceName.Israel,	
		        Models.UsedAlliances.AllianceName.Iran,		
		        Models.UsedAlliances.AllianceName.Russia,
		        Models.UsedAlliances.AllianceName.Kazakhstan,			
		        Models.UsedAlliances.AllianceName.IndiaPakistan,
		        Models.UsedAlliances.AllianceName.China,
		        Models.UsedAlliances.AllianceName.NorthKorea,
		        Models.UsedAlliances.AllianceName.Australia };
		
		public static Dictionary<SuperWeaponTypes, float> TIME_TO_RESEARCH_SUPERWEAPON = new Dictionary<SuperWeaponTypes, float> {

			{SuperWeaponTypes.TSAR, 120f},
			{SuperWeaponTypes.STEALTHBOMBER, 120f},
			{SuperWeaponTypes.COBALT, 120f},
			{SuperWeaponTypes.IRONDOME, 120f}
		};

		/// <summary>
		/// The stealth bomber and cobalt entries reuse WAIT_AFTER_LAUNCH_TIME, so both are 30.
		/// </summary>
		public static Dictionary<SuperWeaponTypes, float> TIME_TO_BUILD_SUPERWEAPON = new Dictionary<SuperWeaponTypes, float> {
			{SuperWeaponTypes.TSAR, 45f},
			{SuperWeaponTypes.STEALTHBOMBER, WAIT_AFTER_LAUNCH_TIME},
			{SuperWeaponTypes.COBALT, WAIT_AFTER_LAUNCH_TIME},
			{SuperWeaponTypes.IRONDOME, 90f}
		};
		
		/// <summary>
		/// Fraction of the gap between a drive's current value and its need that each Recalculate
		/// closes.
		/// </summary>
		private const float NEED_COOLDOWN = 0.15f;

		public const float AI_DECISIIONMAP_ATTACK_CHOOSER_MOST_ATTACKING = 0.6f;
		public const float AI_DECISIIONMAP_ATTACK_CHOOSER_MOST_EXPANDING = 0.4f;
		public const float AI_DECISIIONMAP_ATTACK_CHOOSER_MOST_ROCKTES = 0.2f;
		public const float AI_DECISIIONMAP_ATTACK_CHOOSER_LEAST_ROCKTES = 0.5f;
		public const float AI_DECISIIONMAP_ATTACK_CHOOSER_MOST_NATIONS = 0.6f;
		public const float AI_DECISIIONMAP_ATTACK_CHOOSER_LEAST_NATIONS = 0.2f;
		public const float AI_DECISIIONMAP_ATTACK_CHOOSER_HEALTHIEST = 0.1f;
		public const float AI_DECISIIONMAP_ATTACK_CHOOSER_UNHEALTHIEST = 0.4f;
		public const float AI_DECISIIONMAP_ATTACK_CHOOSER_RANDOM = 0.2f;
		
		public const int MIN_ROCKETS_NEEDED_FOR_FIRSTSTRIKE = 9;
		/// <summary>
		/// General.Attack reports a Tsar use to the decision map this many times in a row, while
		/// other superweapon uses are reported once.
		/// </summary>
		public const int SEVERITY_OF_TSAR_USE_IN_DM = 10;
		
		public const float HUD_HIGHLIGHTING_COOLDOWN = 60f;
		public const float HUD_FIRSTSTRIKE_COOLDOWN = 15f;
		
		public const float AI_RESEARCH_SUPERWEAPON_PROBABILTY = 0.25f;
		public const float AI_BUILD_SUPERWEAPON_PROBABILITY = 0.25f;
		/// <summary>
		/// Rolled in General.Attack before using a held offensive superweapon, and in
		/// DefenseMinister.Arm before building one.
		/// </summary>
		public const float AI_USE_SUPERWEAPON_PROBABILITY = 0.25f;

		/// <summary>
		/// Starts each current value at its need, so the first shares come from the default needs.
		/// Those are 0.8, 0.7, 0.1, 0.1 and 0, which sum to 1.7 and give an arm share of about
		/// 0.47.
		/// </summary>
		public AISettings() {
			_armCurrent = ArmNeed; 
			_attackCurrent = AttackNeed;
			_expansionCurrent = ExpansionNeed;
			_researchCurrent = ResearchNeed;
			_disarmCurrent = DisarmNeed;
			Normalize();
		}
		
		/// <summary>
		/// Divides each current value by the sum of all five, so the shares add up to 1 within
		/// float rounding. If all five are zero, d is zero and each share becomes NaN under float
		/// division.
		/// </summary>
		public void Normalize() {
			float d = _armCurrent + _attackCurrent + _expansionCurrent + _researchCurrent + _disarmCurrent;
			
			_armNormalized =  _armCurrent / d;			
			_attackNormalized = _attackCurrent / d;			
			_expansionNormalized = _expansionCurrent / d;			
			_researchNormalized = _researchCurrent / d;
			_disarmNormalized = _disarmCurrent / d;
		}
		
		/// <summary>
		/// Applies exponential smoothing: with ArmCurrent at 1.0 and ArmNeed at 0.8, one call gives
		/// 1.0 + (0.8 - 1.0) * 0.15 = 0.97. Because each value is rounded to two decimals, a gap
		/// under about 0.033 stops moving: from 0.97 toward 0.96 the step gives 0.9685, which
		/// rounds back to 0.97.
		/// </summary>
		public void Recalculate() {
			_armCurrent += (ArmNeed - _armCurrent) * NEED_COOLDOWN;
			_armCurrent = (float) System.Math.Round(_armCurrent, 2);
			
			_attackCurrent += (AttackNeed - _attackCurrent) * NEED_COOLDOWN;
			_attackCurrent = (float) System.Math.Round(_attackCurrent , 2);
			
			_expansionCurrent += (ExpansionNeed - _expansionCurrent) * NEED_COOLDOWN;
			_expansionCurrent = (float) System.Math.Round(_expansionCurrent, 2);
			
			_researchCurrent += (ResearchNeed - _researchCurrent) * NEED_COOLDOWN;
			_researchCurrent = (float) System.Math.Round(_researchCurrent, 2);
			
			_disarmCurrent += (DisarmNeed - _disarmCurrent) * NEED_COOLDOWN;
			_disarmCurrent = (float) System.Math.Round(_disarmCurrent, 2);
			
			Normalize();
		}
		
		public float ArmNormalized { get { return _armNormalized; } }
		public float AttackNormalized { get { return _attackNormalized; } }
		public float ExpansionNormalized { get { return _expansionNormalized; } }
		public float ResearchNormalized { get { return _researchNormalized; } }
		public float DisarmNormalized { get { return _disarmNormalized; } }
		
		/// <summary>
		/// Each Current setter passes the value through Extensions.LimitToNeed, rounds it to two
		/// decimals and renormalizes right away. The agents set a drive to 1.0 this way when an
		/// action fails.
		/// </summary>
		public float ArmCurrent { 
			get { return _armCurrent; }
			set {
				_armCurrent = (float) System.Math.Round(Extensions.LimitToNeed(value), 2);
				Normalize();
			} 
		}
		public float AttackCurrent { 
			get { return _attackCurrent; } 
			set {
				_attackCurrent = (float) System.Math.Round(Extensions.LimitToNeed(value), 2);
				Normalize();
			} 
		}
		public float DisarmCurrent { 
			get { return _disarmCurrent; } 
			set {
				_disarmCurrent = (float) System.Math.Round(Extensions.LimitToNeed(value), 2);
				Normalize();
			} 
		}
		public float ExpansionCurrent { 
			get { return _expansionCurrent; } 
			set {
				_expansionCurrent = (float) System.Math.Round(Extensions.LimitToNeed(value), 2);
				Normalize();
			} 
		}
		public float ResearchCurrent { 
			get { return _researchCurrent; } 
			set {
				_researchCurrent = (float) System.Math.Round(Extensions.LimitToNeed(value), 2);
				Normalize();
			} 
		}
		
		/// <summary>
		/// Each Need setter clamps its value to [0,1], so 1.4 becomes 1 and -0.2 becomes 0. No
		/// renormalization happens here.
		/// </summary>
		public float ArmNeed { get { return _armNeed; } 
			set {
				if (value > 1) {
					value = 1;
				}
				if (value < 0) {
					value = 0;
				}
				_armNeed = value;
			} 
		}		

		public float AttackNeed { get { return _attackNeed; } 
			set {
				if (value > 1) {
					value = 1;
				}
				if (value < 0) {
					value = 0;
				}
				_attackNeed = value;
			} 
		}	

		public float ExpansionNeed { get { return _expansionNeed; } 
			set {
				if (value > 1) {
					value = 1;
				}
				if (value < 0) {
					value = 0;
				}
				_expansionNeed = value;
			} 
		}	

		public float ResearchNeed { get { return _researchNeed; } 
			set {
				if (value > 1) {
					value = 1;
				}
				if (value < 0) {
					value = 0;
				}
				_researchNeed = value;
			} 
		}	

		public float DisarmNeed { get { return _disarmNeed; } 
			set {
				if (value > 1) {
					value = 1;
				}
				if (value < 0) {
					value = 0;
				}
				_disarmNeed = value;
			} 
		}		
				
		/// <summary>
		/// These are the default needs. The fields are public, so writes made directly to them skip
		/// the clamp in the Need setters.
		/// </summary>
		public float _armNeed = 0.8f;
		public float _attackNeed = 0.7f;
		public float _expansionNeed = 0.1f;
		public float _researchNeed = 0.1f;
		
		/// <summary>
		/// Left at the float default of 0, so the disarm drive starts with no share.
		/// </summary>
		public float _disarmNeed;		
		
		private float _armCurrent;
		private float _armNormalized;

		private float _attackCurrent;
		private float _attackNormalized;

		private float _expansionCurrent;
		private float _expansionNormalized;

		private float _researchCurrent;
		private float _researchNormalized;

		private float _disarmCurrent;
		private float _disarmNormalized;
	}
}
