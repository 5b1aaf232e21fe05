/*
 * Displays one reward card as a coin and opens an info panel when the coin is clicked. Init picks
 * the visual by card type: pirate cards get a character coin, and other cards get an item coin.
 * OnClick repeats the same type split to choose which SimpleCardInfoPanel init to call. Init must
 * run with a non-null card before OnClick, since OnClick reads the stored metadata directly.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Enums;
using Metadata;

namespace UI {
    public class ColosseumRewardPanelSlot : MonoBehaviour {
        private Card metadata;

        public void Init(Card metadata) {
            // A null card leaves the slot without a coin and leaves metadata unset.
            if (metadata == null) return;
            this.metadata = metadata;

            if (metadata.CharType == Enums.CardMeta.CardType.Pirate) {
                var coinPirate = UIManager.Instance.Create<UICoin2D>(this.transform);
                var data = Data.Card.GenerateDataWithSchemaData(this.metadata.Id, 1);
                coinPirate.Init(data, true);
            } else {
                var itemcoin = UIManager.Instance.Create<UICoinItem>(this.transform);
                var data = Data.Item.GenerateDataWithSchemaData(this.metadata.Id);
                itemcoin.Init(data, true);
            }
        }

        public void OnClick() {
            if (metadata.CharType == Enums.CardMeta.CardType.Pirate) {
                UIManager.Instance.Show<SimpleCardInfoPanel>().InitClientPirate(this.metadata, SimpleCardInfoPanel.CloseTypeEnum.All, SimpleCardInfoPanel.PosType.Center);
            } else {
                var data = Data.Item.GenerateDataWithSchemaData(this.metadata.Id);
                UIManager.Instance.Show<SimpleCardInfoPanel>().Init(data, SimpleCardInfoPanel.CloseTypeEnum.All, SimpleCardInfoPanel.PosType.Center);
            }
        }
    }
}
