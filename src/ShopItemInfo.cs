/*
 * Sets up one shop entry from a ShopList row and works out whether it can be bought. Init stores
 * the row and shows either the row's icon sprite or a coin widget built from the reward card. It
 * then applies the wanted-rank lock, the unlimited or limited board with its purchase counter, and
 * the info buttons, and each of these checks can only turn buyPossible off. The reward card is
 * found through ShopID[0]: through the Billing table when IsBilling is set, and through the Shop
 * table otherwise. InfomationBtn repeats that lookup to open a detail panel, while SelectItem
 * hands this entry to the coin shop panel, which can read the row and the buy flag back through
 * the two getters.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItemInfo : MonoBehaviour
{
	[SerializeField] Image Icon;
	//텍스트 2종류 파일 분리함
	[SerializeField] Util.TableText text;
	[SerializeField] GameObject Bord1;
	[SerializeField] GameObject Bord2;
	[SerializeField] Util.TableText bord2_text;
	[SerializeField] Text bord2_Pack;

	//원티드 제한
	[SerializeField] GameObject WantedLimmit;
	[SerializeField] Util.TableText WantedName;
	[SerializeField] Image WantedIcon;
	[SerializeField] GameObject AskBtn;
	[SerializeField] GameObject AskBtn2;

	//제한 타입 텍스트
	[SerializeField] Util.TableText LimmitText;

	/// <summary>
	/// Row given to Init; ActiveAskBtn and InfomationBtn read it, so Init must run before either is
	/// used.
	/// </summary>
	Metadata.ShopList table;
	/// <summary>
	/// Widgets created under Icon when the row has no sprite; this entry keeps them so a later Init
	/// can destroy them before building new ones.
	/// </summary>
	UI.UICoin2D uiCoin;
	UI.UICoinItem uiItem;

	/// <summary>
	/// Starts true and is only ever cleared by the checks in Init.
	/// </summary>
	bool buyPossible = true;

	/// <summary>
	/// Returns null until Init has run.
	/// </summary>
	public Metadata.ShopList GetShopListTable()
	{
		return table;
	}

	public bool GetIsPossibleBuy()
	{
		return buyPossible;
	}

	public void Init(Metadata.ShopList meta)
	{
		table = meta;
		if (table.IconSprite != null)
		{
			Icon.sprite = table.IconSprite;
			Icon.color = Color.white;
		}
		else
		{
			//아이콘 클리어 스프라이트 때문
			Icon.color = Color.clear;

			// Destroys widgets left by an earlier Init so a second call does not stack two coins
			// under the icon.
			if (uiCoin != null)
			{
				UIManager.Instance.Destory(uiCoin);
				uiCoin = null;
			}
			if (uiItem != null)
			{
				UIManager.Instance.Destory(uiItem);
				uiItem = null;
			}
			Metadata.Card card;

			// ShopID[0] keys the Billing table for paid items and the Shop table otherwise; the
			// reward card then comes from Billing.Reward or Shop.CardID.
			if (table.IsBilling == true)
			{
				Metadata.Billing billing = TableDataManager.GetMetadata<Metadata.Billing>(table.ShopID[0]);
				card = TableDataManager.GetMetadata<Metadata.Card>(billing.Reward);
			}
			else
			{
				Metadata.Shop shop = TableDataManager.GetMetadata<Metadata.Shop>(table.ShopID[0]);
				card = TableDataManager.GetMetadata<Metadata.Card>(shop.CardID);
			}

			if (card != null)
			{
				// Pirate cards get a UICoin2D built at level 1, and any other card type is shown
				// as an item widget; both are parented to Icon, raised 14 units and scaled to 1.1.
				if (card.CharType == Enums.CardMeta.CardType.Pirate)
				{
					Data.Card pirateData = Data.Card.GenerateDataWithSchemaData(card.Id, 1, 0);
					uiCoin = UIManager.Instance.Create<UI.UICoin2D>();
					uiCoin.Init(pirateData, true);
					uiCoin.LoadAsset();
					uiCoin.transform.SetParent(Icon.transform);
					uiCoin.transform.localPosition = new Vector3(0, 14);
					uiCoin.transform.localScale = new Vector3(1.1f, 1.1f);
				}
				else
				{
					Data.Item itemData = Data.Item.GenerateDataWithSchemaData(card.Id, -1, -1, null);
					uiItem = UIManager.Instance.Create<UI.UICoinItem>();
					uiItem.Init(itemData, false);
					uiItem.LoadAsset();
					uiItem.transform.SetParent(Icon.transform);
					uiItem.transform.localPosition = new Vector3(0, 14);
					uiItem.transform.localScale = new Vector3(1.1f, 1.1f);
				}
			}
		}

		WantedLimmit.SetActive(false);
		// A WantedRank of 0 means there is no rank requirement.
		if (meta.WantedRank != 0)
		{
			Metadata.WantedRank curWantedRank = Metadata.WantedRank.CurWantedRank(UserDataManager.Instance.WantedPoint);
			
			// Rank ids are compared as an order: with a required rank of 3 and a current rank of
			// 2, the lock overlay shows and the item cannot be bought; a null current rank skips
			// the lock.
			if (curWantedRank != null && curWantedRank.Id < meta.WantedRank)
			{
                WantedLimmit.SetActive(true);
				Metadata.WantedRank wantedRank = TableDataManager.GetMetadata<Metadata.WantedRank>(meta.WantedRank);
				if (wantedRank != null)
				{
					WantedName.Init(wantedRank.Name);
					WantedIcon.sprite = wantedRank.IconAsset;
				}
					
				buyPossible = false;
			}
		}

		// A Limit of 0 means no purchase cap, so only the text on the default board is set.
		if (meta.Limit == 0)
		{
			text.Init(Enums.TextCategory.Shop, table.ID);

			//광고 리워드 제한 검토
			if (table.ShopID[0] == 10300)
			{
				if (GlobalSave.Instance.isCashRewardBuyPossible == false)
				{
					buyPossible = false;
				}
			}

		}
		else
		{
			// Capped items switch to the second board, which carries the counter and the
			// limit-type text.
			Bord1.SetActive(false);
			Bord2.SetActive(true);

			// The board text comes from the Shop category keyed by the row ID; below, LimmitText
			// is filled by LimitType, and None leaves it as it was.
			bord2_text.Init(Enums.TextCategory.Shop, table.ID);


			//제한 타입에 따른 제한성 정보문구
			if (meta.LimitType == Enums.Common.LimitType.None)
			{
			}
			else if (meta.LimitType == Enums.Common.LimitType.Season)
			{
				LimmitText.Init(Enums.TextCategory.System, 680);
			}
			else if (meta.LimitType == Enums.Common.LimitType.Month)
			{
				LimmitText.Init(Enums.TextCategory.System, 679);
			}
			else if (meta.LimitType == Enums.Common.LimitType.Account)
			{
				LimmitText.Init(Enums.TextCategory.System, 800);
			}


			// The count for ShopID[0] is taken from Infos and then from Wanted, so a Wanted entry
			// overrides an Infos one; when neither list has an entry, the count stays 0.
			if (table.IsBilling == true)
			{
				int useCount = 0;

				// Without the purchase-count message the item is blocked, and the counter still
				// shows 0 / Limit.
				if (UserDataManager.PurchaseCountMsg == null)
				{
					buyPossible = false;
				}
				else
				{
					foreach (var item in UserDataManager.PurchaseCountMsg.Infos)
					{
						if (item.Id == table.ShopID[0])
						{
							useCount = item.Count;
							break;
						}
					}
					foreach (var item in UserDataManager.PurchaseCountMsg.Wanted)
					{
						if (item.Id == table.ShopID[0])
						{
							useCount = item.Count;
							break;
						}
					}
				}

				// The counter starts orange, for example "2 / 3"; at "3 / 3" or above it turns red
				// and buying is blocked.
				bord2_Pack.color = new Color(1, 0.7f, 0);
				bord2_Pack.text = useCount.ToString() + " / " + table.Limit.ToString();

				if (useCount >= table.Limit)
				{
					bord2_Pack.color = new Color(1, 0, 0);
					buyPossible = false;
				}
			}
			else
			{
				// Same counting and counter rules as the paid branch above.
				int useCount = 0;

				if (UserDataManager.PurchaseCountMsg == null)
				{
					buyPossible = false;
				}
				else
				{
					foreach (var item in UserDataManager.PurchaseCountMsg.Infos)
					{
						if (item.Id == table.ShopID[0])
						{
							useCount = item.Count;
							break;
						}
					}
					foreach (var item in UserDataManager.PurchaseCountMsg.Wanted)
					{
						if (item.Id == table.ShopID[0])
						{
							useCount = item.Count;
							break;
						}
					}
				}



				bord2_Pack.color = new Color(1, 0.7f, 0);
				bord2_Pack.text = useCount.ToString() + " / " + table.Limit.ToString();

				if (useCount >= table.Limit)
				{
					bord2_Pack.color = new Color(1, 0, 0);
					buyPossible = false;
				}
			}
		}

		ActiveAskBtn();
	}

	/// <summary>
	/// Hands this entry to the coin shop panel, and does nothing when that panel is not found.
	/// </summary>
	public void SelectItem()
	{
		UI.PirateCoinShopPanel panel = UIManager.Instance.Get<UI.PirateCoinShopPanel>();
		if (panel != null)
		{
			panel.SelectItem(this);
		}
	}

	// 조건 : Shop에 CardID가 없으면 X
	private void ActiveAskBtn()
	{
		// Both info buttons start hidden and are shown only when the reward card resolves through
		// the same table path Init uses.
		AskBtn.SetActive(false);
		AskBtn2.SetActive(false);

		if (table.IsBilling == true)
		{
			Metadata.Billing billing = TableDataManager.GetMetadata<Metadata.Billing>(table.ShopID[0]);
			Metadata.Card card = TableDataManager.GetMetadata<Metadata.Card>(billing.Reward);
			if (card == null)
				return;
		}
		else
		{
			Metadata.Shop shop = TableDataManager.GetMetadata<Metadata.Shop>(table.ShopID[0]);
			// A CardID of 0 means no card, so the lookup is skipped.
			if(shop.CardID == 0)
            {
				return;
            }
			Metadata.Card card = TableDataManager.GetMetadata<Metadata.Card>(shop.CardID);
			if (card == null)
				return;
		}

		AskBtn.SetActive(true);
		AskBtn2.SetActive(true);
	}

	//아이템의 정보 창을 호출 해주는 버튼
	public void InfomationBtn()
	{
		// Resolves the reward card as Init does, then picks a panel by card type; a card that does
		// not resolve opens nothing.
		if (table.IsBilling == true)
		{
			Metadata.Billing billing = TableDataManager.GetMetadata<Metadata.Billing>(table.ShopID[0]);
			Metadata.Card card = TableDataManager.GetMetadata<Metadata.Card>(billing.Reward);
			if (card == null)
				return;

			// Box cards use their Cost value as the BoxItem id, and the package panel then lists
			// that box's rewards.
			if (card.CharType == Enums.CardMeta.CardType.Box)
			{
                Metadata.BoxItem boxItem = TableDataManager.GetMetadata<Metadata.BoxItem>(card.Cost);
                if (boxItem == null)
                    return;

                UI.ShopPackageInfoPanel shopPackageInfoPanel = UIManager.Instance.Show<UI.ShopPackageInfoPanel>();
                shopPackageInfoPanel.InitViewShopPackage(boxItem);
            }
			else if (card.CharType == Enums.CardMeta.CardType.Pirate)
			{
				UIManager.Instance.Show<UI.SimpleCardInfoPanel>()
					.InitClientPirate(card, UI.SimpleCardInfoPanel.CloseTypeEnum.All, UI.SimpleCardInfoPanel.PosType.Center);
			}
			else
			{
				// Other card types are wrapped as item data with -1 for the two numeric arguments,
				// as Init does for its widget.
				Data.Item data = Data.Item.GenerateDataWithSchemaData(card.Id, -1, -1, null);

				UIManager.Instance.Show<UI.SimpleCardInfoPanel>()
					.Init(data, UI.SimpleCardInfoPanel.CloseTypeEnum.All, UI.SimpleCardInfoPanel.PosType.Center);
			}
		}
		else
		{
			// Same dispatch as the paid branch, with the card taken from Shop.CardID.
			Metadata.Shop shop = TableDataManager.GetMetadata<Metadata.Shop>(table.ShopID[0]);
			Metadata.Card card = TableDataManager.GetMetadata<Metadata.Card>(shop.CardID);
			if (card == null)
				return;

			if (card.CharType == Enums.CardMeta.CardType.Box)
			{
                Metadata.BoxItem boxItem = TableDataManager.GetMetadata<Metadata.BoxItem>(card.Cost);
                if (boxItem == null)
                    return;

                UI.ShopPackageInfoPanel shopPackageInfoPanel = UIManager.Instance.Show<UI.ShopPackageInfoPanel>();
                shopPackageInfoPanel.InitViewShopPackage(boxItem);
            }
			else if (card.CharType == Enums.CardMeta.CardType.Pirate)
			{
                UIManager.Instance.Show<UI.SimpleCardInfoPanel>()
					.InitClientPirate(card, UI.SimpleCardInfoPanel.CloseTypeEnum.All, UI.SimpleCardInfoPanel.PosType.Center);
			}
			else
			{
				Data.Item data = Data.Item.GenerateDataWithSchemaData(card.Id, -1, -1, null);

				UIManager.Instance.Show<UI.SimpleCardInfoPanel>()
					.Init(data, UI.SimpleCardInfoPanel.CloseTypeEnum.All, UI.SimpleCardInfoPanel.PosType.Center);
			}
		}
	}
}
