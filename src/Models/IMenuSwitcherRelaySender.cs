/*
 * Raises menu requests, such as alerts, that a relay subscribes to.
 */
using System;

namespace Models
{
	public interface IMenuSwitcherRelaySender
	{
		event EventHandler<MenuSwitcherRelayArgs> MenuSwitcherRelayEvent;
	}
}
