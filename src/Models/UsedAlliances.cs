/*
 * Keeps one shared record of which alliance names are taken, so the same name is not handed out
 * twice. The instance is created once when the type is first used. Reset clears the record.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Models
{
	public sealed class UsedAlliances
	{
		public enum AllianceName {NOTSET, USA, WesternEurope, NorthKorea, Russia, IndiaPakistan, SouthAfrica, China, Brasil, Australia, Israel, Iran, Kazakhstan};

		private List<AllianceName> _usedAlliances;
		
		private UsedAlliances()
		{
			Reset();
		}
		
		private static readonly UsedAlliances _instance = new UsedAlliances();
		
		public static UsedAlliances GetInstance()
		{
			return _instance;
		}
		
		/// <summary>
		/// Returns false for a name already taken and leaves the list unchanged; otherwise it
		/// records the name and returns true.
		/// </summary>
		public bool UseAlliance(AllianceName allianceName)
		{
			if(_usedAlliances.Contains(allianceName))
				return false;
			
			_usedAlliances.Add(allianceName);
			return true;
		}
		
		public void Reset()
		{
			_usedAlliances = new List<AllianceName>();
		}
		
		#region Properties

		/// <summary>
		/// Returns the live list, so changes made through it alter the record directly.
		/// </summary>
		public List<AllianceName> List {get {return _usedAlliances;}}
		#endregion
		
	}
}
