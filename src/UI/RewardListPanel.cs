/*
 * Turns a RewardList's three reward entries into card or item data and asks ResourceManagerNew to
 * load each. It then hands them in order to three slots. Closing plays an animation and hides the
 * panel once it ends.
 */
using UnityEngine;
using UnityEngine.UI;
using static UIManager;

namespace UI
{
    [UIAtt("RewardListPanel")]
    public class RewardListPanel : MonoBehaviour
    {
        [SerializeField]
        RewaedListSlot[] rewaedListSlots;

        Metadata.RewardList rewardListMetadata;

        object[] RewardDatas;

        public void Init(Metadata.RewardList rewardListMetadata)
        {
            this.rewardListMetadata = rewardListMetadata;

            // A new array is built on every Init, and rewaedListSlots needs at least three
            // entries.
            RewardDatas = new object[3];
            PreLoad(ref RewardDatas[0], rewardListMetadata.Reward1, rewardListMetadata.Reward1Lv);
            PreLoad(ref RewardDatas[1], rewardListMetadata.Reward2, rewardListMetadata.Reward2Lv);
            PreLoad(ref RewardDatas[2], rewardListMetadata.Reward3, rewardListMetadata.Reward3Lv);

            // Loading is requested before the slots build their icons from the same data objects.
            ResourceManagerNew.Instance.Load(RewardDatas[0], true);
            ResourceManagerNew.Instance.Load(RewardDatas[1], true);
            ResourceManagerNew.Instance.Load(RewardDatas[2], true);

            rewaedListSlots[0].Init(RewardDatas[0]);
            rewaedListSlots[1].Init(RewardDatas[1]);
            rewaedListSlots[2].Init(RewardDatas[2]);
        }

        /// <summary>
        /// Writes straight into the caller's array element through ref. Cards always get level 1,
        /// so the level argument is ignored for them; items use it: a Reward2Lv of 3 gives an item
        /// level 3.
        /// </summary>
        void PreLoad(ref object data, Metadata.Card metadata, int level)
        {
            if ((int)metadata.CharType == 0)
                data = Data.Card.GenerateDataWithSchemaData(metadata.Id, 1, 0);
            else
                data = Data.Item.GenerateDataWithSchemaData(metadata.Id, level, -1, null);
        }

        public void OnClickClose()
        {
            SyncAnimation.OnCloseAnim(gameObject, Close);
        }

        void Close()
        {
            UIManager.Instance.Hide<RewardListPanel>();
        }
    }
}
