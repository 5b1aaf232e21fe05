using Engine.Framework;

namespace Schema.Module
{
	/// <summary>
	/// Base for the handlers of Port messages. A subclass overrides only the handlers it needs; the
	/// empty default bodies do nothing with any other message.
	/// </summary>
	public abstract class Port : Engine.Framework.Module
	{
		[Engine.Framework.Attributes.GenerateId]
		public static void GenerateId()
		{
			// The module number goes into the upper 16 bits and the low 16 bits stay zero, so
			// module number 3 gives 0x00030000. Bits above 15 are lost in the shift, so two
			// numbers that differ only there would give the same id.
			Id<Port>.Value = (uint)Message.Module.Port.Api.Module << 16;
		}

		[Engine.Framework.Attributes.Initialize]
		public static void Initialize()
		{
			// Binds this class to its own Api message type. When copying this file for another
			// module, change both arguments, or two modules end up bound to one message set.
			Register(typeof(Port), typeof(Message.Module.Port.Api));
		}

		/// <summary>
		/// Each handler gets the notifier and the typed message. An override need not call the
		/// base, since the base does nothing.
		/// </summary>
		protected virtual void OnAddTrainingSlot(Notifier notifier, Message.Module.Port.AddTrainingSlot msg) { }
		protected virtual void OnAddTrapSlot(Notifier notifier, Message.Module.Port.AddTrapSlot msg) { }
		protected virtual void OnAssembleCard(Notifier notifier, Message.Module.Port.AssembleCard msg) { }
		protected virtual void OnAwake(Notifier notifier, Message.Module.Port.Awake msg) { }
		protected virtual void OnCancelTrainingPirate(Notifier notifier, Message.Module.Port.CancelTrainingPirate msg) { }
		protected virtual void OnCombine(Notifier notifier, Message.Module.Port.Combine msg) { }
		protected virtual void OnCombineEx(Notifier notifier, Message.Module.Port.CombineEx msg) { }
		protected virtual void OnCompleteTrainingPirate(Notifier notifier, Message.Module.Port.CompleteTrainingPirate msg) { }
		protected virtual void OnEnhanceItem(Notifier notifier, Message.Module.Port.EnhanceItem msg) { }
		protected virtual void OnEquipAccessory(Notifier notifier, Message.Module.Port.EquipAccessory msg) { }
		protected virtual void OnEquipArmor(Notifier notifier, Message.Module.Port.EquipArmor msg) { }
		protected virtual void OnEquipEvolution(Notifier notifier, Message.Module.Port.EquipEvolution msg) { }
		protected virtual void OnEquipSkin(Notifier notifier, Message.Module.Port.EquipSkin msg) { }
		protected virtual void OnEquipWeapon(Notifier notifier, Message.Module.Port.EquipWeapon msg) { }
		protected virtual void OnEvolutionEx(Notifier notifier, Message.Module.Port.EvolutionEx msg) { }
		protected virtual void OnFirePirates(Notifier notifier, Message.Module.Port.FirePirates msg) { }
		protected virtual void OnLoadWorldPvPReplay(Notifier notifier, Message.Module.Port.LoadWorldPvPReplay msg) { }
		protected virtual void OnRefreshTrapSlot(Notifier notifier, Message.Module.Port.RefreshTrapSlot msg) { }
		protected virtual void OnRollbackAwake(Notifier notifier, Message.Module.Port.RollbackAwake msg) { }
		protected virtual void OnSaveShip(Notifier notifier, Message.Module.Port.SaveShip msg) { }
		protected virtual void OnSaveShips(Notifier notifier, Message.Module.Port.SaveShips msg) { }
		protected virtual void OnSelectPreset(Notifier notifier, Message.Module.Port.SelectPreset msg) { }
		protected virtual void OnSpellCoolDownDecrease(Notifier notifier, Message.Module.Port.SpellCoolDownDecrease msg) { }
		protected virtual void OnToggleFavorite(Notifier notifier, Message.Module.Port.ToggleFavorite msg) { }
		protected virtual void OnTrainingPirate(Notifier notifier, Message.Module.Port.TrainingPirate msg) { }
		protected virtual void OnTrapCoolDownDecrease(Notifier notifier, Message.Module.Port.TrapCoolDownDecrease msg) { }
		protected virtual void OnUnequipItem(Notifier notifier, Message.Module.Port.UnequipItem msg) { }
		protected virtual void OnUpdateTrainingPirate(Notifier notifier, Message.Module.Port.UpdateTrainingPirate msg) { }
		protected virtual void OnUpgradeCannon(Notifier notifier, Message.Module.Port.UpgradeCannon msg) { }
		protected virtual void OnUpgradeSpell(Notifier notifier, Message.Module.Port.UpgradeSpell msg) { }
		protected virtual void OnUpgradeTrainingSlot(Notifier notifier, Message.Module.Port.UpgradeTrainingSlot msg) { }
		protected virtual void OnUpgradeTrap(Notifier notifier, Message.Module.Port.UpgradeTrap msg) { }
		protected virtual void OnUseBoostItem(Notifier notifier, Message.Module.Port.UseBoostItem msg) { }
		protected virtual void OnUseBoxItem(Notifier notifier, Message.Module.Port.UseBoxItem msg) { }
		protected virtual void OnUseExpItem(Notifier notifier, Message.Module.Port.UseExpItem msg) { }
		protected virtual void OnUseRandomBoxItem(Notifier notifier, Message.Module.Port.UseRandomBoxItem msg) { }
		protected virtual void OnUseSkillBook(Notifier notifier, Message.Module.Port.UseSkillBook msg) { }
	}
}
