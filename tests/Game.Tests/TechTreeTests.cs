/*
 * Exercises tech tree research and superweapons through the Match harness. Each test builds
 * nations with a name, an alliance and a position, then starts the match for one alliance. It then
 * researches a branch, or sets a superweapon state directly, and advances simulated time with
 * Match.Run before it asserts. The AI superweapon tests share one Subcommandante between the
 * DefenseMinister and the General they create, so the tech tree state they change is the same one
 * the test checks.
 */
using System.Linq;
using UnityEngine;
using AI;
using Models;
using Xunit;
using static Models.UsedAlliances.AllianceName;

public class TechTreeTests
{
	/// <summary>
	/// Research is started with a null first argument, then 0.3 seconds are run so the result takes
	/// effect before the caller asserts anything.
	/// </summary>
	private static void Research(NationModel nation, TechTree.Branches branch)
	{
		nation.Research(null, branch);
		Match.Run(0.3f);
	}

	[Fact]
	public void CapacityAndHealthUpgradesReachEveryNation()
	{
		// Both nations are in the USA alliance, so research by n[0] is expected to reach n[1] as
		// well. After one ICBM, n[1] can't build another until the capacity upgrade raises its
		// maximum to 6.
		var n = new Match().Nation("Quebec", USA, 0).Nation("Ottawa", USA, 10).Start(USA);
		Match.Build(Weapon.WeaponType.ICBM, n[1]);
		Assert.False(n[1].CanBuildRocketOfType(Weapon.WeaponType.ICBM));
		Research(n[0], TechTree.Branches.CAPACITYUPGRADE);
		Assert.Equal(6, n[1].Arsenal.MaxRocketCapacity);
		Assert.True(n[1].CanBuildRocketOfType(Weapon.WeaponType.ICBM));

		// n[1] is damaged before the health upgrade. The test expects it to stay one below
		// MAX_HEALTH while n[0] reaches the maximum, so the upgrade doesn't undo earlier damage.
		n[1].ReceiveDamage();
		Research(n[0], TechTree.Branches.HEALTHUPGRADE);
		Assert.Equal(AISettings.MAX_HEALTH, n[0].Health);
		Assert.Equal(AISettings.MAX_HEALTH - 1, n[1].Health);
	}

	[Fact]
	public void WeaponUpgradesExtendReachSpeedAndBuilds()
	{
		// Cuba sits at 80 in no alliance, as a target that the later launch test expects to be out
		// of reach at first.
		var match = new Match().Nation("Halifax", USA, 0, 2, 1, 1).Nation("Calgary", USA, 10, 2, 1, 1).Nation("Cuba", NOTSET, 80);
		var n = match.Start(USA);
		// The weapon display is unlocked before research so the test can check that view 1 shows
		// the weapon bar once dual cruise building is researched.
		n[0].Alliance.GetPlayer().IsWeaponDisplayUnlocked = true;
		Research(n[0], TechTree.Branches.DUALCRUISEBUILD);
		Assert.True(match.View(1).weaponBarShown);
		// With dual cruise building researched by the ally, one build call gives n[1] two cruise
		// missiles.
		Match.Build(Weapon.WeaponType.Cruise, n[1]);
		Assert.Equal(2, n[1].NumWeaponsOfType(Weapon.WeaponType.Cruise));

		Match.Build(Weapon.WeaponType.ICBM, n[0]);
		// Before the ICBM and cruise upgrades this launch at 80 fails. After both upgrades, reach
		// and launch succeed.
		Assert.False(n[0].RequestRocketLaunch(null, n[2].Position, n[2]));
		Research(n[0], TechTree.Branches.ICBMUPGRADE);
		Research(n[0], TechTree.Branches.CRUISEUPGRADE);
		Assert.True(n[0].CanReachLocation(n[2].Position));
		Assert.True(n[0].RequestRocketLaunch(null, n[2].Position, n[2]));

		NRocket rocket = Match.Rockets().Single();
		// The ally intercepts the rocket, so Cuba keeps health 6 after the extra 3 seconds.
		n[1].RequestInterceptorLaunch(null, rocket);
		Match.Run(1.4f);
		Assert.False(rocket);
		Match.Run(3f);
		Assert.Equal(6, n[2].Health);
	}

	[Fact]
	public void ASuperweaponIsBuiltByTheDefenseMinisterAndUsedByTheGeneral()
	{
		// Tehran is 200 away and has no weapons, so only the superweapon can destroy it.
		var n = new Match().Nation("Madrid", WesternEurope, 0, 20, 20, 20).Nation("Tehran", Iran, 200, 0, 0, 0).Start(WesternEurope);
		AllianceModel alliance = n[0].Alliance;
		TechTree techTree = alliance.GetTechTree();
		Subcommandante subcommandante = new Subcommandante(alliance);
		DefenseMinister defenseMinister = new DefenseMinister(subcommandante);
		General general = new General(subcommandante);
		// TSAR is marked researched directly, which should make the superweapon buildable.
		techTree.OnResearched(TechTree.Branches.TSAR);
		Assert.Equal(TechTreeSuperWeapon.WeaponStates.CanBuild, techTree.SuperWeapon.WeaponState);

		// Arm orders repeat, with 0.3 seconds run each time, until the state leaves CanBuild. The
		// loop stops after 50 tries so a stuck state fails the test instead of hanging.
		for (int i = 0; i < 50 && techTree.SuperWeapon.WeaponState == TechTreeSuperWeapon.WeaponStates.CanBuild; i++) {
			defenseMinister.SetOrder(new Order(Order.OrderType.Arm, Order.OrderPrio.Normal));
			defenseMinister.Act();
			Match.Run(0.3f);
		}
		Assert.Equal(TechTreeSuperWeapon.WeaponStates.Building, techTree.SuperWeapon.WeaponState);
		// Running exactly the configured TSAR build time is expected to move the weapon to CanUse.
		Match.Run(AISettings.TIME_TO_BUILD_SUPERWEAPON[SuperWeaponTypes.TSAR]);
		Assert.Equal(TechTreeSuperWeapon.WeaponStates.CanUse, techTree.SuperWeapon.WeaponState);

		// No time is run between Attack orders, so the strike has to take effect within Act.
		for (int i = 0; i < 50 && !n[1].WasDestroyed; i++) {
			general.SetOrder(new Order(Order.OrderType.Attack, Order.OrderPrio.Normal));
			general.Act();
		}
		Assert.True(n[1].WasDestroyed);
		// After use the superweapon drops back to NotResearched, and the DME hostile draw count
		// equals the configured severity for TSAR use.
		Assert.Equal(TechTreeSuperWeapon.WeaponStates.NotResearched, techTree.SuperWeapon.WeaponState);
		Assert.Equal(AISettings.SEVERITY_OF_TSAR_USE_IN_DM, subcommandante.DME.NumHostileDraws);
	}

	[Fact]
	public void CobaltAndTheStealthBomberStrikeTheEnemy()
	{
		var n = new Match().Nation("Rome", WesternEurope, 0).Nation("Milan", WesternEurope, 30).Nation("Zagreb", Russia, 60).Start(WesternEurope);
		TechTree techTree = n[0].Alliance.GetTechTree();
		Subcommandante subcommandante = new Subcommandante(n[0].Alliance);
		// Cobalt is made usable without research. A request against Zagreb switches that nation
		// straight into the cobalt state.
		techTree.SetSuperWeaponState(SuperWeaponTypes.COBALT, TechTreeSuperWeapon.WeaponStates.CanUse);
		subcommandante.RequestSuperWeapon(n[2].Position, n[2], n[0].Alliance);
		Assert.Equal(NationState.States.cobalt, n[2].CurrentState);

		// The log is captured before the General acts so the stealth decision can be checked
		// afterwards.
		var log = Match.Log();
		General general = new General(subcommandante);
		techTree.SetSuperWeaponState(SuperWeaponTypes.STEALTHBOMBER, TechTreeSuperWeapon.WeaponStates.CanUse);
		// Attack orders repeat until an object tagged air exists, capped at 50 tries.
		for (int i = 0; i < 50 && GameObject.FindGameObjectsWithTag("air").Length == 0; i++) {
			general.SetOrder(new Order(Order.OrderType.Attack, Order.OrderPrio.Normal));
			general.Act();
		}
		Assert.Contains("WesternEurope: StealthUse against Russia", log.ToString());
		StealthBomber bomber = GameObject.FindGameObjectsWithTag("air").Single().GetComponent<StealthBomber>();
		// The bomber is launched from Milan, not from Rome, whose alliance requested it.
		Assert.Same(n[1], bomber.firingNation);
		// The bomber is expected to be cloaked at 2.4 seconds, visible by 2.6, and gone by 5.1,
		// leaving Zagreb at health 5 after one hit.
		Match.Run(2.4f);
		Assert.True(bomber.cloacked);
		Match.Run(0.2f);
		Assert.False(bomber.cloacked);
		Match.Run(2.5f);
		Assert.False(bomber);
		Assert.Equal(5, n[2].Health);
	}

	[Fact]
	public void TheIronDomeKeepsRocketsFromDoingDamage()
	{
		var n = new Match().Nation("Haifa", Israel, 0).Nation("Riga", Russia, 40, 0, 1, 0).Start(Israel);
		var log = Match.Log();
		TechTree techTree = n[0].Alliance.GetTechTree();
		Subcommandante subcommandante = new Subcommandante(n[0].Alliance);
		General general = new General(subcommandante);
		techTree.SetSuperWeaponState(SuperWeaponTypes.IRONDOME, TechTreeSuperWeapon.WeaponStates.CanUse);
		// Making Iron Dome usable is enough for the General to report a defensive superweapon.
		Assert.True(general.HasDefensiveSuperWeapon);

		Match.Build(Weapon.WeaponType.IRBM, n[1]);
		n[1].RequestRocketLaunch(null, n[0].Position, n[0]);
		// A high priority Defend order with an incoming IRBM triggers the Iron Dome. The dome uses
		// up the superweapon state, and Haifa keeps health 6 after the rocket's flight time.
		general.SetOrder(new Order(Order.OrderType.Defend, Order.OrderPrio.High));
		general.Act();
		Assert.Contains("Deploying an Iron Dome", log.ToString());
		Assert.Equal(TechTreeSuperWeapon.WeaponStates.NotResearched, techTree.SuperWeapon.WeaponState);
		Match.Run(5.1f);
		Assert.Equal(6, n[0].Health);
	}
}
