/*
 * Drives one slot in the pirate training panel, which is in one of three states: locked (and
 * optionally buyable) while slotOpenMeta is set, empty, or filled with a training pirate. The two
 * Init overloads set that state and call RefreshUI, which hides every group through Clear and then
 * turns on the matching one. For a filled slot, Update refreshes the countdown, level and
 * experience bar every frame. Button handlers open confirmation popups whose callbacks check the
 * player's gold or cash and then send the buy, upgrade, cancel or complete request over the
 * network, without changing the slot locally.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Enums;

namespace UI
{
	public class PirateTrainingSlot : UI
	{
		/// <summary>
		/// A non-null value marks a locked slot, and Update and RefreshUI only show training data
		/// when it is null.
		/// </summary>
		[SerializeField] private Metadata.TrainingSlotOpen slotOpenMeta;	// 아직 못연 슬론번호는 설정
		[SerializeField] private bool isBuyable;

		[SerializeField] private GameObject locked;
		[SerializeField] private GameObject empty;
        [SerializeField] private GameObject filled;

		[SerializeField] private GameObject[] grades;
        [SerializeField] private UIImageText hourImgText;
        [SerializeField] private GameObject colon;
        [SerializeField] private UIImageText minuteImgText;
        [SerializeField] private GameObject completeText;

        [SerializeField] private UIImageText levelImgText;
        [SerializeField] private Image expImage;

        [SerializeField] private GameObject characterSpinePivot;
        [SerializeField] private GameObject greadePos;

		[SerializeField] private GameObject buyButton;
		[SerializeField] private GameObject buyButton_CashIcon;
		[SerializeField] private GameObject buyButton_GoldIcon;
		[SerializeField] private UIImageText buyButton_Value;

		/// <summary>
		/// Spine character for the filled state, set up again on each RefreshUI of a filled slot.
		/// </summary>
		private SpineObject spineCharcter = new SpineObject();
		
		private PirateTrainingPanel characterTrainingPanel;

		/// <summary>
		/// Server slot data, set by the second Init and cleared by the first.
		/// </summary>
		public Data.TrainingSlot Slot = null;

		/// <summary>
		/// Card used by InsertPopupCallBack, which sends its UID and then clears this field.
		/// </summary>
		private Data.Card curDataByPriteManager;

		void Awake()
        {
            // Caches the training panel, which the click handlers and popup flows call into.
            characterTrainingPanel = UIManager.Instance.Get<PirateTrainingPanel> ();
        }

		#region Unity Event
		public GameObject GetGradePos()
		{
			return greadePos;
		}

		public void Init(
			Metadata.TrainingSlotOpen slotOpenMeta, 
			bool isBuyable)
		{
			// Storing the open metadata and clearing Slot makes RefreshUI take the locked branch.
			this.slotOpenMeta = slotOpenMeta;
			this.isBuyable = isBuyable;

			Slot = null;
			
			RefreshUI ( );
		}

		public void Init(Data.TrainingSlot data)
		{
			// Leaves slotOpenMeta as it was, so it must already be null for the slot to show its
			// empty or filled state.
			Slot = data;

			RefreshUI ();
		}

		public void Update()
		{
			// Only a filled slot ticks; locked and empty slots do nothing here.
			if (slotOpenMeta == null && Slot.CharacterData != null) 
			{
				// ExpireTime is read as ticks, and ToLocalTime treats the unspecified-kind value
				// as UTC before it is compared with local now.
				DateTime finishDate = new DateTime(Slot.SchemaData.ExpireTime).ToLocalTime();
				DateTime sysDate = DateTime.Now;
				TimeSpan subDate = finishDate - sysDate;
				
				// A negative remaining span means training has ended, so the timer hides and the
				// complete label shows; otherwise only the Hours and Minutes parts are shown, so
				// 1:30:40 left shows 1 and 30.
				if(subDate < TimeSpan.Zero)
				{
					hourImgText.gameObject.SetActive(false);
					colon.SetActive(false);
					minuteImgText.gameObject.SetActive(false);

					completeText.SetActive(true);
				}
				else
				{
					hourImgText.SetNum(subDate.Hours);

					colon.SetActive(true);

					minuteImgText.SetNum(subDate.Minutes);

					completeText.SetActive(false);
				}

				// Called before TempCharacterData is read, so the bar and level use current data.
				Slot.RefreshCharacterData ( );

				Data.Card card = Slot.TempCharacterData;

				expImage.fillAmount = card.GetExpRate ( );

				levelImgText.SetNum(card.Level);
			}

		}
		#endregion
		
		public override void RefreshUI()
		{
			// Clear hides every group, so each branch below only turns on what its state needs.
			this.Clear();

			if(slotOpenMeta != null)
			{
				locked.SetActive(true);
				buyButton.SetActive(isBuyable);

				// These are two separate checks, so a currency other than Cash or Gold shows the
				// price with no icon.
				if(slotOpenMeta.Currency == Common.Currency.Cash)
				{
					buyButton_CashIcon.SetActive(true);
				}
				if(slotOpenMeta.Currency == Common.Currency.Gold)
				{
					buyButton_GoldIcon.SetActive(true);
				}

				buyButton_Value.SetNum(slotOpenMeta.Price);
			}
			else if (Slot.CharacterData == null)
			{
				// Metadata is the slot level counted from 1, so level 1 lights grades[0].
				grades[Slot.SchemaData.Metadata - 1].SetActive (true);

				empty.SetActive (true);
			}
			else if (Slot.CharacterData != null)
			{
                DateTime finishDate = new DateTime(Slot.SchemaData.ExpireTime).ToLocalTime();
                DateTime sysDate = DateTime.Now;
                TimeSpan subDate = finishDate - sysDate;

                if (subDate < TimeSpan.Zero)
				{
                    hourImgText.gameObject.SetActive(false);
					colon.SetActive(false);
					minuteImgText.gameObject.SetActive(false);

					completeText.SetActive(true);
                }
                else
                {
                    hourImgText.SetNum(subDate.Hours);

                    colon.SetActive(true);

                    minuteImgText.SetNum(subDate.Minutes);

					completeText.SetActive(false);
                }

                // The filled setup uses InitCharacterData while Update uses RefreshCharacterData;
                // both leave the card in TempCharacterData.
                Slot.InitCharacterData ( );

                Data.Card card = Slot.TempCharacterData;
                
				spineCharcter.SetOrderInLayer (1);

				// Builds the pirate from the card's Spine data at the pivot, adds the weapon
				// skeleton, and loops the fishing start animation.
				spineCharcter.SetMainSkelleton(
					card.metadata.GetCharacterSpineData (), 
					characterSpinePivot.transform,
					card.metadata.Size);

				spineCharcter.AddSkeleton(
					card.GetWeponSkeletonDataAsset(), 
					null, 
					1.0f, 
					false);

				spineCharcter.SetMainSkeletonAnimation ("WorkAction_FishingSTART", true);

				// Animation speed grows with slot level as 1.0 + level × 0.2, so level 3 plays at
				// 1.6.
				spineCharcter.SetSpeed (1.0f + ((float)Slot.SchemaData.Metadata * 0.2f));

                expImage.fillAmount = card.GetExpRate();

                levelImgText.SetNum(card.Level);

				grades[Slot.SchemaData.Metadata - 1].SetActive (true);

				filled.SetActive (true);
			}
		}

		private void Clear()
		{
			foreach(var item in grades)
			{
				item.SetActive(false);
			}

			locked.SetActive(false);
			filled.SetActive(false);
			empty.SetActive(false);

			// Both currency icons are reset so that a rebuilt slot shows at most the one icon for
			// its currency.
			buyButton_CashIcon.SetActive(false);
			buyButton_GoldIcon.SetActive(false);
		}

		#region OnClick
		// 공용
		public void OnClickEmpty()
		{
            Util.Debug.Log("OnClickInsert");
			characterTrainingPanel.OpenEmptyMenu(this);
		}

		// 공용
		public void OnClickField()
		{
            Util.Debug.Log("OnClickField");
			characterTrainingPanel.OpenFieldMenu(this);
		}

		public void OnClickBuy()
		{
            Util.Debug.Log("OnClickBuy");
			var popup = UIManager.Instance.Create<UIPopup>().Init(UIPopup.PopupStyle.CommonOkCancel);	// "클레디트로 xxx원을 내시겠습니까?"

            // The unit stays empty for Currency.None; otherwise the System text keyed by the
            // currency's numeric value supplies it, and System text 125 gets the price and unit
            // substituted.
            string unit = string.Empty;
			if (slotOpenMeta.Currency != Enums.Common.Currency.None)
			{
				unit =
					TableDataManager.GetMetadata<Metadata.Text>(
					new Metadata.Text.Key(Enums.TextCategory.System, (int)slotOpenMeta.Currency))
					.GetText();
			}

			string text = TableDataManager.GetMetadata<Metadata.Text>(
				new Metadata.Text.Key(Enums.TextCategory.System, 125))
				.GetSubstituteText(slotOpenMeta.Price, unit);

			popup.SetText(0, text);
			// Confirming runs OnClickBuyPopupCallback, which checks funds before sending.
			popup.AddButtonEvent(0,
				new UIPopup.EventDelegate(this.OnClickBuyPopupCallback),
				true);
		}

		public void OnClickBuyPopupCallback()
		{
			//돈 체크
			if (slotOpenMeta.Currency == Enums.Common.Currency.Gold
				&& slotOpenMeta.Price > (int)UserDataManager.Instance.GameMoney)
			{
				// When the price is above GameMoney cast to int, System text 4 shows and nothing
				// is sent; for example, a price of 500 with 499 gold stops here.
				var popup = UIManager.Instance.Create<UIPopup>().Init(UIPopup.PopupStyle.CommonOk);
				popup.SetText(0, Enums.TextCategory.System, 4);
				return;
			}
			else if (slotOpenMeta.Currency == Enums.Common.Currency.Cash
				&& slotOpenMeta.Price > (int)UserDataManager.Instance.CashMoney)
			{
				// Too little cash shows System text 120 instead.
				var popup = UIManager.Instance.Create<UIPopup>().Init(UIPopup.PopupStyle.CommonOk);
				popup.SetText(0, Enums.TextCategory.System, 120);
				return;
			}

			// Reached when the player can afford the price or the currency is neither Gold nor
			// Cash; the request is sent with no fields set.
			var addTrainingSlotMsg = new Message.Module.Port.AddTrainingSlot();
			Galrolio.Network.Write(addTrainingSlotMsg, true);
		}

		// 찬 슬롯
		public void Insert()
		{
            // Opens the manage panel in its training-pick state for this slot's UID and hides the
            // training panel.
            UIManager.Instance.Show<PiratesManage.PiratesManagePanel>()
                .Init(typeof(PiratesManage.TrainigPirateState), Slot.SchemaData.SlotUID);

            UIManager.Instance.Hide<PirateTrainingPanel>();
		}

		public void InsertPopupCallBack ()
		{
			var trainingMsg = new Message.Module.Port.TrainingPirate ();

			// curDataByPriteManager must hold the chosen pirate before this runs; it is cleared
			// after the request so it is not reused.
			trainingMsg.CharacterUID = curDataByPriteManager.schemadata.UID;
			trainingMsg.SlotUID = Slot.SchemaData.SlotUID;

			Galrolio.Network.Write (trainingMsg, true);

			UIManager.Instance.Hide<PiratesManage.PiratesManagePanel> ();
			// The training panel is shown again and re-initialised after the manage panel closes.
			UIManager.Instance.Show<PirateTrainingPanel> ().Init ();

			curDataByPriteManager = null;
		}
		
		// 찬 슬롯
		public void Upgrade()
		{
			// The submenu closes first, whether or not the upgrade goes ahead.
			characterTrainingPanel.CloseSubmenu();

			// The slot is at the top when its level reaches the number of Training rows: with 5
			// rows, level 5 shows System text 121 and stops; otherwise the next row (level + 1)
			// gives the price and currency.
			if(Slot.SchemaData.Metadata >= TableDataManager.GetMetadatas<Metadata.Training>().Count) 
			{	// 최대레벨에 도달했습니다.
				var popup = UIManager.Instance.Create<UIPopup>().Init(UIPopup.PopupStyle.CommonOk);
				popup.SetText(0, Enums.TextCategory.System, 121);
				return;
			}

			var trainingMeta = TableDataManager.GetMetadata<Metadata.Training>(Slot.SchemaData.Metadata + 1);
			
			var popup2 = UIManager.Instance.Create<UIPopup>().Init(UIPopup.PopupStyle.CommonOkCancel);	// "클레디트로 xxx원을 내시겠습니까?"

            string unit = string.Empty;
			if (trainingMeta.Currency != Enums.Common.Currency.None)
			{
				// Here the currency name comes through GetEnumMetatext rather than a direct text
				// key.
				unit = Metadata.Text.GetEnumMetatext(trainingMeta.Currency).GetText();
			}

			string text = TableDataManager.GetMetadata<Metadata.Text>(
				new Metadata.Text.Key(Enums.TextCategory.System, 126))
				.GetSubstituteText(trainingMeta.Price, unit);

			popup2.SetText(0, text);
			popup2.AddButtonEvent(0, 
				new UIPopup.EventDelegate (this.UpgradePopupCallBack),
				true);
		}

		public void UpgradePopupCallBack()
		{
			// Re-reads the next-level row on confirm and repeats the same funds check as the buy
			// callback before sending the upgrade for this slot UID.
			var trainingMeta = TableDataManager.GetMetadata<Metadata.Training>(Slot.SchemaData.Metadata + 1);

			//돈 체크
			if (trainingMeta.Currency == Enums.Common.Currency.Gold
				&& trainingMeta.Price > (int)UserDataManager.Instance.GameMoney)
			{
				var popup = UIManager.Instance.Create<UIPopup>().Init(UIPopup.PopupStyle.CommonOk);
				popup.SetText(0, Enums.TextCategory.System, 4);
				return;
			}
			else if (trainingMeta.Currency == Enums.Common.Currency.Cash
				&& trainingMeta.Price > (int)UserDataManager.Instance.CashMoney)
			{
				var popup = UIManager.Instance.Create<UIPopup>().Init(UIPopup.PopupStyle.CommonOk);
				popup.SetText(0, Enums.TextCategory.System, 120);
				return;
			}

			var upgradeMsg = new Message.Module.Port.UpgradeTrainingSlot();
			upgradeMsg.UID = Slot.SchemaData.SlotUID;
			Galrolio.Network.Write(upgradeMsg, true);
		}

		public void Info()
		{
            // Opens the manage panel in its info state on this slot's pirate and hides the
            // training panel.
            UIManager.Instance.Show<PiratesManage.PiratesManagePanel>()
                .Init(typeof(PiratesManage.TrainigPirateInfoState), Slot.CharacterData);
				
			UIManager.Instance.Hide<PirateTrainingPanel>();
		}
		
		public void Remove()
		{
            // Finished training offers completion (System text 124, then CompletePopupCallBack);
            // unfinished training offers cancellation (System text 123, then CancelPopupCallBack);
            // in both cases the submenu closes.
            DateTime finishDate = new DateTime(Slot.SchemaData.ExpireTime).ToLocalTime();
            DateTime sysDate = DateTime.Now;
            TimeSpan subDate = finishDate - sysDate;

            if (subDate < TimeSpan.Zero)
			{
				var popup = UIManager.Instance.Create<UIPopup>().Init(UIPopup.PopupStyle.CommonOkCancel);
				popup.SetText(0, Enums.TextCategory.System, 124);
				popup.AddButtonEvent(0, 
					new UIPopup.EventDelegate (this.CompletePopupCallBack),
					true);
					
				characterTrainingPanel.CloseSubmenu();
				return;
            }
            else
            {
				var popup = UIManager.Instance.Create<UIPopup>().Init(UIPopup.PopupStyle.CommonOkCancel);	// 훈련을 중지하면 다시 정찰해야합니다.
				popup.SetText(0, Enums.TextCategory.System, 123);
				popup.AddButtonEvent(0, 
					new UIPopup.EventDelegate (this.CancelPopupCallBack),
					true);
					
				characterTrainingPanel.CloseSubmenu();
            }
		}

		public void CancelPopupCallBack()
		{
			var trainingCancelMsg = new Message.Module.Port.CancelTrainingPirate();
			trainingCancelMsg.SlotUID = Slot.SchemaData.SlotUID;
			Galrolio.Network.Write(trainingCancelMsg, true);
		}

		public void CompletePopupCallBack()
		{
			var trainingCompleteMsg = new Message.Module.Port.CompleteTrainingPirate();
			trainingCompleteMsg.SlotUID = Slot.SchemaData.SlotUID;
			Galrolio.Network.Write(trainingCompleteMsg, true);
		}
		#endregion
	}
}
