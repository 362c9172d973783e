/*
 * Checks alliance membership: nations joining and leaving, the one-time claim of each alliance
 * name, and continent conquest recorded through UnlockManager. Match.Log captures the console so
 * the tests can read the game's log.
 */
using System.Text.RegularExpressions;
using Models;
using Xunit;
using static Models.NationState.States;
using static Models.UsedAlliances.AllianceName;

public class AllianceTests
{
	[Fact]
	public void JoiningActivatesTheNationAndRegistersItOnceWithTheRelay()
	{
		var match = new Match().Nation("Sydney", Australia, 0).Nation("Perth", NOTSET, 20).Link(0, 1);
		var n = match.Start(Australia);
		var log = Match.Log();
		// Adding the same nation a second time leaves the count at two.
		n[0].Alliance.AddNation(n[1]);
		n[0].Alliance.AddNation(n[1]);
		Assert.Equal(active, n[1].CurrentState);
		Assert.Contains(match.View(0), n[1].AllNeighbors);
		Assert.Equal(2, n[0].Alliance.Nations.Count);

		// One warning gives exactly one alert line, though Perth was added twice.
		n[1].ReceiveAttackWarning(null);
		Assert.Single(Regex.Matches(log.ToString(), "Alert: A strike is coming"));
		Assert.True(match.View(1).attackWarning);

		n[0].Alliance.GetPlayer().IsWeaponDisplayUnlocked = true;
		n[0].Alliance.Setup();
		Assert.True(match.View(0).weaponBarShown && match.View(1).weaponBarShown);
	}

	[Fact]
	public void LeavingMakesTheNationIdleUnlessDestroyed()
	{
		var n = new Match().Nation("Oslo", Russia, 0).Nation("Bergen", Russia, 10).Nation("Tromso", Russia, 20).Start(Russia);
		n[0].FlaggedForHighlighting = true;
		n[0].RemoveAlliance();
		Assert.Equal(idle, n[0].CurrentState);
		Assert.Null(n[0].Alliance);
		Assert.False(n[0].FlaggedForHighlighting);

		// A nation under cobalt keeps that state when it leaves its alliance and turns idle 0.2 s
		// later.
		n[1].CobaltHit();
		n[1].RemoveAlliance();
		Assert.Equal(cobalt, n[1].CurrentState);
		Match.Run(0.2f);
		Assert.Equal(idle, n[1].CurrentState);

		// Six hits take the starting health of 6 to zero, so Tromso leaves destroyed rather than
		// idle.
		for (int i = 0; i < 6; i++)
			n[2].ReceiveDamage();
		n[2].RemoveAlliance();
		Assert.Equal(destroyed, n[2].CurrentState);
	}

	[Fact]
	public void EachAllianceNameIsClaimedOnce()
	{
		var n = new Match().Nation("Kyiv", Russia, 0).Nation("Omsk", Russia, 10).Start(Russia);
		Assert.Same(n[0].Alliance, n[1].Alliance);
		Assert.Equal(2, n[0].Alliance.Nations.Count);

		UsedAlliances used = UsedAlliances.GetInstance();
		// Start already claimed Russia, while Israel is still free; after Reset, Russia can be
		// claimed again.
		Assert.False(used.UseAlliance(Russia));
		Assert.True(used.UseAlliance(Israel));
		used.Reset();
		Assert.True(used.UseAlliance(Russia));
	}

	[Fact]
	public void AContinentIsConqueredOnceAllItsNationsAreTaken()
	{
		var n = new Match().Nation("Anchorage", USA, 0).Nation("Juneau", NOTSET, 20).Nation("Whitehorse", NOTSET, 40)
			.Link(0, 1).Link(1, 2).Start(USA);
		var log = Match.Log();
		const string continent = "Anchorage, Juneau, Whitehorse";
		// Whitehorse is still neutral, so the walk through the neighbours stops at it and nothing
		// is recorded.
		n[0].ExpandTo(null, n[1]);
		Match.Run(0.3f);
		Assert.DoesNotContain(continent, UnlockManager.Instance.ConqueredContinents);

		n[1].ExpandTo(null, n[2]);
		Match.Run(0.3f);
		Assert.Contains(continent, UnlockManager.Instance.ConqueredContinents);
		// Checking again adds nothing, so the conquest is logged only once.
		UnlockManager.Instance.CheckContinentConquer(n[2]);
		Assert.Single(Regex.Matches(log.ToString(), "USA has conquered the continent of " + continent));
	}
}
