/*
 * Event arguments carrying one UpdateType, Setup or RefreshDisplay, fixed when they are
 * constructed.
 */
using System;

namespace Models
{
	public class NationCollectionUpdateArgs : EventArgs
	{
		public NationCollectionUpdateArgs(UpdateType type)
		{
			Type = type;
		}
		
		public UpdateType Type {get; private set;}
		
		public enum UpdateType
		{
			Setup,
			RefreshDisplay
		}
	}
}
