/*
 * Popup panel that lists reward coins, taken either from one box item or from the global premium
 * pack list, each with a button that opens that coin's own information view. Closing runs the
 * shared close animation before hiding, and OnRetryBoost shows the wait panel and sends a
 * RetryBoost request.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Enums;

namespace UI
{
    [UIManager.UIAtt("ShopPackageInfoPanel")]
    public class ShopPackageInfoPanel : MonoBehaviour
    {
		[SerializeField] private GameObject[] listPos;
		[SerializeField] private Text[] coinNames;
		[SerializeField] private Text text;
		[SerializeField] private GameObject Onebtn;
		[SerializeField] private GameObject Twobtn;
		[SerializeField] Material grayScale;

		private List<GameObject> listSelect = new List<GameObject>();

		public void OnClickClose()
		{
			SyncAnimation.OnCloseAnim(gameObject, Close);	
		}

		void Close()
		{
            UIManager.Instance.Hide<ShopPackageInfoPanel>();
		}

		public void OnRetryBoost()
		{
			UIManager.Instance.Show<NetworkPreWaitPanel>();
			var msg = new Message.Module.Shop.RetryBoost();
			Galrolio.Network.Write(msg, true);
		}

		public void InitViewShopPackage(Metadata.BoxItem box)
		{
			Onebtn.SetActive(true);
			Twobtn.SetActive(false);
			text.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 617)).GetText();
			// Reads a fixed ten reward slots, so box.Reward, listPos and coinNames need at least
			// ten entries; a reward of 0 hides its slot, and an unknown card id leaves the slot as
			// it is.
			for (int i = 0; i < 10; ++ i)
			{
				if (box.Reward[i] == 0)
				{
					listPos[i].gameObject.SetActive(false);
					continue;
				}

				Metadata.Card card = TableDataManager.GetMetadata<Metadata.Card>(box.Reward[i]);
				if (card == null)
				{
					continue;
				}

				// Pirates become UICoin2D at level 1 and other cards become UICoinItem built with
				// 1 where the shop entry passes -1; each gets its name when one exists and an
				// added Button that forwards to its OnClickInformation.
				if (card.CharType == Enums.CardMeta.CardType.Pirate)
				{
					Data.Card data = Data.Card.GenerateDataWithSchemaData(card.Id, 1, 0);
					UICoin2D ui = UIManager.Instance.Create<UICoin2D>(listPos[i].transform);
					if(data != null && data.metadata != null && coinNames[i] != null && data.metadata.Name != null)
					{
						coinNames[i].text = data.metadata.Name.GetText();
					}
					ui.Init(data, true);
					ui.LoadAsset();
					Button btn = ui.gameObject.AddComponent<Button>();
					btn.onClick.AddListener(ui.OnClickInformation);
				}
				else
				{
					Data.Item data = Data.Item.GenerateDataWithSchemaData(card.Id, 1, -1, null);
					UICoinItem ui = UIManager.Instance.Create<UICoinItem>(listPos[i].transform);
					if(data != null && data.metadata != null && coinNames[i] != null && data.metadata.Name != null)
					{
						coinNames[i].text = data.metadata.Name.GetText();
					}
					ui.Init(data, true);
					ui.LoadAsset();
					Button btn = ui.gameObject.AddComponent<Button>();
					btn.onClick.AddListener(ui.OnClickInformation);
				}
			}
		}
		
		public void InitViewPack()
		{
			Onebtn.SetActive(true);
			Twobtn.SetActive(false);
			text.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 272)).GetText();
			int count = 0;
			foreach (var pack in GlobalSave.Instance.listPremiumPack)
			{
				// Fills positions in list order and stops once every position is used, so five
				// packs with four positions shows the first four.
				if (count >= listPos.Length)
					return;
			
				UICoin2D ui = UIManager.Instance.Create<UICoin2D>(listPos[count].transform);
				Data.Card data = Data.Card.GenerateDataWithSchemaData(pack, 1, 0);
				ui.Init(data, true);
				ui.LoadAsset();
				Button btn = ui.gameObject.AddComponent<Button>();
				btn.onClick.AddListener(ui.OnClickInformation);
				count++;
			}
		}
	}
}
