/*
 * An alert with fixed text warning of an incoming strike.
 */
namespace FirstStrike.Alerts
{
	public class ProspectiveImpactAlert : Alert
	{
		public ProspectiveImpactAlert() : base("A strike is coming: impact expected.")
		{
		}
	}
}
