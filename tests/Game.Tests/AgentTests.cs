/*
 * Drives the computer players by hand: AISettings need shares, DefenseMinister and General orders,
 * the Subcommandante, OrderQueue and DecisionMap. Scenes name a human alliance, which Shell never
 * schedules. The tests build their own Subcommandantes and agents and drive them through Order,
 * which sets one Normal order and acts on it at once. The capacities after x fill the Cruise, IRBM
 * and ICBM slots in that order.
 */
using System.Linq;
using System.Text.RegularExpressions;
using AI;
using Models;
using Xunit;
using static Models.NationState.States;
using static Models.UsedAlliances.AllianceName;

public class AgentTests
{
	private static void Order(Agent agent, Order.OrderType type)
	{
		agent.SetOrder(new Order(type, AI.Order.OrderPrio.Normal));
		agent.Act();
	}

	/// <summary>
	/// Leaves one need of the five (arm, attack, expansion, research, disarm) at full, the others at zero.
	/// </summary>
	private static void OnlyNeed(AISettings settings, int need)
	{
		// Indexes are 0 arm, 1 attack, 2 expansion, 3 research and 4 disarm, so need 2 leaves
		// ExpansionNeed and ExpansionCurrent at 1 and every other need and current at 0.
		float[] v = new float[5];
		v[need] = 1;
		settings.ArmNeed = v[0]; settings.AttackNeed = v[1]; settings.ExpansionNeed = v[2]; settings.ResearchNeed = v[3]; settings.DisarmNeed = v[4];
		settings.ArmCurrent = 1;
		settings.AttackCurrent = v[1]; settings.ExpansionCurrent = v[2]; settings.ResearchCurrent = v[3]; settings.DisarmCurrent = v[4];
		settings.ArmCurrent = v[0];
	}

	[Fact]
	public void NeedsEaseTowardTheirTargetAndSharesAddUpToOne()
	{
		AISettings settings = new AISettings();
		settings.ArmNeed = 1f;
		settings.Recalculate();
		// One Recalculate moves Arm only part of the way to its need of 1.
		Assert.Equal(0.83f, settings.ArmCurrent);
		Assert.Equal(0.7f, settings.AttackCurrent);
		// A current set above 1 is held at 1. Each share is its current over the sum 0.83 + 1 +
		// 0.1 + 0.1 = 2.03, so Attack's share is about 0.493.
		settings.AttackCurrent = 2f;
		Assert.Equal(1f, settings.AttackCurrent);
		Assert.Equal(1f, settings.ArmNormalized + settings.AttackNormalized + settings.ExpansionNormalized + settings.ResearchNormalized + settings.DisarmNormalized, 3);
		Assert.Equal(1f / (0.83f + 1f + 0.1f + 0.1f), settings.AttackNormalized, 3);
	}

	[Fact]
	public void ArmBuildsCruiseMissilesUpToTheQuotaThenLongRangeRockets()
	{
		// Each nation has room for two Cruise, one IRBM and one ICBM, and the first Arm order sets
		// one of them building a single Cruise.
		var n = new Match().Nation("Lyon", WesternEurope, 0, 2, 1, 1).Nation("Nice", WesternEurope, 10, 2, 1, 1).Start(WesternEurope);
		DefenseMinister defenseMinister = new DefenseMinister(new Subcommandante(n[0].Alliance));
		Order(defenseMinister, AI.Order.OrderType.Arm);
		NationModel builder = n.Single(x => x.CurrentState == building);
		Assert.Equal(new[] {1, 0, 0}, builder.Arsenal.NumOfWeaponsToBuild);
		// The 0.3 s run passes the 0.2 s build, and the next Arm order then skips IRBM for ICBM.
		Match.Run(0.3f);
		Order(defenseMinister, AI.Order.OrderType.Arm);
		Assert.Equal(new[] {0, 0, 1}, n.Single(x => x.CurrentState == building).Arsenal.NumOfWeaponsToBuild);

		// With every slot at zero nothing can be built, so the test expects a raised expansion or
		// research current instead.
		n = new Match().Nation("Nantes", WesternEurope, 0, 0, 0, 0).Start(WesternEurope);
		Subcommandante subcommandante = new Subcommandante(n[0].Alliance);
		Order(new DefenseMinister(subcommandante), AI.Order.OrderType.Arm);
		Assert.Equal(active, n[0].CurrentState);
		Assert.True(subcommandante.SettingsFromAI.ExpansionCurrent == 1f || subcommandante.SettingsFromAI.ResearchCurrent == 1f);
	}

	[Fact]
	public void DisarmTakesASurplusCruiseMissileFirstThenTheLongestRange()
	{
		var n = new Match().Nation("Turin", WesternEurope, 0, 0, 1, 1).Nation("Genoa", WesternEurope, 10, 2, 0, 0).Start(WesternEurope);
		// This build starts without running the loop, so the run inside Match.Build finishes it
		// together with Genoa's Cruise.
		n[0].BuildRocket(null, Weapon.WeaponType.IRBM);
		Match.Build(Weapon.WeaponType.Cruise, n[1]);
		n[0].BuildRocket(null, Weapon.WeaponType.ICBM);
		Match.Build(Weapon.WeaponType.Cruise, n[1]);
		DefenseMinister defenseMinister = new DefenseMinister(new Subcommandante(n[0].Alliance));

		// Genoa's two Cruise are the surplus, so the first Disarm takes one of them; the second
		// Disarm takes Turin's ICBM, not its IRBM.
		Order(defenseMinister, AI.Order.OrderType.Disarm);
		Assert.Equal(disarming, n[1].CurrentState);
		Assert.Equal(new[] {1, 0, 0}, n[1].Arsenal.NumOfWeaponsToDebuild);
		Match.Run(0.3f);
		Order(defenseMinister, AI.Order.OrderType.Disarm);
		Assert.Equal(new[] {0, 0, 1}, n[0].Arsenal.NumOfWeaponsToDebuild);
	}

	[Fact]
	public void AttackFiresAtTheEnemyFromANationInReach()
	{
		var log = Match.Log();
		// Minsk is 60 from Oslo, within ICBM reach, and 61 from Bergen, past IRBM reach, so only
		// Oslo can fire.
		var n = new Match().Nation("Oslo", Brasil, 0, 0, 0, 1).Nation("Minsk", Kazakhstan, 60, 0, 0, 0).Nation("Bergen", Brasil, -1, 0, 1, 0).Start(Brasil);
		Match.Build(Weapon.WeaponType.ICBM, n[0]);
		Match.Build(Weapon.WeaponType.IRBM, n[2]);
		Subcommandante subcommandante = new Subcommandante(n[0].Alliance);
		General general = new General(subcommandante);
		Order(general, AI.Order.OrderType.Attack);
		Assert.Same(n[1], Match.Rockets().Single().targetNation);
		Assert.Contains("Brasil: Attack against Kazakhstan", log.ToString());

		// Oslo's one weapon is in flight and nothing else can fire, so the second Attack is
		// expected to push Arm to 1.
		subcommandante.SettingsFromAI.ArmCurrent = 0f;
		Order(general, AI.Order.OrderType.Attack);
		Assert.Equal(1f, subcommandante.SettingsFromAI.ArmCurrent);
	}

	private static NationModel[] DefenceScene()
	{
		// Sofia's IRBM goes at Athens, 45 away; Athens is nearer than Sparta both to Sofia and to
		// the target.
		var n = new Match().Nation("Athens", Israel, 0, 1, 0, 0).Nation("Sparta", Israel, 100, 1, 0, 0).Nation("Sofia", Iran, 45, 0, 1, 0).Start(Israel);
		Match.Build(Weapon.WeaponType.Cruise, n[0], n[1]);
		Match.Build(Weapon.WeaponType.IRBM, n[2]);
		n[2].RequestRocketLaunch(null, n[0].Position, n[0]);
		return n;
	}

	[Fact]
	public void DefendInterceptsTheRocketFromTheNearestCruiseArmedNation()
	{
		var n = DefenceScene();
		Order(new General(new Subcommandante(n[0].Alliance)), AI.Order.OrderType.Defend);
		Assert.True(Match.Rockets().Single().IsFlaggedForInterception);
		Assert.Equal(0, n[0].TotalRockets);
		Assert.Equal(1, n[1].TotalRockets);
		// A flagged rocket no longer counts as attacking Israel.
		Assert.Equal(0, RocketMap.Instance.NumRocketsAttacking(n[0].Alliance));
	}

	[Fact]
	public void AutoDefendInterceptsAWeaponOnce()
	{
		var n = DefenceScene();
		General general = new General(new Subcommandante(n[0].Alliance));
		NRocket rocket = Match.Rockets().Single();
		general.PlayerAutoDefend(n[1], rocket);
		// Sparta's call has already flagged the rocket, so Athens keeps its Cruise.
		general.PlayerAutoDefend(n[0], rocket);
		Assert.True(rocket.IsFlaggedForInterception);
		Assert.Equal(0, n[1].TotalRockets);
		Assert.Equal(1, n[0].TotalRockets);
	}

	[Fact]
	public void AFirstStrikeIsAnsweredByOneCounterStrike()
	{
		var n = new Match().Nation("Lima", USA, 0, 0, 1, 0).Nation("Quito", USA, 5, 0, 1, 0).Nation("Riga", Russia, 40, 0, 1, 0).Start(USA);
		Match.Build(Weapon.WeaponType.IRBM, n);
		AllianceModel usa = n[0].Alliance, russia = n[2].Alliance;
		Subcommandante victim = new Subcommandante(usa);
		Order(new General(new Subcommandante(russia)), AI.Order.OrderType.FirstStrike);
		Assert.Equal(1, RocketMap.Instance.NumRocketsAttacking(usa));
		Assert.Same(russia, victim.firstStrikeAttackingAlliance);

		General general = new General(victim);
		// Lima is 40 and Quito 35 from Riga, both within IRBM reach, so two rockets answer and the
		// record is cleared. The second call sends none, which leaves three rockets in all.
		general.CounterStrikeExec();
		Assert.Equal(2, RocketMap.Instance.NumRocketsAttacking(russia));
		Assert.Null(victim.firstStrikeAttackingAlliance);
		general.CounterStrikeExec();
		Assert.Equal(3, Match.Rockets().Length);
	}

	[Fact]
	public void TheStartJoinsTheNationsAndOnlyComputerAlliancesActOnTheirIntervals()
	{
		var log = Match.Log();
		// Two Brasil nations, so that a superweapon research (two minutes) leaves one free to act.
		var n = new Match().Nation("Lima", Brasil, 0).Nation("Quito", NOTSET, 10).Nation("Bogota", USA, 30).Nation("Cusco", Brasil, -10).Link(0, 1).Start(USA);
		Assert.Equal(new[] {active, idle, active, active}, n.Select(x => x.CurrentState));
		Assert.Null(n[1].Alliance);
		Assert.NotSame(n[0].Alliance, n[2].Alliance);
		// Start's step left the clock at 0.1 s, so this run stops at 0.9 s, before Brasil's first
		// turn. Over the next 60 s Brasil acts repeatedly, while USA, the human side, never acts.
		Match.Run(0.8f);
		Assert.DoesNotContain("Brasil: ", log.ToString());
		Match.Run(60);
		Assert.True(Regex.Matches(log.ToString(), "Brasil: ").Count > 1);
		Assert.DoesNotContain("USA: ", log.ToString());
	}

	[Fact]
	public void TheSubcommandanteActsByItsSharesAndStopsWithoutNations()
	{
		var n = new Match().Nation("Ankara", China, 0).Nation("Izmir", NOTSET, 10).Link(0, 1).Start(China);
		Subcommandante subcommandante = new Subcommandante(n[0].Alliance);
		// With only expansion wanted, Act takes Izmir, Ankara's one neighbour, and 0.3 s later
		// Izmir belongs to China.
		OnlyNeed(subcommandante.SettingsFromAI, 2);
		subcommandante.Act();
		Assert.Equal(getaquired, n[1].CurrentState);
		Match.Run(0.3f);
		Assert.Same(n[0].Alliance, n[1].Alliance);

		OnlyNeed(subcommandante.SettingsFromAI, 3);
		subcommandante.Act();
		Assert.Single(n, x => x.CurrentState == researching);
		Match.Run(0.3f);

		foreach (NationModel nation in n)
			while (!nation.WasDestroyed)
				nation.ReceiveDamage();
		// With every nation destroyed, Act clears DME, and that stops Shell's ActAfter from
		// rescheduling.
		subcommandante.Act();
		Assert.Null(subcommandante.DME);
	}

	[Fact]
	public void OrdersAreTakenHighFirstAndTheQueueIsBounded()
	{
		OrderQueue queue = new OrderQueue();
		queue.InsertOrder(new Order(AI.Order.OrderType.Arm, AI.Order.OrderPrio.Normal));
		queue.InsertOrder(new Order(AI.Order.OrderType.Attack, AI.Order.OrderPrio.High));
		queue.InsertOrder(new Order(AI.Order.OrderType.Disarm, AI.Order.OrderPrio.Normal));
		queue.InsertOrder(new Order(AI.Order.OrderType.Defend, AI.Order.OrderPrio.High));
		// High orders leave first, in insertion order, and then Normal ones. Of the four orders
		// only three come back; Disarm, the last Normal one, does not.
		Assert.Equal(AI.Order.OrderType.Attack, queue.GetNextOrder().Type);
		Assert.Equal(AI.Order.OrderType.Defend, queue.GetNextOrder().Type);
		Assert.Equal(AI.Order.OrderType.Arm, queue.GetNextOrder().Type);
		Assert.Null(queue.GetNextOrder());
	}

	[Fact]
	public void TheDecisionMapPicksTheNearestNationOfAnEnemyWithNations()
	{
		var n = new Match().Nation("Hanoi", China, 0).Nation("Manila", Australia, 90).Nation("Taipei", Australia, 30).Start(China);
		// With null, Taipei at 30 beats Manila at 90. Naming China, Australia's pick is Hanoi.
		// Once China has lost its only nation, no enemy has nations left and the result is null.
		Assert.Same(n[2], DecisionMap.Instance.GetEnemyNationToAttack(n[0].Alliance, null));
		Assert.Same(n[0], DecisionMap.Instance.GetEnemyNationToAttack(n[2].Alliance, n[0].Alliance));
		n[0].Alliance.LooseNation(n[0]);
		Assert.Null(DecisionMap.Instance.GetEnemyNationToAttack(n[2].Alliance, null));
	}
}
