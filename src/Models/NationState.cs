/*
 * Holds a nation's current state, alliance and neighbour list. When the model announces an
 * alliance, it loads the neighbour views from the model's legacy lookup and switches to active.
 * The rule properties read only this state.
 */
using System;
using System.Collections.Generic;

namespace Models
{
	public class NationState
	{
		private NationModel nationModel;
		
		public NationState(NationModel nationModel)
		{
			this.nationModel = nationModel;
			this.nationModel.AllianceAssignedEvent += HandleAllianceAssignedEvent;
			
			// Set directly here, so NationModel's setter, and with it any material update, is not
			// involved.
			State = States.idle;
		}
		
		public AllianceModel Alliance {get; set;}
		public States State {get; set;}

		/// <summary>
		/// Stays null until the first alliance assignment fills it.
		/// </summary>
		private List<NationView> _allNeighbors;
		
		private void HandleAllianceAssignedEvent (object sender, System.EventArgs e)
		{
			_allNeighbors = nationModel.GetLegacyNeighborViews();
			State = States.active;
		}	
		
		#region Alltime rules
		/// <summary>
		/// A nation can be highlighted only when unowned, not being acquired and not under cobalt.
		/// </summary>
		public bool CanBeHighlighted {get {return (State != States.getaquired && State != States.cobalt && Alliance == null);}}
		public bool WasDestroyed {get{return State == States.destroyed;}}
		public bool WasCobaltized {get{return State == States.cobalt;}}
		public List<NationView> AllNeighbors {get {return _allNeighbors;}}
		#endregion
		
		public enum States
		{
			idle,
			active,
			building,
			researching,
			aquiring,
			disarming,
			getaquired,
			destroyed,
			cooldown,
			cobalt
		}
	}

}
