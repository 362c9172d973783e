/// <summary>
/// The stealth bomber superweapon, tagged "air": cloaked for the first half of its flight.
/// </summary>
public class StealthBomber : Weapon
{
	public bool cloacked = true;
	
	protected override void Update()
	{
		base.Update();
		cloacked = flown < flightTime / 2;
	}
}
