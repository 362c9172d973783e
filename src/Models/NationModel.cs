/*
 * Models one nation on the map: its state, health, arsenal, alliance membership and display
 * materials. It passes actions such as building, research, expansion, launches and interception to
 * an INationView, which calls back through the On… methods when they finish. Those callbacks end
 * in CleanUpAction, which returns the nation to active or idle. NationState holds the state and
 * alliance. CurrentState's setter refreshes materials on every real change. SetView must run
 * before any member that touches the view, its transform or the graphics manager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using AI;
using FirstStrike.Alerts;

namespace Models
{
	public class NationModel : ISubject, IMenuSwitcherRelaySender
	{
		#region Events
		/// <summary>
		/// Raised by SetAlliance after the alliance is stored. NationState subscribes to it so it
		/// can load neighbours and switch to active.
		/// </summary>
		public event EventHandler NationUpdateEvent;
		public event Action NationDestroyedEvent;
		public event Action MaterialChanged;
		public event EventHandler CobaltImpactEvent;
		public event EventHandler AllianceAssignedEvent;
		#endregion
		
		public bool ExpandOnDestroyed{get; set;}
		public bool FlaggedForHighlighting{get; set;}

		/// <summary>
		/// Set by SetView; nearly every display and range method goes through it or the transform
		/// it supplies.
		/// </summary>
		private INationView view;
		private Transform viewTransform;
		
		private NationArsenal arsenal;
		private NationHealth _health;
		private NationState state;
		
		private TechTree.Branches currentlyResearching = TechTree.Branches.NOT_SET;
		/// <summary>
		/// The state to return to when a cobalt effect ends. CobaltHit, ReceiveDamage,
		/// RemoveAlliance and CleanUpAction write it while the nation is under cobalt, and
		/// OnCobaltHitDone applies it.
		/// </summary>
		private NationState.States cobaltStateMemory;
		
		/// <summary>
		/// Both counters are cleared when health reaches zero in ReceiveDamage.
		/// </summary>
		private int _numExpansions;
		private int _numAttacksOverall;
		
		/// <summary>
		/// NationState subscribes to AllianceAssignedEvent in its constructor, so state exists
		/// before any alliance can be set.
		/// </summary>
		public NationModel()
		{
			_health = new NationHealth(this);
			arsenal = new NationArsenal(this);
			state = new NationState(this);
		}
		
		public void SetView (IObserver view)
		{
			// A direct cast: the observer must be an INationView, otherwise an
			// InvalidCastException is thrown.
			this.view = (INationView)view; 
			viewTransform = this.view.GetGameObjectTransform();
			graphicsManager = this.view.GetGraphicsManager();
		}
		
		public void SetAlliance (AllianceModel alliance)
		{
			Alliance = alliance;
			// Removing the handler before adding it keeps repeated SetAlliance calls from
			// subscribing twice.
			Alliance.NationCollectionUpdateEvent -= HandleNationCollectionUpdateEvent;
			Alliance.NationCollectionUpdateEvent += HandleNationCollectionUpdateEvent;
			Alliance.GetTechTree().TechTreeUpdateEvent -= HandleTechTreeUpdateEvent;
			Alliance.GetTechTree().TechTreeUpdateEvent += HandleTechTreeUpdateEvent;
			
			Alliance.GetGameModel().GetMenuSwitcherRelay().RegisterSender(this);
			
			// NationState handles this by setting its state to active without going through
			// CurrentState, so RefreshDisplay below is what brings the materials up to date.
			if(AllianceAssignedEvent != null)
				AllianceAssignedEvent(this, new EventArgs());
			
			RefreshDisplay();
		}
		
		public void RemoveAlliance ()
		{
			// Unsubscribing has to happen before Alliance is cleared, because it reaches the tech
			// tree through the alliance.
			view.StartCobaltCoroutineKiller();
			
			Alliance.GetTechTree().TechTreeUpdateEvent -= HandleTechTreeUpdateEvent;
			Alliance.NationCollectionUpdateEvent -= HandleNationCollectionUpdateEvent;
			
			Alliance = null;
			
			// A destroyed nation stays destroyed. Under cobalt the live state is kept, and only
			// the remembered state drops to idle unless it already records destruction.
			if (CurrentState != NationState.States.destroyed && CurrentState != NationState.States.cobalt)
				CurrentState = NationState.States.idle;
			else if(CurrentState == NationState.States.cobalt && cobaltStateMemory != NationState.States.destroyed)
				cobaltStateMemory = NationState.States.idle;

			view.HideBarAndProgress();
			UpdateWeaponBar();
			
			FlaggedForHighlighting = false;
		}
		
		public void Reset()
		{
			// RemoveAlliance and the state change both read the state object, so they run before
			// the components are cleared.
			if(Alliance != null)
				RemoveAlliance();
			
			FlaggedForHighlighting = false;
			CurrentState = NationState.States.idle;
			
			UpdateWeaponBar();
			
			_health = null;
			arsenal = null;
			state = null;
			
			view.Reset();
		}

		public void RefreshDisplay ()
		{
				UpdateMaterials();
				UpdateWeaponBar();
				ShowWeaponBar();
		}
		
		/// <summary>
		/// Picks the base material from the state. Idle, active, being acquired and cobalt use the
		/// neutral alliance look, and destroyed uses its own material. Busy states use the busy
		/// look for human alliances, or for any alliance whose player has the weapon display
		/// unlocked while researching or acquiring. Otherwise the previous material stays. In busy
		/// states Alliance is dereferenced, so one must be set.
		/// </summary>
		public void UpdateMaterials ()
		{
			//nation
			if(CurrentState == NationState.States.idle || CurrentState == NationState.States.active || CurrentState == NationState.States.getaquired || CurrentState == NationState.States.cobalt)
				_nationMaterial = graphicsManager.NationNeutral(Alliance);
			else if(CurrentState == NationState.States.destroyed)
				_nationMaterial = graphicsManager.NationDestroy;
			else
			{
				if(Alliance.GetPlayer().IsWeaponDisplayUnlocked && (CurrentState == NationState.States.researching || CurrentState == NationState.States.aquiring))
					_nationMaterial = graphicsManager.NationBusy(Alliance);
				else if(Alliance.IsHuman)
					_nationMaterial = graphicsManager.NationBusy(Alliance);
			}
					
			//overlay
			if(FlaggedForHighlighting)
			{
				_overlayMaterial = graphicsManager.OverlayHighlight;
				_isOverlayActive = true;
			}
			else if (CurrentState == NationState.States.cobalt)
			{
				_overlayMaterial = graphicsManager.OverlayCobalt;
				_isOverlayActive = true;
			}
			else if(CurrentState == NationState.States.destroyed)
			{
				_overlayMaterial = graphicsManager.OverlayDestroyed;
				_isOverlayActive = true;
			}
			else
				_isOverlayActive = false;
			
			if(MaterialChanged != null)
				MaterialChanged();
		}
		#region Weapons
		
		public void ShowWeaponBar()
		{
			// The bar is shown only for a nation in an alliance whose player has unlocked the
			// weapon display.
			if(Alliance != null && Alliance.GetPlayer().IsWeaponDisplayUnlocked)
				view.ShowWeaponBar();
		}
		
		public void UpdateWeaponBar ()
		{
			view.UpdateWeaponBar();
		}

		#endregion
		
		#region Highlighting
		public void SetOutlineActive ()
		{
			view.SetOutline(true);
		}
		
		public void SetOutlineInactive ()
		{
			view.SetOutline(false);
		}
		
		public void ReceiveAttackWarning (Weapon weapon)
		{	
			// The alert request is raised only when something is subscribed to the relay event;
			// the view warning is shown either way.
			if(MenuSwitcherRelayEvent != null)
			{
				MenuSwitcherRelayArgs args = new MenuSwitcherRelayArgs();
				args.Type = MenuSwitcherRelayArgs.RelayTypes.RequestAlert;
				args.Alert = new ProspectiveImpactAlert();
				
				MenuSwitcherRelayEvent(this, args);
			}
			
			
			view.ReceiveAttackWarning();
		}
		
		/// <summary>
		/// Damage is ignored once the nation is destroyed. Health at or below zero ends research,
		/// rings, expander and progress before the alliance loses the nation; under cobalt it loses
		/// it only when the effect ends.
		/// </summary>
		public void ReceiveDamage ()
		{
			if (CurrentState != NationState.States.destroyed)
			{
				_health.ReceiveDamage();
				
				if (_health.Health <= 0)
				{
					// A pending research branch is released before the state leaves researching,
					// because AbortResearching checks for that state.
					AbortResearching();
					view.StartCobaltCoroutineKiller();
					
					// During cobalt the destroyed state is stored instead of set, so the cobalt
					// look stays until OnCobaltHitDone applies the stored state and reports the loss.
					if(CurrentState != NationState.States.cobalt)
						CurrentState = NationState.States.destroyed;
					else
						cobaltStateMemory = NationState.States.destroyed;
					
					_numAttacksOverall = 0;
					_numExpansions = 0;
					
					// Clears ongoing visuals and, for human alliances, tells listeners to close
					// the radial menu through CloseRadial.
					DestroyRings();
					DestroyExpander();
					CloseRadial();
					
					view.DeactivateProgressBar();
						
					UpdateMaterials();
					
					// When the hit came during cobalt, this is skipped; OnCobaltHitDone reports
					// the loss later.
					if(Alliance != null && CurrentState != NationState.States.cobalt)
						Alliance.LooseNation(this);
				}
				
				// Marks the alliance dirty after any damage, fatal or not.
				if(Alliance != null)
					Alliance.SetDirtyFlag();
			}
		}

		/// <summary>
		/// The current state is saved only on the first hit, so a repeated hit cannot save cobalt
		/// as the state to return to. An expansion the hit stops is saved as active.
		/// </summary>
		public void CobaltHit()
		{
			AbortResearching();
			DestroyRings();
			DestroyExpander();
			
			if(CurrentState != NationState.States.cobalt)
				cobaltStateMemory = CurrentState == NationState.States.aquiring ? NationState.States.active : CurrentState;
			
			CurrentState = NationState.States.cobalt;
			
			view.CobaltHit();
			
			if(CobaltImpactEvent != null)
				CobaltImpactEvent(this, new EventArgs());
		}

		public void OnCobaltHitDone ()
		{
			// The loss is reported before the stored state is applied, while the nation still
			// shows as cobalt.
			if(cobaltStateMemory == NationState.States.destroyed)
				if(Alliance!=null)
					Alliance.LooseNation(this);
			
			CurrentState = cobaltStateMemory;
			
			RefreshDisplay();
			
			if(Alliance != null)
				Alliance.SetDirtyFlag();
		}
		#endregion
		
		#region Direct view interaction
		public void DisplayRings (bool regularattack)
		{
			view.DisplayRings(regularattack);
		}

		public void DestroyRings ()
		{
			view.DestroyRings();
		}
		
		public void DestroyExpander ()
		{
			view.DestroyExpander();
		}
		#endregion
		
		#region Event handler
		private void HandleNationCollectionUpdateEvent(object sender, NationCollectionUpdateArgs e)
		{
			// Both setup and refresh notifications redraw the nation; other update types are
			// ignored.
			switch(e.Type)
			{
				case NationCollectionUpdateArgs.UpdateType.Setup:
				case NationCollectionUpdateArgs.UpdateType.RefreshDisplay:
						RefreshDisplay ();
				break;
			}
		}

		private void HandleTechTreeUpdateEvent(object sender, AI.TechTreeUpdateArgs e)
		{
			switch(e.Type)
			{
				case AI.TechTreeUpdateArgs.UpdateTypes.RecalculateWeaponBarCapacity:
					// Capacity is recalculated before the bar is shown, so the bar reflects the
					// new limit.
					arsenal.RecalculateCapacity();
					ShowWeaponBar();
					break;
				
				case AI.TechTreeUpdateArgs.UpdateTypes.RecalculateMaxHealth:
					_health.RecalculateMaxHealth();
					break;
				
				case TechTreeUpdateArgs.UpdateTypes.RefreshWeaponBarDisplay:
					RefreshDisplay();
					break;
			}
		}
		#endregion
		
		#region Numbers
		public bool HasWeaponOfType(Weapon.WeaponType type)
		{
			return arsenal.HasWeaponOfType(type);
		}
		
		public int TotalRockets {get { return arsenal.TotalRockets;}}
		
		public int NumWeaponsOfType(Weapon.WeaponType type)
		{
			return arsenal.NumWeaponsOfType(type);
		}

		public int NumExpansions {get { return _numExpansions;}}
		public int NumAttacksOverall {get { return _numAttacksOverall;}}
		#endregion
		
		#region Performables
		
		private void CloseRadial()
		{
			if(Alliance != null && Alliance.IsHuman && NationDestroyedEvent != null)
				NationDestroyedEvent();
		}
		
		#region Check Attackpossibiltlity
		/// <summary>
		/// Works on squared distance and checks the bands from the outside in. Beyond 95 units
		/// nothing reaches. From 76 to 95 an ICBM reaches only with the upgrade. From 52 to 76 an
		/// ICBM reaches. From 35 to 52 an IRBM or ICBM reaches. From 10 to 35 any of the three
		/// types reaches. At 10 units or closer nothing does. For example, a target 60 units away
		/// gives 3600, which falls in the ICBM band.
		/// </summary>
		public bool CheckAttackPossibility(Vector3 target)
		{
			bool canReach = false;
			float sqrRange = (target-viewTransform.position).sqrMagnitude;
			
			if(sqrRange > 9025)
				canReach = false;
			else if (sqrRange > 5776)
			{
				if(Alliance.GetTechTree().Icbmupgrade && arsenal.HasWeaponOfType(Weapon.WeaponType.ICBM))
					canReach = true;
			}
			else if (sqrRange > 2704)
			{
				if(arsenal.HasWeaponOfType(Weapon.WeaponType.ICBM))
					canReach = true;
			}
			else if (sqrRange > 1225)
			{
				if(arsenal.HasWeaponOfType(Weapon.WeaponType.IRBM))
					canReach = true;
				else if(arsenal.HasWeaponOfType(Weapon.WeaponType.ICBM))
					canReach = true;
			}
			else if (sqrRange > 100)
			{
				if(arsenal.HasWeaponOfType(Weapon.WeaponType.Cruise))
					canReach = true;
				else if(arsenal.HasWeaponOfType(Weapon.WeaponType.IRBM))
					canReach = true;
				else if(arsenal.HasWeaponOfType(Weapon.WeaponType.ICBM))
					canReach = true;
			}
			
			return canReach;
		}
		
		/// <summary>
		/// Checks by the longest-range weapon held rather than by distance band. With an ICBM, the
		/// limit is under 98 units if upgraded or under 76 units otherwise. With an IRBM it is
		/// under 52, and with Cruise under 35. There is no lower limit here, unlike
		/// CheckAttackPossibility.
		/// </summary>
		public bool CanReachLocation(Vector3 locationToReach)
		{
			bool canReach = false;
			float sqrRange = (locationToReach-viewTransform.position).sqrMagnitude;
			
			if(arsenal.HasWeaponOfType(Weapon.WeaponType.ICBM))
			{
				if(Alliance.GetTechTree().Icbmupgrade && sqrRange < 9604)
					canReach = true;
				else if(sqrRange < 5776)
					canReach = true;
			}
			else if(arsenal.HasWeaponOfType(Weapon.WeaponType.IRBM))
			{
				if(sqrRange < 2704)
					canReach = true;
			}
			else if(arsenal.HasWeaponOfType(Weapon.WeaponType.Cruise) && sqrRange < 1225)
				canReach = true;
			
			return canReach;
		}
		
		public Weapon CheckForAttack()
		{
			return null;
		}

		#endregion
		#region Actions
		
		#region Localizing neighbors
		public void Select()
		{
			FlaggedForHighlighting = true;
			UpdateMaterials();
		}
		
		/// <summary>
		/// Clears this nation's own highlight and flags each neighbour that is unowned and free
		/// (CanBeHighlighted) or destroyed. It returns whether any neighbour was flagged.
		/// AllNeighbors is null until an alliance has been assigned.
		/// </summary>
		public bool HighlightNeighbors()
		{
			bool restultingHighlighting = false;
			
			FlaggedForHighlighting = false;
			
			NationModel neighbor = null;
			foreach (NationView nv in state.AllNeighbors)
			{				
				neighbor = nv.GetModel();
				
				if(neighbor.CanBeHighlighted || neighbor.WasDestroyed)
				{
					neighbor.FlaggedForHighlighting = true;
					restultingHighlighting = true;
					neighbor.UpdateMaterials();
				}
			}
			
			UpdateMaterials();
			
			return restultingHighlighting;
		}

		public void DeselectWithNeighbors ()
		{
			FlaggedForHighlighting = false;
			
			NationModel neighbor = null;
			foreach(NationView nv	 in state.AllNeighbors)
			{
				neighbor = nv.GetModel();
				neighbor.FlaggedForHighlighting = false;
				neighbor.UpdateMaterials();
			}
			
			UpdateMaterials();
		}
		
		#endregion
		
		public void BuildRocket (Agent agent, Weapon.WeaponType weaponType)
		{
			CurrentState = NationState.States.building;
			
			// set up the amount expected until finished
			int[] numOfWeaponsToBuild = new int[3];
			// The array is indexed by the weapon type's integer value, so only the first three
			// types fit. The counts tell the arsenal how many builds to expect.
			numOfWeaponsToBuild[(int)weaponType] = 1;
			
			// A second cruise is queued only when one more still leaves room. With 3 of 5 rockets,
			// 4 < 5 gives two builds; with 4 of 5, 5 < 5 fails and gives one.
			if(weaponType == Weapon.WeaponType.Cruise && Alliance.GetTechTree().Dualcruisebuild && arsenal.TotalRockets+1 < arsenal.MaxRocketCapacity)
				numOfWeaponsToBuild[(int)weaponType]++;
			
			arsenal.NumOfWeaponsToBuild = numOfWeaponsToBuild;
			
			if(CurrentState != NationState.States.destroyed)
				view.BuildRocket(agent, weaponType);
		}

		public void OnRocketBuilt ()
		{
			CleanUpAction();
		}
		
		public void DisarmRocket (Agent agent, Weapon.WeaponType weaponType)
		{
			CurrentState = NationState.States.disarming;
			
			// set up the amount expected until finished
			int[] numOfWeaponsToDebuild = new int[3];
			// Same three-slot layout as in BuildRocket, always with a single unit.
			numOfWeaponsToDebuild[(int)weaponType] = 1;
			
			arsenal.NumOfWeaponsToDebuild = numOfWeaponsToDebuild;
			
			if(CurrentState != NationState.States.destroyed)
			view.DisarmRocket(agent, weaponType);
		}
		public void OnRocketDisarmed ()
		{
			CleanUpAction();
			
			if(MenuSwitcherRelayEvent != null)
			{
				MenuSwitcherRelayArgs args = new MenuSwitcherRelayArgs();
				args.Type = MenuSwitcherRelayArgs.RelayTypes.RequestAlert;
				// Reads Alliance.Name, so an alliance has to be present when a disarm finishes.
				args.Alert = new ArsenalReductionAlert(Alliance.Name.ToString());
					
				MenuSwitcherRelayEvent(this, args);
			}
		}

		public void ExpandTo (Agent agent, NationModel targetNation)
		{
			bool expandable = false;
			
			// Only idle or destroyed targets can be taken. Otherwise nothing changes and the agent
			// is not notified.
			if(targetNation.CurrentState == NationState.States.destroyed)
				expandable = true;
			else if(targetNation.CurrentState == NationState.States.idle)
				expandable = true;
			
			if(expandable)
			{
				// Remembers that the target was destroyed before its state is overwritten with
				// getaquired.
				if(targetNation.CurrentState == NationState.States.destroyed)
					targetNation.ExpandOnDestroyed = true;
				
				CurrentState = NationState.States.aquiring;
				targetNation.CurrentState = NationState.States.getaquired;
				
				if(CurrentState != NationState.States.destroyed)
				view.ExpandTo(agent, targetNation);
			}
		}
		
		public void OnExpanded (NationModel targetNation)
		{
			_numExpansions++;
			CleanUpAction();
			
			// The continent check runs only for human alliances and a known target.
			if(Alliance != null && Alliance.IsHuman && targetNation != null)
				UnlockManager.Instance.CheckContinentConquer(targetNation);
		}

		public void Research (Agent agent, TechTree.Branches branch)
		{
			CurrentState = NationState.States.researching;
			
			// Locks the branch on the alliance tech tree so it stays reserved while this nation
			// researches; OnReseached or AbortResearching releases it.
			Alliance.GetTechTree().LockBranch(branch);
			currentlyResearching = branch;

			if(CurrentState != NationState.States.destroyed)
				view.Research(agent, branch);
		}
		
		public void OnReseached()
		{
			// The branch is released only when an alliance exists and the branch's integer value
			// is above 99. The stored branch is cleared either way.
			if(Alliance != null && (int)currentlyResearching > 99)
				Alliance.GetTechTree().ReleaseBranch(currentlyResearching);
			
			currentlyResearching = TechTree.Branches.NOT_SET;
			
			CleanUpAction();
		}
		
		/// <summary>
		/// Busy states end as active with an alliance and as idle without one. Destroyed and cobalt
		/// are left as they are; under cobalt the state to return to ends the same way.
		/// </summary>
		private void CleanUpAction()
		{
			if(CurrentState != NationState.States.destroyed && CurrentState != NationState.States.cobalt)
			{
				if(Alliance != null)
					CurrentState = NationState.States.active;
				else
					CurrentState = NationState.States.idle;
			}
			else if(CurrentState == NationState.States.cobalt && cobaltStateMemory != NationState.States.destroyed)
				cobaltStateMemory = Alliance != null ? NationState.States.active : NationState.States.idle;
			
			// The progress bar and weapon bar are refreshed in every case, including destroyed and
			// cobalt.
			view.DeactivateProgressBar();
			view.UpdateWeaponBar();
			
			if(Alliance != null)
				Alliance.SetDirtyFlag();
		}
				
		private void AbortResearching()
		{	
			// Only acts while still in the researching state, so callers must run it before
			// changing the state.
			if(CurrentState == NationState.States.researching && currentlyResearching != TechTree.Branches.NOT_SET)
			{
				Alliance.GetTechTree().ReleaseBranch(currentlyResearching);
				currentlyResearching = TechTree.Branches.NOT_SET;
			}
		}
		
		/// <summary>
		/// Uses true distance against the AISettings reach limits and picks the shortest-range type
		/// held that can cover it. Past the ICBM reach an ICBM is used only with the upgrade and
		/// under 98 units. At 10 units or closer nothing is chosen. A successful launch counts an
		/// attack and enters cooldown. A failed one reports failure to the agent, if there is one.
		/// The result is the view's own success value.
		/// </summary>
		public bool RequestRocketLaunch(Agent agent, Vector3 target, NationModel targetNation)
		{
			bool fired = false;
			
			Weapon.WeaponType weaponTypeToLaunch = Weapon.WeaponType.NONE;
			float range = (target-view.GetGameObjectTransform().position).magnitude;
			
			if(range>AISettings.REACH_ICBM)
			{
				if(Alliance.GetTechTree().Icbmupgrade && arsenal.HasWeaponOfType(Weapon.WeaponType.ICBM) && range < 98f)
					weaponTypeToLaunch = Weapon.WeaponType.ICBM;
			}
			else if(range>AISettings.REACH_IRBM)
			{
				if(arsenal.HasWeaponOfType(Weapon.WeaponType.ICBM))
					weaponTypeToLaunch = Weapon.WeaponType.ICBM;
			}
			else if(range>AISettings.REACH_CRUISE)
			{
				if(arsenal.HasWeaponOfType(Weapon.WeaponType.IRBM))
					weaponTypeToLaunch = Weapon.WeaponType.IRBM;
				else if(arsenal.HasWeaponOfType(Weapon.WeaponType.ICBM))
					weaponTypeToLaunch = Weapon.WeaponType.ICBM;
			}
			else if(range>10f)
			{
				if(arsenal.HasWeaponOfType(Weapon.WeaponType.Cruise))
					weaponTypeToLaunch = Weapon.WeaponType.Cruise;
				else if(arsenal.HasWeaponOfType(Weapon.WeaponType.IRBM))
					weaponTypeToLaunch = Weapon.WeaponType.IRBM;
				else if(arsenal.HasWeaponOfType(Weapon.WeaponType.ICBM))
					weaponTypeToLaunch = Weapon.WeaponType.ICBM;
			}
			
			if(weaponTypeToLaunch == Weapon.WeaponType.NONE)
				fired = false;
			else
				fired = view.RequestRocketLaunch(target, Alliance.GetTechTree().GetWeaponUpgrade(weaponTypeToLaunch), weaponTypeToLaunch, this, targetNation);
			
			if(fired)
			{
				_numAttacksOverall++;
				
				CurrentState = NationState.States.cooldown;
				view.WaitAfterLaunch(agent, AISettings.WAIT_AFTER_LAUNCH_TIME);
			}
			else if (agent != null)
			{
				agent.OnCurrentActFailed();
			}
			
			return fired;
		}
		
		public void OnLaunched()
		{	
			CleanUpAction();
		}
		
		public void RequestInterceptorLaunch (Agent agent, Weapon weapon)
		{
			// Interception needs a cruise; one is removed from the arsenal per launch.
			if(arsenal.HasWeaponOfType(Weapon.WeaponType.Cruise))
			{
				Debug.Log("Weapon: " + weapon);
				Debug.Log("InterceptTarget: " + weapon.InterceptTargetGO);
				Debug.Log("Cruiseupgrade: " + Alliance.GetTechTree().Cruiseupgrade);
				
				GetRocketBase().FireInterceptRocket(weapon.InterceptTargetGO, Alliance.GetTechTree().Cruiseupgrade);
				Debug.Log("Flagging from NationModel on: " + weapon.gameObject.name);
				// Flagging keeps CheckForEnemyRocket and RequestQuickDefend from picking this
				// target again.
				weapon.FlagForInterception();
				
				arsenal.RemoveWeapon(Weapon.WeaponType.Cruise);
				
				CurrentState = NationState.States.cooldown;
				// The agent may be null, as when RequestQuickDefend calls this.
				view.WaitAfterLaunch(agent, AISettings.WAIT_AFTER_LAUNCH_TIME);
			}
			else if(agent != null)
			{
				agent.OnCurrentActFailed();
			}
		}
		
		/// <summary>
		/// Without a cruise it returns false at once. Otherwise it reports whether any unflagged
		/// foreign rocket, or any unflagged, uncloaked foreign bomber, lies within 42 units. Scene
		/// objects are found by their "rocket" and "air" tags.
		/// </summary>
		public bool CheckForEnemyRocket()
		{
			if(arsenal.HasWeaponOfType(Weapon.WeaponType.Cruise))
			{
				
				GameObject[] enemyRockets = GameObject.FindGameObjectsWithTag("rocket");
				foreach (GameObject eR in enemyRockets)
				{
					if((eR.transform.position-Transform.position).magnitude < 42f)
					{
						NRocket enemyRocket = eR.GetComponent<NRocket>();
						if(enemyRocket && !enemyRocket.IsFlaggedForInterception && enemyRocket.alliance != Alliance)
							return true;
					}
				}
				GameObject[] airUnits = GameObject.FindGameObjectsWithTag("air");
				foreach(GameObject air in airUnits)
				{
					if((air.transform.position-Transform.position).magnitude < 42f)
					{
						StealthBomber bomber = air.GetComponentInParent<StealthBomber>();
						if(bomber && !bomber.IsFlaggedForInterception && bomber.alliance != Alliance && !bomber.cloacked)
							return true;
					}
				}
				
				return false;				
			}
			else
				return false;
		}
		
		/// <summary>
		/// Gathers unflagged foreign rockets and uncloaked bombers within 42 units, each paired
		/// with its distance. If any of them targets this nation's alliance, the lists are cut to
		/// those threats only. The nearest remaining one is intercepted without an agent.
		/// </summary>
		public void RequestQuickDefend()
		{
			bool enemyNeighbor = false;
			GameObject target = null;
			
			if(arsenal.HasWeaponOfType(Weapon.WeaponType.Cruise))
			{
				List<KeyValuePair<GameObject, float>> enemyRocketList = new List<KeyValuePair<GameObject, float>>();
				GameObject[] enemyRockets = GameObject.FindGameObjectsWithTag("rocket");
				foreach (GameObject eR in enemyRockets)
				{
					if((eR.transform.position-Transform.position).magnitude < 42f)
					{
						NRocket enemyRocket = eR.GetComponent<NRocket>();
						if(enemyRocket && !enemyRocket.IsFlaggedForInterception && enemyRocket.firingNation.Alliance != Alliance)
						{
							enemyRocketList.Add(new KeyValuePair<GameObject, float>(eR, (eR.transform.position-view.GetGameObjectTransform().position).magnitude));
							
							if(enemyRocket.targetNation.Alliance == Alliance)
								enemyNeighbor = true;
						}
					}
				}
				GameObject[] airUnits = GameObject.FindGameObjectsWithTag("air");
				List<KeyValuePair<GameObject, float>> enemyBomberList = new List<KeyValuePair<GameObject, float>>();
				foreach(GameObject air in airUnits)
				{
					if((air.transform.position-Transform.position).magnitude < 42f)
					{
						StealthBomber bomber = air.GetComponentInParent<StealthBomber>();
						if(bomber && !bomber.IsFlaggedForInterception && bomber.firingNation.Alliance != Alliance && !bomber.cloacked)
						{
							enemyBomberList.Add(new KeyValuePair<GameObject,float>(air, (air.transform.position-view.GetGameObjectTransform().position).magnitude));
							if(bomber.targetNation.Alliance == Alliance)
								enemyNeighbor = true;
						}
					}
				}
				Debug.Log("Bomberlist lenght: " + enemyBomberList.Count);
				if(enemyNeighbor)
				{
					// Both lists are walked backwards so RemoveAt does not skip entries.
					for(int i=enemyRocketList.Count-1; i>=0; i--)
						if(enemyRocketList[i].Key.GetComponent<NRocket>().targetNation.Alliance != Alliance)
							enemyRocketList.RemoveAt(i);
					
					for(int i=enemyBomberList.Count-1; i>=0; i--)
					{
						// A bomber is kept only when its component, its target's alliance and a
						// match with this alliance all hold; every other entry is removed.
						if(enemyBomberList[i].Key.GetComponent<StealthBomber>() != null)
							if(enemyBomberList[i].Key.GetComponent<StealthBomber>().targetNation.Alliance != null)
								if(enemyBomberList[i].Key.GetComponent<StealthBomber>().targetNation.Alliance == Alliance)
									continue;
						
						Debug.Log("Removing Bomber");
						enemyBomberList.RemoveAt(i);
					}
				}
				
				enemyRocketList.Sort(delegate(KeyValuePair<GameObject, float> firstPair, KeyValuePair<GameObject, float> nextPair)
			    {
					return firstPair.Value.CompareTo(nextPair.Value);
				});
				
				enemyBomberList.Sort(delegate(KeyValuePair<GameObject, float> firstPair, KeyValuePair<GameObject, float> nextPair)
			    {
					return firstPair.Value.CompareTo(nextPair.Value);
				});
				
				if(enemyRocketList.Count > 0)
					target = enemyRocketList[0].Key;
				
				if(enemyBomberList.Count > 0)
				{
					// A bomber replaces the nearest rocket only when it is strictly closer, so on
					// equal distance the rocket wins.
					if(enemyRocketList.Count == 0 || enemyBomberList[0].Value < enemyRocketList[0].Value)
						target = enemyBomberList[0].Key;
				}
				
				if(target != null)
				{
					Debug.Log("Request intercept");
					Weapon tW = target.GetComponent<Weapon>();
					// The Weapon component may sit on the tagged object or on a parent, as with
					// bombers found through their parent.
					if(tW == null) tW = target.GetComponentInParent<Weapon>();
					RequestInterceptorLaunch(null, tW);
				}
				else
				{
					Debug.Log("there are no more rockets to defend against");
				}
			}
		}

		#endregion
		#endregion
		#region Properties
		public int Health { get { return _health.Health;}}
		public NationHealth NationHealth {get {return _health;}}
		public NationArsenal Arsenal {get {return arsenal;}}
		/// <summary>
		/// Writes through to NationState and refreshes materials only on a real change. Setting
		/// getaquired when it is already set changes nothing and logs a warning.
		/// </summary>
		public NationState.States CurrentState {get {return state.State;} set{if(value != state.State) {state.State = value; UpdateMaterials();}else if(value == NationState.States.getaquired){Debug.LogWarning("Double Acquirement in Progress on " + NationName);}}}
		public Vector3 Position {get { return viewTransform.position;}}
		/// <summary>
		/// The nation's name is the name of its view object.
		/// </summary>
		public string NationName {get {return viewTransform.name;}}
		public Transform Transform {get {return view.GetGameObjectTransform();}}
		public AllianceModel Alliance {get {return state.Alliance;} set{state.Alliance = value;}}
		public RocketBase GetRocketBase(){return view.GetRocketBase();}
		
		
		
		#region graphics
		public Material NationMaterial {get {return _nationMaterial;}}
		public Material OverlayMaterial {get {return _overlayMaterial;}}
		
		private IGraphicsManager graphicsManager;
		
		private Material _nationMaterial;
		private Material _overlayMaterial;
		
		private bool _isOverlayActive;
		#endregion
		
		public List<NationView> AllNeighbors {get {return state.AllNeighbors;}}
		#region transitional components for not yet fully mvced modules
		public UsedAlliances.AllianceName GetLegacyAllianceName(){return view.GetLegacyAllianceName();}
		public List<NationView> GetLegacyNeighborViews(){return view.GetLegacyNeighborViews();}
		public int[] GetLegacyNumOfWeapons(){return view.GetLegacyNumOfWeapons();}
		#endregion
		
		public bool CanBeHighlighted{get {return state.CanBeHighlighted;}}
		public bool IsOverlayActive {get {return _isOverlayActive;}}
		public bool WasDestroyed {get{return state.WasDestroyed;}}
		public bool WasCobaltized {get{return state.WasCobaltized;}}
		public bool CanBuildRockets {get {return arsenal.CanBuildRockets;}}
		
		#region needsRedesign
		public bool CanBuildRocketOfType(Weapon.WeaponType type)
		{return arsenal.CanBuildRocketOfType(type);}
		#endregion
		
		/// <summary>
		/// True when any neighbour is destroyed, or is unowned and neither being acquired nor under
		/// cobalt. This matches what ExpandTo accepts for destroyed targets.
		/// </summary>
		public bool CanExpand 
		{
			get 
			{
				bool expandable = false;
				for(int i=0; i<state.AllNeighbors.Count; i++)
				{
					if (state.AllNeighbors[i].GetModel().Alliance == null && state.AllNeighbors[i].GetModel().CurrentState != NationState.States.getaquired && state.AllNeighbors[i].GetModel().CurrentState != NationState.States.cobalt)
						expandable = true;
					else if(state.AllNeighbors[i].GetModel().CurrentState == NationState.States.destroyed)
						expandable = true;
				}
				return expandable;
			}
		}
		#endregion
		
		#region ISubject implementation
		public event EventHandler<MenuSwitcherRelayArgs> MenuSwitcherRelayEvent;
		private IMenuSwitcherRelay menuSwitcherRelay;
		#endregion
	}
}
