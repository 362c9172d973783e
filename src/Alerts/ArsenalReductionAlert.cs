/*
 * An alert whose text names the alliance that reduced its arsenal.
 */
namespace FirstStrike.Alerts
{
	public class ArsenalReductionAlert : Alert
	{
		public ArsenalReductionAlert(string allianceName) : base(allianceName + " has reduced its arsenal.")
		{
		}
	}
}
