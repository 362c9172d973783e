/*
 * Hands out materials by name, creating each on first request and caching it in the dictionary, so
 * later calls get the same instance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Models
{
	/// <summary>
	/// One shared set of materials: neutral and busy per alliance, plain neutral without one,
	/// destroyed, and the overlays.
	/// </summary>
	public class GraphicsManager : IGraphicsManager
	{
		public static readonly GraphicsManager Instance = new GraphicsManager();
		
		private readonly Dictionary<string, Material> materials = new Dictionary<string, Material>();
		
		public Material NationNeutral(AllianceModel alliance)
		{
			// The key is the alliance name plus a suffix, so USA gives "USA neutral". Without an
			// alliance the key is "Neutral".
			return Get(alliance == null ? "Neutral" : alliance.Name + " neutral");
		}
		
		public Material NationBusy(AllianceModel alliance)
		{
			// Reads alliance.Name, so this needs a non-null alliance, with no fallback as in
			// NationNeutral.
			return Get(alliance.Name + " busy");
		}
		
		public Material NationDestroy {get {return Get("Destroyed");}}
		public Material OverlayHighlight {get {return Get("Highlight overlay");}}
		public Material OverlayCobalt {get {return Get("Cobalt overlay");}}
		public Material OverlayDestroyed {get {return Get("Destroyed overlay");}}
		
		private Material Get(string name)
		{
			if(!materials.ContainsKey(name))
				materials[name] = new Material(name);
			return materials[name];
		}
	}
}
