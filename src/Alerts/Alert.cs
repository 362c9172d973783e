namespace FirstStrike.Alerts
{
	/// <summary>
	/// A message the menus show the player.
	/// </summary>
	public class Alert
	{
		public Alert(string text)
		{
			Text = text;
		}
		
		public string Text {get; private set;}
	}
}
