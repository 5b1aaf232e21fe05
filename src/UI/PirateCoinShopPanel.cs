/*
 * Runs a shop panel with two modes. The coin-pack mode builds one button per PirateCoinShop row,
 * each offering five boost purchases. The item-shop mode builds tabbed ShopList cards filtered by
 * category. Selecting a card lays out buy buttons, choosing a button list and a centering offset
 * from the item's option count. BuyCoin removes that offset and either confirms through an
 * OkCancel popup or goes straight to BuyCoinCallback for billing items. BuyCoinCallback then sends
 * a boost or shop-item network message, or starts an in-app purchase, depending on whether a pack
 * (curSelectedPackId) or a shop list (curSelectShopList) is selected.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

namespace UI
{
	[UIManager.UIAtt("PirateCoinShopPanel")]
	public class PirateCoinShopPanel : UI
	{
		/// <summary>
		/// The IAP manager is initialized when the panel starts, so it is prepared before
		/// BuyCoinCallback calls IAPManager.Instance.Purchase.
		/// </summary>
		void Start()
		{
			IAPManager.Instance.Initialize();
		}

		public override bool IsStackable() { return true; }
	    public override void OnClickEscape()
	    {
            this.BackBtn();
	    }

		[SerializeField]
		private Util.TableText NameTapTitle;

		[SerializeField]
		private Util.TableText NameTapDescription;

		/// <summary>
		/// A value of -1 means a shop-list item is selected. Any other value is a PirateCoinShop
		/// row ID. BuyCoin and BuyCoinCallback check this field before curSelectShopList.
		/// </summary>
		private int curSelectedPackId;
		private Metadata.ShopList curSelectShopList;

		[SerializeField]
		private ShopItemInfo shopInfoPrefab;
		[SerializeField]
		private Util.TableText NameTapTitle_Shop;
		[SerializeField]
		private Util.TableText NameTapDescription_Shop;


		[SerializeField]
		private GameObject Selector;

		[SerializeField]
		private GameObject CoinShop;
		[SerializeField]
		private GameObject NormalShop;
		[SerializeField]
		private GameObject normalPivot;

		/// <summary>
		/// Tab 2 is the wanted-point shop and any other tab opens the normal shop. Switching tabs
		/// always selects the first card.
		/// </summary>
		public void TapBtn(int tapid)
		{
			if(tapid == 2) {
				InitWantedPointShop(0, tapid);
			}
			else {
				InitNormalShop(0, tapid);
			}
		}

		[SerializeField]
		private Util.TableText TitleName;
		[SerializeField]
		private UIImageText GoldText;
		[SerializeField]
		private UIImageText JemText;

		/// <summary>
		/// The normal shop list is built first, and then only the tab header is swapped to the fame
		/// view. With no current wanted rank, the icons and end time are left untouched.
		/// </summary>
		public void InitWantedPointShop(int select, int tapId)
		{
			InitNormalShop(select, tapId);
			NormalTap.SetActive(false);
			FameTap.SetActive(true);
			Metadata.WantedRank wantedRank = Metadata.WantedRank.CurWantedRank(UserDataManager.Instance.WantedPoint);
			if (wantedRank == null) return;

			WantedName.Init(wantedRank.Name);

			for (int i=0; i < WantedIcons.Length; i++)
			{
				// Icon index i matches rank Id i+1. For example, rank Id 3 enlarges WantedIcons[2]
				// to 1.5 while the rest reset to scale 1.
				if (i+1 == wantedRank.Id)
					WantedIcons[i].transform.localScale = new Vector3(1.5f, 1.5f);
				else
					WantedIcons[i].transform.localScale = Vector3.one;			
			}
			TimeSpan deltaTime = UserDataManager.Instance.wantedPointFinishTime - DateTime.UtcNow;
			double value = deltaTime.TotalSeconds;
			if (value < 0)
				value = 0;
			// With at least one whole day left, text 457 shows the day count. Otherwise text 468
			// shows hours and minutes; for 0 days 5h 30m it receives 5 and 30.
			if (deltaTime.Days > 0)
				WantedEndTime.text =
					TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 457)).GetSubstituteText(deltaTime.Days);
			else
				WantedEndTime.text =
					TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 468)).GetSubstituteText(deltaTime.Hours,deltaTime.Minutes);
		}

		public void InitNormalShop(int selectPack, int tapId)
		{		
			// Cards from the previous build are destroyed and the list cleared, so repeated tab
			// switches do not stack duplicates.
			foreach(ShopItemInfo item in shopInfoList) {
				Destroy(item.gameObject);
			}
			shopInfoList.Clear();
			curTapId = tapId;
			// The icon at the tap index shows its clicked variant and every other tap shows its
			// normal icon.
			for(int i=0; i<TapIcn.Length; i++) {
				if(i==tapId) {
					TapIcn[i].SetActive(false);
					TapClickedIcn[i].SetActive(true);
				}
				else {
					TapIcn[i].SetActive(true);
					TapClickedIcn[i].SetActive(false);
				}
			}

			NormalTap.SetActive(true);
			FameTap.SetActive(false);

			NormalShop.SetActive(true);
			CoinShop.SetActive(false);
			foreach(Metadata.ShopList shopListTable in TableDataManager.GetMetadatas<Metadata.ShopList>()) {
				// ShopList categories are 1-based relative to the tap id, so tab 0 lists category
				// 1 rows.
				if(shopListTable.Category != curTapId+1) continue;
				ResourceManagerNew.Instance.Load(shopListTable, true);
				ShopItemInfo temp = (ShopItemInfo)Instantiate(shopInfoPrefab);
				temp.gameObject.SetActive(true);
				// Clones join the prefab's own parent with worldPositionStays false, so they sit
				// in the same layout container as the template.
				temp.transform.SetParent(shopInfoPrefab.transform.parent, false);
				temp.Init(shopListTable);
				shopInfoList.Add(temp);
			}
			// selectPack must index a built card, so the chosen tab needs at least one matching
			// row.
			shopInfoList[selectPack].SelectItem();
			TitleName.Init(Enums.TextCategory.System, 323);
			int size = shopInfoList.Count;
			Vector3 pivotPos = normalPivot.transform.localPosition;
			// Centers the row of 150-unit-wide cards, then shifts it by the selected index. With 5
			// cards and selectPack 1: 4*150*0.5 - 150 = 150.
			pivotPos.x = (size - 1) * 150 * 0.5f - selectPack * 150;
			normalPivot.transform.localPosition = pivotPos;
		}

		[SerializeField]
		private List<PirateCoinBuyButton> listCoinBuyBtn = new List<PirateCoinBuyButton>();
		[SerializeField]
		private List<PirateCoinBuyButton> listCoinBuyBtn_6 = new List<PirateCoinBuyButton>();
		[SerializeField]
		private List<PirateCoinBuyButton> listCoinBuyBtn_Wanted = new List<PirateCoinBuyButton>();

		public void SelectCash(ShopItemInfo info)
		{
		}

		/// <summary>
		/// The Selector is reparented onto the chosen card and zeroed so it overlays that card.
		/// </summary>
		public void SelectItem(ShopItemInfo info)
		{
			Selector.transform.parent = info.transform;
			Selector.transform.localPosition = Vector3.zero;
			selectShopItem = info;

			Metadata.ShopList shopListTable = info.GetShopListTable();
			if(shopListTable == null) return;

            // All three button lists are hidden first, so only the buttons for this item remain
            // visible.
            for(int i=0; i < this.listCoinBuyBtn.Count; i++) {
				this.listCoinBuyBtn[i].gameObject.SetActive(false);
			}

			for(int i=0; i < this.listCoinBuyBtn_6.Count; i++) {
				this.listCoinBuyBtn_6[i].gameObject.SetActive(false);
			}
			for(int i=0; i < this.listCoinBuyBtn_Wanted.Count; i++) {
				this.listCoinBuyBtn_Wanted[i].gameObject.SetActive(false);
			}

			int count = shopListTable.Count;
			int center = 0;
			// Short option lists are pushed to middle slots: 1 option starts at slot 2, 2 or 3
			// options start at slot 1, and anything else starts at 0. buyCenter keeps this offset
			// so BuyCoin can map a slot back to an option index.
			switch (count)
			{
				case 1:
					center = 2;
					break;
				case 2:
				case 3:
					center = 1;
					break;
				default:
					center = 0;
					break;
			}
			buyCenter = center;

			// When the item's first shop ID is 2001 and pirate storage is at its maximum, no buy
			// buttons are shown.
			if( shopListTable.ShopID[0] == 2001 &&
				UserDataManager.Instance.PirateStoageSize >= Config.Inventory.PirateMax)
			{
				count = 0;
			}

			// Six options use the six-button list. The wanted tab overrides either choice with its
			// own list.
			List<PirateCoinBuyButton> btnlist = this.listCoinBuyBtn;
			if(count == 6) {
				btnlist = listCoinBuyBtn_6;
			}

			if(curTapId == 2) {
				btnlist = listCoinBuyBtn_Wanted;
			}

			for(int i=0; i < count; i++) {
				if (btnlist.Count <= i)
					continue;
				if(btnlist[center + i] == null) continue;
				// Unbuyable items get the grayscale material and non-interactive buttons. Buyable
				// ones clear the material and re-enable buttons, undoing a previous gray state.
				if(!info.GetIsPossibleBuy()) {
					Image[] img = btnlist[center + i].GetComponentsInChildren<Image>(true);
					foreach(Image temp in img)
						temp.material = this.Grayscale;
					Button[] btn = btnlist[center + i].GetComponentsInChildren<Button>(true);
					foreach(Button temp in btn)
						temp.interactable = false;
				}
				else {
					Image[] img = btnlist[center + i].GetComponentsInChildren<Image>(true);
					foreach(Image temp in img)
						temp.material = null;
					Button[] btn = btnlist[center + i].GetComponentsInChildren<Button>(true);
					foreach(Button temp in btn)
						temp.interactable = true;
				}

				btnlist[center + i].gameObject.SetActive(true);

				// Table-priced items take currency and price from the Shop row. Billing items use
				// the store's localized price for the GooglePlay ID plus "_g", falling back to the
				// table USD value when the store has no details.
				if(!shopListTable.IsBilling) {
					Metadata.Shop shopTable = TableDataManager.GetMetadata<Metadata.Shop>(shopListTable.ShopID[i]);
					btnlist[center + i].Setting(shopTable.Currency, shopTable.Price);
					Metadata.Text text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 324));
					string resultText = text.GetSubstituteText(shopTable.Amount);
					btnlist[center + i].SettingName(resultText);
				}
				else {
					Metadata.Billing billingTable = TableDataManager.GetMetadata<Metadata.Billing>(shopListTable.ShopID[i]);
					GoogleProductTemplate template = AndroidInAppPurchaseManager.Client.Inventory.GetProductDetails(billingTable.GooglePlay+"_g");
					if(template != null) {
						btnlist[center + i].Setting(Enums.Common.Currency.None, template.LocalizedPrice);
					}
					else {
						btnlist[center + i].Setting(Enums.Common.Currency.None, "T-$" + billingTable.USD);
					}
					Metadata.Text text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 324));
					string resultText = text.GetSubstituteText(billingTable.Amount);
					btnlist[center + i].SettingName(resultText);
				}
			}

			// Switching to a shop-list selection clears the pack selection, so purchases take the
			// shop-list path.
			this.curSelectShopList = shopListTable;
			this.curSelectedPackId = -1;

			this.NameTapTitle_Shop.Init(Enums.TextCategory.Shop, shopListTable.ID);
			this.NameTapDescription_Shop.Init(Enums.TextCategory.ShopExplain, shopListTable.ID);

			// Both the normal and the wanted headers are filled, so whichever view is active shows
			// the item's name.
			this.WantedShopName.Init(Enums.TextCategory.Shop, shopListTable.ID);
			this.WantedShopExplain.Init(Enums.TextCategory.ShopExplain, shopListTable.ID);
		}

		private int curTapId;

		[SerializeField]
		private GameObject Tap;
		[SerializeField]
		private GameObject TapC;

		[SerializeField]
		private GameObject[] TapIcn;
		[SerializeField]
		private GameObject[] TapClickedIcn;

		[SerializeField]
		private GameObject NormalTap;
		[SerializeField]
		private GameObject FameTap;
		[SerializeField]
		private GameObject[] WantedIcons;
		[SerializeField]
		private Util.TableText WantedName;
		[SerializeField]
		private Util.TableText WantedShopName;
		[SerializeField]
		private Util.TableText WantedShopExplain;
		[SerializeField]
		private UnityEngine.UI.Text WantedEndTime;


		[SerializeField]
		private List<UnityEngine.GameObject> listPackBtn = new List<UnityEngine.GameObject>();

		private List<int> listPackId = new List<int>();

		[SerializeField]
		private List<ShopItemInfo> shopInfoList = new List<ShopItemInfo>();
		private ShopItemInfo selectShopItem;

		[SerializeField]
		private Material Grayscale;

		[SerializeField]
		private GameObject PlatinumPack;

		/// <summary>
		/// Hides the tabs, shows the coin shop, and enables one pack button per PirateCoinShop row
		/// in table order. listPackId maps each button index to its row ID.
		/// </summary>
		public void InitPirateCoinShop(int select = 0)
		{
			this.Tap.SetActive(false);
			this.TapC.SetActive(false);
			CoinShop.SetActive(true);
			NormalShop.SetActive(false);

			foreach(UnityEngine.GameObject item in listPackBtn) {
				item.SetActive(false);
			}
			listPackId.Clear();

			int i=0;
			foreach(Metadata.PirateCoinShop table in TableDataManager.GetMetadatas<Metadata.PirateCoinShop>()) {
				listPackId.Add(table.ID);
				listPackBtn[i].SetActive(true);
				i++;
			}
			// With two or fewer rows, the platinum pack entry is hidden.
			if(i <= 2) {
				PlatinumPack.SetActive(false);
			}

			this.SelectPack(select);
		}

		/// <summary>
		/// id arrives as a button slot index. Subtracting buyCenter gives the option index; a
		/// single-option item in slot 2 maps to 0.
		/// </summary>
		public void BuyCoin(int id)
		{
			id -= buyCenter;
			if (curSelectShopList != null)
			{
				// Billing items skip the confirmation popup and go straight to the purchase call.
				if (curSelectShopList.IsBilling)
				{
					saveBuyId = id;
					BuyCoinCallback();
					return;
				}
			}
			UIPopup popup = UIManager.Instance.Create<UIPopup>(null);
			var eventData = popup.Init(UIPopup.PopupStyle.CommonOkCancel);
			// The confirmation text is 108 for packs and 339 for billing. For table items, text
			// 498 (cash) or 497 (other currency) is filled with the price and product name.
			if(this.curSelectedPackId != -1) {
				eventData.SetText(0, Enums.TextCategory.System, 108);
			}
			else if(this.curSelectShopList != null) {
				if (curSelectShopList.IsBilling)
				{
					eventData.SetText(0, Enums.TextCategory.System, 339);
				}
				else
				{
					Metadata.Shop shopTable = TableDataManager.GetMetadata<Metadata.Shop>(this.curSelectShopList.ShopID[id]);
					if (shopTable.Currency == Enums.Common.Currency.Cash)
					{
						string productName = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.Shop, curSelectShopList.ID)).GetText();
						var text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 498)).GetSubstituteText(shopTable.Price.ToString(), productName);
						eventData.SetText(0, text);
					}
					else
					{
						string productName = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.Shop, curSelectShopList.ID)).GetText();
						var text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 497)).GetSubstituteText(shopTable.Price.ToString(), productName);
						eventData.SetText(0, text);
					}
				}
			}
			// saveBuyId is read by BuyCoinCallback only when OK is pressed, which happens after
			// this assignment.
			eventData.AddButtonEvent(0, BuyCoinCallback, true);
			saveBuyId = id;
		}
		private int saveBuyId;
		private int buyCenter;
		public void BuyCoinCallback()
		{
			// For a pack, saveBuyId picks one of the five boost IDs (0 to 4). A wait panel is
			// shown until the network reply arrives.
			if(curSelectedPackId != -1) {
				Metadata.PirateCoinShop pirateCoinShopTable = TableDataManager.GetMetadata<Metadata.PirateCoinShop>(this.curSelectedPackId);
				int[] boostIdList = new int[]{ pirateCoinShopTable.BoostID1, pirateCoinShopTable.BoostID2, pirateCoinShopTable.BoostID3, pirateCoinShopTable.BoostID4, pirateCoinShopTable.BoostID5 };

				Galrolio.Network.Write( new Message.Module.Shop.Boost {
					Id = boostIdList[saveBuyId],
				}, true);
				UIManager.Instance.Show<NetworkPreWaitPanel>();
			}
			else if(curSelectShopList != null) {
				// A missing Billing row returns silently. A failed Purchase call hides the wait
				// panel. Either way no network message is written here.
				if (curSelectShopList.IsBilling)
				{
					var shopId = curSelectShopList.ShopID[saveBuyId];

					Metadata.Billing tb = TableDataManager.GetMetadata<Metadata.Billing>(shopId);
					if (tb == null)
					{
						return;
					}

					Debug.Log("[Purchase] Try");
					if (!IAPManager.Instance.Purchase(tb))
					{
						Debug.Log("[Purchase] Fail");
						UIManager.Instance.Hide<NetworkPreWaitPanel>();
					}
					Debug.Log("[Purchase] Wait Result");
					return;
				}

				// Table-priced items send BuyShopItem with the chosen option's shop ID and show
				// the wait panel.
				Galrolio.Network.Write(new Message.Module.Shop.BuyShopItem
				{
					Id = curSelectShopList.ShopID[saveBuyId],
				}, true);
				UIManager.Instance.Show<NetworkPreWaitPanel>();
			}
		}

		/// <summary>
		/// Clears the shop-list selection and zeroes buyCenter, so BuyCoin maps slot indices
		/// directly to boost indices.
		/// </summary>
		public void SelectPack(int id)
		{
			curSelectShopList = null;
			curSelectedPackId = this.listPackId[id];
			buyCenter = 0;
			Selector.transform.SetParent(listPackBtn[id].transform);
			Selector.transform.localPosition = Vector3.zero;

			// Pack ID 3 uses alternate view text (801) and button names (150). OnPremiumPackList
			// also opens the platinum view for it.
			if(curSelectedPackId == 3) {
				PackViewText.Init(Enums.TextCategory.System, 801);
			}
			else {
				PackViewText.Init(Enums.TextCategory.System, 152);
			}

			// The six-button list is hidden because packs use only the five-button list.
			for(int i=0; i<6; i++) {
				this.listCoinBuyBtn_6[i].gameObject.SetActive(false);
			}

			Metadata.PirateCoinShop pirateCoinShopTable = TableDataManager.GetMetadata<Metadata.PirateCoinShop>(this.curSelectedPackId);
			if(pirateCoinShopTable == null) return;
			int[] boostIdList = new int[]{ pirateCoinShopTable.BoostID1, pirateCoinShopTable.BoostID2, pirateCoinShopTable.BoostID3, pirateCoinShopTable.BoostID4, pirateCoinShopTable.BoostID5 };

			// Each of the five boost slots is hidden when its boost row is missing.
			for(int i=0; i<5; i++) {
				Metadata.Boost boostTable = TableDataManager.GetMetadata<Metadata.Boost>(boostIdList[i]);
				if(boostTable == null) {
					this.listCoinBuyBtn[i].gameObject.SetActive(false);
					continue;
				}
				this.listCoinBuyBtn[i].gameObject.SetActive(true);
				Enums.Common.Currency currency = Enums.Common.Currency.Gold;
				int price = boostTable.Gold;
				// A boost with a gold price of 0 is sold for cash instead.
				if(boostTable.Gold == 0) {
					currency = Enums.Common.Currency.Cash;
					price = boostTable.Cash;
				}
				this.listCoinBuyBtn[i].Setting(currency, price);
				if(curSelectedPackId == 3) {
					this.listCoinBuyBtn[i].SettingName(TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 150)).GetText());
				}
			}

			// Text IDs step by 2 per pack index: index 0 uses 146/147 and index 1 uses 148/149.
			this.NameTapTitle.Init(Enums.TextCategory.System, 146+id*2);
			this.NameTapDescription.Init(Enums.TextCategory.System, 147+id*2);
		}
		[SerializeField]
		private Util.TableText PackViewText;

		/// <summary>
		/// Plays the close animation before hiding the panel.
		/// </summary>
		public void BackBtn()
		{
			SyncAnimation.OnCloseAnim(this.gameObject, CallbackBackBtn);
		}
		public void CallbackBackBtn()
		{
			UIManager.Instance.Hide<PirateCoinShopPanel>();
		}

		protected internal override void OnDestroy()
		{
		}

		/// <summary>
		/// Currency labels are updated every frame, truncating the totals to int.
		/// </summary>
		void Update() 
		{
			GoldText.SetNum((int)UserDataManager.Instance.GameMoney);
			JemText.SetNum((int)UserDataManager.Instance.CashMoney);
		}

		public void OnPremiumPackList()
		{
			if(this.curSelectedPackId == 3) {
				RetryBoostPanel panel = UIManager.Instance.Show<RetryBoostPanel>();
				panel.InitViewPlatinumPack();
			}
			else {
				RetryBoostPanel panel = UIManager.Instance.Show<RetryBoostPanel>();
				panel.InitViewPack();
			}
		}

		/// <summary>
		/// Finds the selected card's index and rebuilds the current tab with that card still
		/// selected. Nothing happens when no card is selected.
		/// </summary>
		public void Refresh() {
			if(selectShopItem != null) {
				int idx = 0;
				foreach(ShopItemInfo item in shopInfoList) {
					if(selectShopItem == item)
						break;
					idx++;
				}
				if(curTapId == 2){
					InitWantedPointShop(idx, curTapId);
				}
				else{
					InitNormalShop(idx, curTapId);
				}
			}
		}
	}
}
