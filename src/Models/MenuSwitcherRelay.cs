using UnityEngine;

namespace Models
{
	/// <summary>
	/// Hears what the models ask of the menus. The menus are not in this code, so an alert is shown
	/// in the log.
	/// </summary>
	public class MenuSwitcherRelay : IMenuSwitcherRelay
	{
		/// <summary>
		/// A sender registered twice is heard once.
		/// </summary>
		public void RegisterSender(IMenuSwitcherRelaySender sender)
		{
			sender.MenuSwitcherRelayEvent -= HandleMenuSwitcherRelayEvent;
			sender.MenuSwitcherRelayEvent += HandleMenuSwitcherRelayEvent;
		}
		
		private void HandleMenuSwitcherRelayEvent(object sender, MenuSwitcherRelayArgs e)
		{
			if(e.Type == MenuSwitcherRelayArgs.RelayTypes.RequestAlert)
				Debug.Log("Alert: " + e.Alert.Text);
		}
	}
}
