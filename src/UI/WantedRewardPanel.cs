/*
 * Shows season reward previews as clickable coins and closes through a shared closing animation.
 * Init places the end rewards of WantedRank entries 9, 8 and 7 at the first three reward
 * positions. Each reward becomes a pirate card coin or an item coin depending on its card type,
 * and the coins are stored in the same order, so a click index maps to its coin.
 */
using System.Collections;
using UnityEngine;

namespace UI
{
    [UIManager.UIAtt("WantedRewardPanel")]
    public class WantedRewardPanel : UI
    {
        [SerializeField]
        private Transform[] rewardCoinPoses;

        /// <summary>
        /// Holds UICoin2D and UICoinItem components in creation order; OnClickCoin indexes into it.
        /// </summary>
        private ArrayList coins = new ArrayList();

        public override bool IsStackable()
        {
            return true;
        }

        public override void OnClickEscape()
        {
            OnClickClose();
        }

        private void CreateCoin(Metadata.Card endReward, Transform pos)
        {
            // Pirate cards become card data shown as a UICoin2D. Every other card type is built as
            // item data shown as a UICoinItem. Both use count 1 and have their resources loaded
            // before the coin is created.
            if (endReward.CharType == Enums.CardMeta.CardType.Pirate)
            {
                //보상아이템
                Data.Card card = Data.Card.GenerateDataWithSchemaData(endReward.Id, 1);
                ResourceManagerNew.Instance.Load(card, true);
                var coinPrefab = UIManager.Instance.Create<UICoin2D>(pos);
                coinPrefab.Init(card, true);
                coins.Add(coinPrefab);
            }
            else
            {
                //보상아이템
                var itemMetadata = Data.Item.GenerateDataWithSchemaData(endReward.Id, 1);
                ResourceManagerNew.Instance.Load(itemMetadata, true);
                var itemComponent = UIManager.Instance.Create<UICoinItem>(pos);
                itemComponent.Init(itemMetadata, true);
                coins.Add(itemComponent);
            }
        }

        public void Init()
        {
            CreateCoin(TableDataManager.GetMetadata<Metadata.WantedRank>(9).EndReward, rewardCoinPoses[0]);
            CreateCoin(TableDataManager.GetMetadata<Metadata.WantedRank>(8).EndReward, rewardCoinPoses[1]);
            CreateCoin(TableDataManager.GetMetadata<Metadata.WantedRank>(7).EndReward, rewardCoinPoses[2]);
        }

        public void OnClickCoin(int i)
        {
            // Picks the pirate view or the item info view by the stored coin's type.
            if (coins[i] is UICoin2D)
                UIManager.Instance.Show<SimpleCardInfoPanel>().InitClientPirate((coins[i] as UICoin2D).Data, SimpleCardInfoPanel.CloseTypeEnum.All, SimpleCardInfoPanel.PosType.Center);
            else
                UIManager.Instance.Show<SimpleCardInfoPanel>().Init((coins[i] as UICoinItem).Data, SimpleCardInfoPanel.CloseTypeEnum.All, SimpleCardInfoPanel.PosType.Center);
        }

        public void OnClickClose()
        {
            // The panel is hidden only after SyncAnimation calls back into Close.
            SyncAnimation.OnCloseAnim(gameObject, Close);
        }

        void Close()
        {
            UIManager.Instance.Hide<WantedRewardPanel>();
        }
    }
}
