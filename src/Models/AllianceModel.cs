using System;
using System.Collections.Generic;
using AI;

namespace Models
{
	/// <summary>
	/// An alliance of nations with its tech tree and superweapon. A nation it loses keeps the
	/// alliance as its own; only Nations forgets it.
	/// </summary>
	public class AllianceModel
	{
		public event EventHandler<NationCollectionUpdateArgs> NationCollectionUpdateEvent;
		
		private TechTree techTree = new TechTree();
		private GameModel game;
		
		public AllianceModel(UsedAlliances.AllianceName name, bool isHuman, GameModel game)
		{
			Name = name;
			IsHuman = isHuman;
			this.game = game;
			Nations = new List<NationModel>();
			SuperWeaponManager = new SuperWeaponManager(this);
			IsDirty = true;
		}
		
		public UsedAlliances.AllianceName Name {get; private set;}
		public bool IsHuman {get; private set;}
		public List<NationModel> Nations {get; private set;}
		public SuperWeaponManager SuperWeaponManager {get; private set;}
		
		/// <summary>
		/// Set when the numbers of a nation change; the decision map clears it once it has read them.
		/// </summary>
		public bool IsDirty {get; set;}
		
		public TechTree GetTechTree() {return techTree;}
		public IGameModel GetGameModel() {return game;}
		public Player GetPlayer() {return game.Player;}
		
		public void AddNation(NationModel nation)
		{
			if(!Nations.Contains(nation))
				Nations.Add(nation);
			nation.SetAlliance(this);
			SetDirtyFlag();
			RaiseNationCollectionUpdate(NationCollectionUpdateArgs.UpdateType.RefreshDisplay);
		}
		
		public void LooseNation(NationModel nation)
		{
			Nations.Remove(nation);
			RaiseNationCollectionUpdate(NationCollectionUpdateArgs.UpdateType.RefreshDisplay);
		}
		
		/// <summary>
		/// Called once the alliance's nations are set up.
		/// </summary>
		public void Setup()
		{
			RaiseNationCollectionUpdate(NationCollectionUpdateArgs.UpdateType.Setup);
		}
		
		public void SetDirtyFlag()
		{
			IsDirty = true;
		}
		
		private void RaiseNationCollectionUpdate(NationCollectionUpdateArgs.UpdateType type)
		{
			if(NationCollectionUpdateEvent != null)
				NationCollectionUpdateEvent(this, new NationCollectionUpdateArgs(type));
		}
	}
}
