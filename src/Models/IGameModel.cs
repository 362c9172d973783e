/*
 * AllianceModel.GetGameModel returns this, so callers reach only the menu relay.
 */
namespace Models
{
	public interface IGameModel
	{
		IMenuSwitcherRelay GetMenuSwitcherRelay();
	}
}
