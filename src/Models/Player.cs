namespace Models
{
	/// <summary>
	/// The player's settings.
	/// </summary>
	public class Player
	{
		public bool IsWeaponDisplayUnlocked {get; set;}
	}
}
