using UnityEngine;

namespace UI
{
    /// <summary>
    /// The daily rewards of the bought reward pass, day by day; the days up to the given one are
    /// marked as received.
    /// </summary>
    [UIManager.UIAtt("CashReward")]
    public class CashReward : UI
    {
        [SerializeField]
        private Transform[] dayPos = new Transform[0];
        [SerializeField]
        private GameObject[] receivedMarks = new GameObject[0];

        public override bool IsStackable()
        {
            return true;
        }

        public override void OnClickEscape()
        {
            OnClickClose();
        }

        public void Init(int day)
        {
            for (int i = 0; i < dayPos.Length; ++i)
            {
                // The table numbers days from 1, so slot i shows day i + 1.
                Metadata.RewardDailyPurchase meta = TableDataManager.GetMetadata<Metadata.RewardDailyPurchase>(i + 1);
                // A day without metadata or reward keeps its slot empty but still gets its mark.
                if (meta != null && meta.Reward != null)
                {
                    UICoin2D coin = UIManager.Instance.Create<UICoin2D>(dayPos[i]);
                    coin.Init(Data.Card.GenerateDataWithSchemaData(meta.Reward.Id, 1), true);
                    coin.LoadAsset();
                }
                // With day 3, the marks for slots 0 to 2 show. receivedMarks needs at least as
                // many entries as dayPos.
                receivedMarks[i].SetActive(i < day);
            }
        }

        public void OnClickClose()
        {
            SyncAnimation.OnCloseAnim(gameObject, () => UIManager.Instance.Hide<CashReward>());
        }
    }
}
