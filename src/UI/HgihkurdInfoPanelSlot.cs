/*
 * Displays one reward card inside the info panel. Init stores the card and level, then OnLoad
 * creates a pirate coin or an item coin under pivot, depending on the card type. A click opens a
 * card info panel for whichever coin exists, and culling hides or shows the pivot.
 */
using UnityEngine;
using Data;
using Enums;
using CardMeta = Enums.CardMeta;

namespace UI
{
	public class HgihkurdInfoPanelSlot : MonoBehaviour
	{
		[SerializeField]
		private Transform pivot;

		public UICoin2D PirateCoin;
		public UICoinItem ItemCoin;

		public Metadata.Card Metadata;
		private int level;

		/// <summary>
		/// level is the panel level being shown, and it is used only for accessory rewards.
		/// </summary>
		public void Init (Metadata.Card metadata, int level)
		{
			this.Metadata = metadata;
			this.level = level;

			ResourceManagerNew.Instance.Load (metadata, true);

			OnLoad ();
		}

		private void OnLoad ()
		{
			// When no pivot is assigned, the coin is created directly under this slot's own
			// transform.
			if (pivot == null) {
				pivot = this.transform;
			}

			if (Metadata.CharType == CardMeta.CardType.Pirate) {
				PirateCoin = UIManager.Instance.Create<UICoin2D> (pivot);

				Data.Card data = Data.Card.GenerateDataWithSchemaData (Metadata.Id, 1, 0);

				PirateCoin.Init (data, true);
			} else {
				ItemCoin = UIManager.Instance.Create<UICoinItem> (pivot);

				Data.Item data;
				// Accessories are generated at the panel level, while other item types use the
				// generator's overload that takes no level.
				if (Metadata.CharType == Enums.CardMeta.CardType.Accessory) {
					data = Data.Item.GenerateDataWithSchemaData (Metadata.Id, level);
				} else {
					data = Data.Item.GenerateDataWithSchemaData (Metadata.Id);
				}

				ItemCoin.Init (data, true);
			}
		}

		public void OnClick ()
		{
			// The two checks are independent, so each coin that is set opens its own info panel.
			if (ItemCoin != null) {
				UIManager.Instance.Show<SimpleCardInfoPanel> ().Init (ItemCoin.Data, SimpleCardInfoPanel.CloseTypeEnum.All, SimpleCardInfoPanel.PosType.Center);
			}

			if (PirateCoin != null) {
				UIManager.Instance.Show<SimpleCardInfoPanel> ().InitClientPirate (PirateCoin.Data, SimpleCardInfoPanel.CloseTypeEnum.All, SimpleCardInfoPanel.PosType.Center);
			}
		}

		public void OnCulling (bool isCulling)
		{
			pivot.gameObject.SetActive (!isCulling);
		}
	}
}
