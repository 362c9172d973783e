using System;
using AI;

namespace Models
{
	/// <summary>
	/// A nation's health: half of MAX_HEALTH, all of it with the alliance's health upgrade.
	/// </summary>
	public class NationHealth
	{
		private NationModel nationModel;
		private int maxHealth = AISettings.MAX_HEALTH / 2;
		
		public NationHealth(NationModel nationModel)
		{
			this.nationModel = nationModel;
			this.nationModel.AllianceAssignedEvent += HandleAllianceAssignedEvent;
			Health = maxHealth;
		}
		
		public int Health {get; private set;}
		
		public void ReceiveDamage()
		{
			Health--;
		}
		
		/// <summary>
		/// Health rises or falls by as much as the maximum does.
		/// </summary>
		public void RecalculateMaxHealth()
		{
			int newMaxHealth = nationModel.Alliance != null && nationModel.Alliance.GetTechTree().Healthupgrade ? AISettings.MAX_HEALTH : AISettings.MAX_HEALTH / 2;
			Health += newMaxHealth - maxHealth;
			maxHealth = newMaxHealth;
		}
		
		/// <summary>
		/// A destroyed nation taken by expansion comes back at full health.
		/// </summary>
		private void HandleAllianceAssignedEvent(object sender, EventArgs e)
		{
			if(nationModel.ExpandOnDestroyed)
			{
				nationModel.ExpandOnDestroyed = false;
				RecalculateMaxHealth();
				Health = maxHealth;
			}
		}
	}
}
