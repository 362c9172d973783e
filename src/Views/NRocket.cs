/// <summary>
/// A rocket, tagged "rocket"; it is in the rocket map from launch until it lands or dies.
/// </summary>
public class NRocket : Weapon
{
}
