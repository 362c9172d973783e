using UnityEngine;

namespace Models
{
	/// <summary>
	/// The materials a nation is shown with.
	/// </summary>
	public interface IGraphicsManager
	{
		Material NationNeutral(AllianceModel alliance);
		Material NationBusy(AllianceModel alliance);
		Material NationDestroy {get;}
		Material OverlayHighlight {get;}
		Material OverlayCobalt {get;}
		Material OverlayDestroyed {get;}
	}
}
