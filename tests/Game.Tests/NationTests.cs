/*
 * Checks single nations: build and disarm, expansion, research, damage, cobalt, selection
 * highlights, materials, weapon reach and reset. Nations stand on the x axis with a starting
 * health of 6. Match sets 0.2 s timers, so a 0.3 s run finishes one task.
 */
using UnityEngine;
using AI;
using Models;
using Xunit;
using static Models.NationState.States;
using static Models.UsedAlliances.AllianceName;

public class NationTests
{
	/// <summary>
	/// A point that lies distance units along x from the nation.
	/// </summary>
	private static Vector3 At(NationModel nation, float distance)
	{
		return nation.Position + new Vector3(distance, 0, 0);
	}

	[Fact]
	public void BuildAndDisarmChangeTheArsenalWhenTheirTimeIsUp()
	{
		NationModel usa = new Match().Nation("Washington", USA, 0, 2, 1, 1).Start(USA)[0];
		var log = Match.Log();

		usa.BuildRocket(null, Weapon.WeaponType.Cruise);
		Assert.Equal(building, usa.CurrentState);
		// Nothing is added until the build time has passed.
		Assert.Equal(0, usa.TotalRockets);
		Match.Run(0.3f);
		Assert.Equal(1, usa.NumWeaponsOfType(Weapon.WeaponType.Cruise));
		Assert.Equal(active, usa.CurrentState);

		usa.DisarmRocket(null, Weapon.WeaponType.Cruise);
		Assert.Equal(disarming, usa.CurrentState);
		Match.Run(0.3f);
		Assert.Equal(0, usa.TotalRockets);
		Assert.Equal(active, usa.CurrentState);
		Assert.Contains("Alert: USA has reduced its arsenal.", log.ToString());
	}

	[Fact]
	public void ExpansionTakesIdleAndDestroyedNeighboursOnly()
	{
		var n = new Match().Nation("Seattle", USA, 0).Nation("Vancouver", NOTSET, 20).Nation("Portland", USA, -20).Nation("Boise", NOTSET, -40)
			.Link(0, 1).Link(0, 2).Link(2, 3).Start(USA);
		n[0].ExpandTo(null, n[1]);
		Assert.Equal(aquiring, n[0].CurrentState);
		Assert.Equal(getaquired, n[1].CurrentState);
		Match.Run(0.3f);
		Assert.Same(n[0].Alliance, n[1].Alliance);
		Assert.Contains(n[1], n[0].Alliance.Nations);
		Assert.Equal(active, n[1].CurrentState);
		Assert.Equal(active, n[0].CurrentState);
		Assert.Equal(1, n[0].NumExpansions);

		// Six hits destroy Boise; Portland then takes it by expansion, and NationHealth restores
		// its full 6.
		for (int i = 0; i < 6; i++)
			n[3].ReceiveDamage();
		n[2].ExpandTo(null, n[3]);
		Match.Run(0.3f);
		Assert.Equal(active, n[3].CurrentState);
		Assert.Equal(6, n[3].Health);

		// Portland already belongs to USA, so nothing starts and the count stays at 1.
		n[0].ExpandTo(null, n[2]);
		Assert.Equal(active, n[0].CurrentState);
		Assert.Equal(1, n[0].NumExpansions);
	}

	[Fact]
	public void ResearchGivesTheUpgradeAndReleasesSuperweaponBranches()
	{
		NationModel usa = new Match().Nation("Denver", USA, 0).Start(USA)[0];
		TechTree techTree = usa.Alliance.GetTechTree();
		usa.Research(null, TechTree.Branches.CAPACITYUPGRADE);
		Assert.Equal(researching, usa.CurrentState);
		Assert.True(techTree.IsLocked(TechTree.Branches.CAPACITYUPGRADE));
		Match.Run(0.3f);
		Assert.True(techTree.Capacityupgrade);
		// A researched upgrade keeps its branch locked, so it cannot be researched again.
		Assert.True(techTree.IsLocked(TechTree.Branches.CAPACITYUPGRADE));
		Assert.Equal(active, usa.CurrentState);

		usa.Research(null, TechTree.Branches.TSAR);
		// The extra 0.1 s adds one more step past the superweapon's research time.
		Match.Run(AISettings.TIME_TO_RESEARCH_SUPERWEAPON[SuperWeaponTypes.TSAR] + 0.1f);
		Assert.False(techTree.IsLocked(TechTree.Branches.TSAR));
		Assert.Equal(SuperWeaponTypes.TSAR, techTree.SuperWeapon.WeaponType);
		Assert.Equal(TechTreeSuperWeapon.WeaponStates.CanBuild, techTree.SuperWeapon.WeaponState);
	}

	[Fact]
	public void DamageDestroysTheNationAtZeroAndStopsWhatItDoes()
	{
		var match = new Match().Nation("Austin", USA, 0).Nation("Dallas", USA, 10);
		NationModel usa = match.Start(USA)[0];
		AllianceModel alliance = usa.Alliance;
		for (int i = 0; i < 5; i++)
			usa.ReceiveDamage();
		// Five hits take the starting 6 down to 1, and the nation stays active.
		Assert.Equal(1, usa.Health);
		Assert.Equal(active, usa.CurrentState);

		// Destroying a researching nation ends its research: the branch is free again and the
		// progress bar is off. The nation leaves Nations yet still names its alliance.
		usa.Research(null, TechTree.Branches.HEALTHUPGRADE);
		usa.ReceiveDamage();
		Assert.Equal(destroyed, usa.CurrentState);
		Assert.False(alliance.GetTechTree().IsLocked(TechTree.Branches.HEALTHUPGRADE));
		Assert.False(match.View(0).progressBarActive);
		Assert.Same(GraphicsManager.Instance.NationDestroy, match.View(0).nationMaterial);
		Assert.Same(GraphicsManager.Instance.OverlayDestroyed, match.View(0).overlayMaterial);
		Assert.DoesNotContain(usa, alliance.Nations);
		Assert.Same(alliance, usa.Alliance);

		// After the research time has passed no upgrade arrives, and a further hit leaves Health
		// at 0.
		Match.Run(0.3f);
		usa.ReceiveDamage();
		Assert.Equal(0, usa.Health);
		Assert.False(alliance.GetTechTree().Healthupgrade);
	}

	[Fact]
	public void CobaltEndsInTheStateTheNationHadOrDestroyed()
	{
		var match = new Match().Nation("Miami", USA, 0).Nation("Tampa", USA, 10).Nation("Nassau", NOTSET, 20).Nation("Orlando", USA, 15).Link(1, 2).Link(3, 2);
		var n = match.Start(USA);
		// When cobalt hits, Miami is doing nothing, Tampa is building and Orlando is expanding;
		// once the cobalt ends, each of them is active again.
		n[0].CobaltHit();
		n[1].BuildRocket(null, Weapon.WeaponType.Cruise);
		n[1].CobaltHit();
		n[3].ExpandTo(null, n[2]);
		n[3].CobaltHit();
		Assert.Equal(cobalt, n[0].CurrentState);
		Assert.Same(GraphicsManager.Instance.OverlayCobalt, match.View(0).overlayMaterial);
		Match.Run(AISettings.COBALT_DURATION + 0.1f);
		Assert.Equal(active, n[0].CurrentState);
		Assert.Null(match.View(0).overlayMaterial);
		Assert.Equal(active, n[1].CurrentState);
		Assert.Equal(active, n[3].CurrentState);

		// Cobalt during an expansion leaves Nassau neutral.
		n[1].ExpandTo(null, n[2]);
		n[1].CobaltHit();
		Match.Run(0.3f);
		Assert.Equal(idle, n[2].CurrentState);
		// Tampa's health runs out under cobalt, yet it stays listed until the cobalt state ends;
		// then it is destroyed and dropped.
		for (int i = 0; i < 6; i++)
			n[1].ReceiveDamage();
		Assert.Contains(n[1], n[0].Alliance.Nations);
		Match.Run(0.2f);
		Assert.Equal(destroyed, n[1].CurrentState);
		Assert.DoesNotContain(n[1], n[0].Alliance.Nations);
	}

	[Fact]
	public void SelectionHighlightsTheNeighboursThatCanBeTaken()
	{
		var match = new Match().Nation("Chicago", USA, 0).Nation("Detroit", USA, 10).Nation("Toronto", NOTSET, 20).Nation("Havana", NOTSET, -20)
			.Link(0, 1).Link(0, 2).Link(0, 3);
		var n = match.Start(USA);
		n[0].Select();
		Assert.Same(GraphicsManager.Instance.OverlayHighlight, match.View(0).overlayMaterial);
		// Chicago has neutral neighbours to take, while Detroit's only neighbour, Chicago, is
		// allied.
		Assert.True(n[0].CanExpand);
		Assert.False(n[1].CanExpand);

		n[3].CobaltHit();
		for (int i = 0; i < 6; i++)
			n[1].ReceiveDamage();
		// Havana, under cobalt, is not highlighted. Destroyed Detroit and idle Toronto are
		// highlighted, and Chicago itself is not.
		Assert.True(n[0].HighlightNeighbors());
		Assert.False(n[0].FlaggedForHighlighting);
		Assert.True(n[1].FlaggedForHighlighting);
		Assert.True(n[2].FlaggedForHighlighting);
		Assert.False(n[3].FlaggedForHighlighting);

		n[0].DeselectWithNeighbors();
		Assert.False(n[1].FlaggedForHighlighting || n[2].FlaggedForHighlighting);
		Assert.Same(GraphicsManager.Instance.OverlayDestroyed, match.View(1).overlayMaterial);

		n[0].SetOutlineActive();
		Assert.True(match.View(0).outline);
		n[0].SetOutlineInactive();
		Assert.False(match.View(0).outline);
	}

	[Fact]
	public void MaterialsFollowStateAndAlliance()
	{
		var match = new Match().Nation("Boston", USA, 0).Nation("Moscow", Russia, 50).Nation("Lima", NOTSET, 90);
		var n = match.Start(USA);
		IGraphicsManager graphics = GraphicsManager.Instance;
		Assert.Same(graphics.NationNeutral(n[0].Alliance), match.View(0).nationMaterial);
		Assert.Same(graphics.NationNeutral(null), match.View(2).nationMaterial);

		n[0].BuildRocket(null, Weapon.WeaponType.ICBM);
		Assert.Same(graphics.NationBusy(n[0].Alliance), match.View(0).nationMaterial);
		// Russia's player has not unlocked the weapon display, and its build keeps the neutral
		// material. Once the display is unlocked, its research shows the busy material.
		n[1].BuildRocket(null, Weapon.WeaponType.ICBM);
		Assert.Same(graphics.NationNeutral(n[1].Alliance), match.View(1).nationMaterial);
		Match.Run(0.3f);

		n[1].Alliance.GetPlayer().IsWeaponDisplayUnlocked = true;
		n[1].Research(null, TechTree.Branches.ICBMUPGRADE);
		Assert.Same(graphics.NationBusy(n[1].Alliance), match.View(1).nationMaterial);
	}

	[Fact]
	public void ReachFollowsTheWeaponsHeldAndTheirBands()
	{
		var n = new Match().Nation("Cairo", USA, 0).Nation("Rabat", USA, 200).Nation("Tunis", USA, 400).Start(USA);
		// These two builds finish inside Match.Build's 0.3 s, so each nation holds one weapon of
		// its own type.
		n[0].BuildRocket(null, Weapon.WeaponType.Cruise);
		n[1].BuildRocket(null, Weapon.WeaponType.IRBM);
		Match.Build(Weapon.WeaponType.ICBM, n[2]);

		// Cruise attacks at 30 but not at 40, nor at 5, which it can still reach. IRBM attacks at
		// 40 but not at 60, and ICBM at 60 but not at 80.
		Assert.True(n[0].CheckAttackPossibility(At(n[0], 30)));
		Assert.False(n[0].CheckAttackPossibility(At(n[0], 40)));
		Assert.False(n[0].CheckAttackPossibility(At(n[0], 5)));
		Assert.True(n[0].CanReachLocation(At(n[0], 5)));
		Assert.True(n[1].CheckAttackPossibility(At(n[1], 40)));
		Assert.False(n[1].CheckAttackPossibility(At(n[1], 60)));
		Assert.False(n[1].CanReachLocation(At(n[1], 60)));
		Assert.True(n[2].CheckAttackPossibility(At(n[2], 60)));
		Assert.False(n[2].CheckAttackPossibility(At(n[2], 80)));
		Assert.False(n[2].CanReachLocation(At(n[2], 80)));
	}

	[Fact]
	public void ResetTakesTheNationOutOfItsAllianceAndClearsItsView()
	{
		var match = new Match().Nation("Phoenix", USA, 0);
		NationModel usa = match.Start(USA)[0];
		usa.Alliance.GetPlayer().IsWeaponDisplayUnlocked = true;
		usa.RefreshDisplay();
		TechTree techTree = usa.Alliance.GetTechTree();
		usa.BuildRocket(null, Weapon.WeaponType.IRBM);
		usa.Reset();
		Assert.False(match.View(0).weaponBarShown);
		Assert.False(match.View(0).progressBarActive);
		Match.Run(0.3f);
		// No assertion follows: this call on the tree of the alliance Phoenix has left is only
		// expected not to throw.
		techTree.OnResearched(TechTree.Branches.CAPACITYUPGRADE);
	}
}
