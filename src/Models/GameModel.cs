namespace Models
{
	/// <summary>
	/// One match: its menu relay and its player.
	/// </summary>
	public class GameModel : IGameModel
	{
		private MenuSwitcherRelay menuSwitcherRelay = new MenuSwitcherRelay();
		
		public GameModel()
		{
			Player = new Player();
		}
		
		public Player Player {get; private set;}
		
		public IMenuSwitcherRelay GetMenuSwitcherRelay() {return menuSwitcherRelay;}
	}
}
