/*
 * A sender registered here has its menu requests heard by the relay.
 */
namespace Models
{
	public interface IMenuSwitcherRelay
	{
		void RegisterSender(IMenuSwitcherRelaySender sender);
	}
}
