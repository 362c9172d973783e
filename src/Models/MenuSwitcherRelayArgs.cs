/*
 * A menu request: with RequestAlert, Alert holds the message to show.
 */
using System;
using FirstStrike.Alerts;

namespace Models
{
	public class MenuSwitcherRelayArgs : EventArgs
	{
		public RelayTypes Type {get; set;}
		public Alert Alert {get; set;}
		
		public enum RelayTypes
		{
			RequestAlert
		}
	}
}
