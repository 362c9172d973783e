/*
 * Tests rocket launches, interceptors, quick defence and the RocketMap registry through the Match
 * harness. Each test places nations by alliance and position and gives them weapons with
 * Match.Build. It then launches rockets and either checks flags straight away or runs simulated
 * time to check impact results, such as health dropping from 6 to 5 after one hit.
 */
using System.Linq;
using AI;
using Models;
using Xunit;
using static Models.NationState.States;
using static Models.UsedAlliances.AllianceName;

public class WeaponTests
{
	[Fact]
	public void ALaunchedRocketHitsItsTargetAndTheNationCoolsDown()
	{
		var match = new Match().Nation("Accra", SouthAfrica, 0).Nation("Lagos", NOTSET, 40);
		var n = match.Start(SouthAfrica);
		// With no weapon built the launch fails and creates no rocket.
		Assert.False(n[0].RequestRocketLaunch(null, n[1].Position, n[1]));
		Assert.Empty(Match.Rockets());

		Match.Build(Weapon.WeaponType.IRBM, n[0]);
		// One launch empties the single IRBM, puts the launcher into cooldown and raises the
		// attack warning on the target's view.
		Assert.True(n[0].RequestRocketLaunch(null, n[1].Position, n[1]));
		Assert.Equal(0, n[0].TotalRockets);
		Assert.Equal(cooldown, n[0].CurrentState);
		Assert.True(match.View(1).attackWarning);
		NRocket rocket = Match.Rockets().Single();
		Assert.Same(n[1], rocket.targetNation);

		Match.Run(5.1f);
		Assert.False(rocket);
		Assert.Equal(5, n[1].Health);
		// After 30.1 seconds in total the launcher is expected to be active again, so the cooldown
		// ends within that time.
		Match.Run(25f);
		Assert.Equal(active, n[0].CurrentState);
	}

	[Fact]
	public void AnInterceptorSpendsACruiseMissileAndDestroysTheRocket()
	{
		var n = new Match().Nation("Bonn", WesternEurope, 0).Nation("Gdansk", WesternEurope, 5).Nation("Vilnius", Russia, 40).Start(WesternEurope);
		Match.Build(Weapon.WeaponType.IRBM, n[0], n[1]);
		Match.Build(Weapon.WeaponType.Cruise, n[2]);
		n[0].RequestRocketLaunch(null, n[2].Position, n[2]);
		n[1].RequestRocketLaunch(null, n[2].Position, n[2]);
		NRocket[] rockets = Match.Rockets();

		// The first interception spends Vilnius's only cruise missile. The second request then
		// fails and leaves its rocket unflagged.
		n[2].RequestInterceptorLaunch(null, rockets[0]);
		Assert.True(rockets[0].IsFlaggedForInterception);
		Assert.Equal(0, n[2].TotalRockets);
		n[2].RequestInterceptorLaunch(null, rockets[1]);
		Assert.False(rockets[1].IsFlaggedForInterception);

		// The intercepted rocket is gone by 2.6 seconds. The other hits by 5.1 seconds, leaving
		// health 5 after exactly one hit.
		Match.Run(2.6f);
		Assert.False(rockets[0]);
		Match.Run(2.5f);
		Assert.Equal(5, n[2].Health);
	}

	[Fact]
	public void QuickDefenceInterceptsTheNearestThreatToTheAlliance()
	{
		var n = new Match().Nation("Dallas", USA, 0, 2, 0, 0).Nation("Monterrey", NOTSET, -20).Nation("Havana", Russia, 45).Nation("Merida", Russia, 20)
			.Start(USA);
		Assert.False(n[0].CheckForEnemyRocket());
		// Dallas gets two cruise missiles, one from BuildRocket and one from Match.Build, enough
		// for the two quick defences below.
		n[0].BuildRocket(null, Weapon.WeaponType.Cruise);
		Match.Build(Weapon.WeaponType.IRBM, n[2], n[3]);
		Match.Build(Weapon.WeaponType.Cruise, n[0]);
		n[2].RequestRocketLaunch(null, n[0].Position, n[0]);
		n[3].RequestRocketLaunch(null, n[1].Position, n[1]);
		NRocket[] rockets = Match.Rockets();
		Assert.True(n[0].CheckForEnemyRocket());

		Match.Run(0.5f);
		// The first quick defence flags only the rocket aimed at Dallas. The second takes the
		// remaining rocket, after which no unflagged enemy rocket is reported.
		n[0].RequestQuickDefend();
		Assert.True(rockets[0].IsFlaggedForInterception);
		Assert.False(rockets[1].IsFlaggedForInterception);
		Assert.True(n[0].CheckForEnemyRocket());
		n[0].RequestQuickDefend();
		Assert.True(rockets[1].IsFlaggedForInterception);
		Assert.False(n[0].CheckForEnemyRocket());
	}

	[Fact]
	public void TheRocketMapKnowsTheRocketsHeadedForAnAlliance()
	{
		var n = new Match().Nation("Paris", WesternEurope, 0).Nation("Lille", WesternEurope, 15).Nation("Kursk", Russia, 40).Nation("Tula", Russia, 52)
			.Start(WesternEurope);
		AllianceModel russia = n[2].Alliance;
		Match.Build(Weapon.WeaponType.IRBM, n[0], n[1]);
		n[0].RequestRocketLaunch(null, n[2].Position, n[2]);
		n[1].RequestRocketLaunch(null, n[3].Position, n[3]);
		NRocket[] rockets = Match.Rockets();
		// Both launches target Russian nations, so the map counts two rockets against Russia and
		// none against Western Europe. rockets[1] is reported as nearest.
		Assert.Equal(2, RocketMap.Instance.NumRocketsAttacking(russia));
		Assert.Equal(0, RocketMap.Instance.NumRocketsAttacking(n[0].Alliance));
		Assert.Same(rockets[1], RocketMap.Instance.GetNearestRocket(russia).ReturnRocket);

		// Once rockets[1] is removed from the map, rockets[0] becomes nearest. After impact the
		// count is 0 and no nearest rocket remains.
		RocketMap.Instance.RemoveRocket(rockets[1]);
		Assert.Same(rockets[0], RocketMap.Instance.GetNearestRocket(russia).ReturnRocket);
		Match.Run(5.1f);
		Assert.Equal(0, RocketMap.Instance.NumRocketsAttacking(russia));
		Assert.Null(RocketMap.Instance.GetNearestRocket(russia));
	}
}
