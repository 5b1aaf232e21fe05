/*
 * Shows training slots as cards, one per TrainingSlotOpen row. Rows the user owns use their slot
 * data, the first unowned row is initialized with true, and later rows with false. Init creates a
 * hidden grade effect as a template and builds the cards. RefreshUI updates counters and rebuilds
 * the cards, while RefreshPanelOnly recounts occupied slots without rebuilding. The sub-menus
 * remember curSlot, and the OnClick handlers forward actions to it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace UI
{
	[UIManager.UIAtt("CharacterTrainingPanel")]
	public class PirateTrainingPanel : UI
	{
		public delegate void NetworkCallBackDelegate(object msg);

		[SerializeField]
		private PirateTrainingSlot characterTrainingSlotPrefap;
		[SerializeField]
		private Util.SyncPosition fieldSubMenu;
		[SerializeField]
		private Util.SyncPosition emptySubMenu;

		private PirateTrainingSlot		curSlot;
		private List<PirateTrainingSlot> slots = new List<PirateTrainingSlot>();

		[SerializeField]
		private GameObject		listParent;
		[SerializeField]
		private UIImageText		cashText;
		[SerializeField]
		private UIImageText		goldText;
		[SerializeField]
		private UIImageText		maxLevelText;
		[SerializeField]
		private UIImageText		useSlotText;
		[SerializeField]
		private UIImageText		maxSlotText;

		private ArrayList			datas				= new ArrayList();
		public NetworkCallBackDelegate		NetworkCallBack;

		[SerializeField]
		private Effect.BaseEffect PrefabFX_Training_Grade;
		private Effect.BaseEffect FX_Training_Grade;

		public void Init()
		{
			// The instance is kept hidden as the template that UpgradeTrainigSlotEffect spawns
			// effects from.
			FX_Training_Grade = Instantiate(PrefabFX_Training_Grade) as Effect.BaseEffect;
			FX_Training_Grade.gameObject.SetActive(false);
			FX_Training_Grade.transform.SetParent(this.transform, false);
			RefreshUI();
		}

		/// <summary>
		/// Each new card is parented under listParent and registered in slots so Clear can destroy
		/// it later. A failed cast returns null.
		/// </summary>
		PirateTrainingSlot CretaeSlot()
		{		
			PirateTrainingSlot slot = Instantiate(characterTrainingSlotPrefap) as PirateTrainingSlot;
			if(slot == null)
			{
				return null;
			}
			slot.transform.SetParent(listParent.transform, false);
			slot.gameObject.SetActive(true);
			slots.Add(slot);
			return slot;
		}

		/// <summary>
		/// Only the first card whose slot UID matches is refreshed and gets the grade effect. Cards
		/// without slot data are skipped.
		/// </summary>
		public void UpgradeTrainigSlotEffect(int slotUid)
		{
			foreach(PirateTrainingSlot slot in slots) {
				if(slot.Slot == null)
					continue;
				if(slot.Slot.SchemaData.SlotUID == slotUid) {
					slot.RefreshUI();
					Effect.BaseEffect effect = Effect.BaseEffect.CreateEffectFromPrefab(FX_Training_Grade.gameObject, slot.GetGradePos(), slot.GetGradePos(), eventReceiver: null, detail_code: null);
					break;
				}
			}
		}

		public override void RefreshUI()
		{
			cashText.SetNum((int)UserDataManager.Instance.CashMoney);
			goldText.SetNum((int)UserDataManager.Instance.GameMoney);
			maxLevelText.SetNum(UserDataManager.Instance.UserLevelData.PiratesLv);
			maxSlotText.SetNum(UserDataManager.Instance.TraningSlotDatas.Count);

			foreach (var pair in UserDataManager.Instance.TraningSlotDatasByCharacterId)
			{
				datas.Add(pair.Value.Data);
			}
			RefreshUIAfterLaod();
		}

		void RefreshUIAfterLaod()
		{
			// Previous cards are destroyed before rebuilding, so refreshes do not stack
			// duplicates.
			Clear();

			int useSlot = 0;
			for(int i = 0 ; i < TableDataManager.GetMetadatas<Metadata.TrainingSlotOpen>().Count; i++)
			{
				PirateTrainingSlot slot = CretaeSlot();
				if(slot == null)
				{
					continue;
				}
				// TrainingSlotOpen rows are keyed from 1 (i+1). With 2 owned slots and 5 rows,
				// cards 0 and 1 use owned data, card 2 gets true and cards 3 and 4 get false.
				if(i < UserDataManager.Instance.TraningSlotDatas.Count && UserDataManager.Instance.TraningSlotDatas.Values[i].Data.SchemaData.Metadata != 0)
				{
					slot.Init(UserDataManager.Instance.TraningSlotDatas.Values[i].Data);	
					if(slot.Slot.CharacterData != null) {
						useSlot++;
					}
				}
				else  if(UserDataManager.Instance.TraningSlotDatas.Count == i)
				{
					slot.Init(TableDataManager.GetMetadata<Metadata.TrainingSlotOpen>(i + 1), true);
				}
				else
				{
					slot.Init(TableDataManager.GetMetadata<Metadata.TrainingSlotOpen>(i + 1), false);
				}
			}
			useSlotText.SetNum(useSlot);
		}

		void Clear()
		{
			foreach(PirateTrainingSlot slot in slots)
			{
				Destroy(slot.gameObject);
			}
			slots.Clear();
		}

		public void RefreshPanelOnly()
		{
			int useSlot = 0;
			foreach(PirateTrainingSlot slotData in slots)
			{
				// Counting stops at the first card without slot data, because owned slots come
				// first in the order built above.
				if(slotData.Slot == null)
					break;
				if(slotData.Slot.CharacterData != null) {
					useSlot++;
				}
			}
			cashText.SetNum((int)UserDataManager.Instance.CashMoney);
			goldText.SetNum((int)UserDataManager.Instance.GameMoney);
			maxLevelText.SetNum(UserDataManager.Instance.UserLevelData.PiratesLv);
			useSlotText.SetNum(useSlot);
			maxSlotText.SetNum(UserDataManager.Instance.TraningSlotDatas.Count);
		}

		public void OnClickClose()
		{
			SyncAnimation.OnCloseAnim(this.gameObject, CallbackClose);
		}

		/// <summary>
		/// Closing the panel returns to the in-port panel.
		/// </summary>
		public void CallbackClose()
		{
			UIManager.Instance.Hide<PirateTrainingPanel>();
			UIManager.Instance.Show<InPortPanel>();
		}

		public void OnClickBuyGold()
		{
			Util.Debug.Log("OnClickBuyGold");
		}

		public void OnClickBuyCash()
		{
			Util.Debug.Log("OnClickBuyCash");
		}

		public void OpenFieldMenu(PirateTrainingSlot callSlot)
		{
			this.curSlot = callSlot;
			this.fieldSubMenu.gameObject.SetActive(true);
			this.fieldSubMenu.Init(curSlot.gameObject, false);
		}

		public void OpenEmptyMenu(PirateTrainingSlot callSlot)
		{
			this.curSlot = callSlot;
			this.emptySubMenu.gameObject.SetActive(true);
			this.emptySubMenu.Init(curSlot.gameObject, false);
		}

		public void CloseSubmenu()
		{
			this.fieldSubMenu.gameObject.SetActive(false);
			this.emptySubMenu.gameObject.SetActive(false);
			this.curSlot = null;
		}

		public void OnClickInsert()
		{
			Util.Debug.Log("OnclickInsert");
			this.curSlot.Insert();
		}

		public void OnClickUpgrade()
		{
			Util.Debug.Log("OnClickUpgrade");
			this.curSlot.Upgrade();
		}

		public void OnClickInfo()
		{
			Util.Debug.Log("OnClickInfo");
			this.curSlot.Info();
		}

		public void OnClickRemove()
		{
			Util.Debug.Log("OnClickRemove");
			this.curSlot.Remove();
		}

		/// <summary>
		/// The callback runs at most once per assignment, since it is cleared after every call.
		/// </summary>
		public void CallByNetwork(object msg)
		{
			if(NetworkCallBack != null)
			{
				NetworkCallBack(msg);
			}
			NetworkCallBack = null;
		}

		/// <summary>
		/// When the panel is not open, TryGetPanel fails and nothing is updated.
		/// </summary>
		public static void RefeshMoney()
		{
			PirateTrainingPanel pirateTrainingPanel;
			if(!UIManager.Instance.TryGetPanel(out pirateTrainingPanel))
			{
				return;
			}
			pirateTrainingPanel.goldText.SetNum((int)UserDataManager.Instance.GameMoney);
			pirateTrainingPanel.cashText.SetNum((int)UserDataManager.Instance.CashMoney);
		}
	}
}
