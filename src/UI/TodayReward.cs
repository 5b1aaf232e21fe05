using UnityEngine;

namespace UI
{
    /// <summary>
    /// The week of daily login rewards of one reward set; the days up to today are marked as
    /// received (the server has already given today's reward).
    /// </summary>
    [UIManager.UIAtt("TodayReward")]
    public class TodayReward : UI
    {
        [SerializeField]
        private Transform[] dayPos = new Transform[7];
        [SerializeField]
        private GameObject[] receivedMarks = new GameObject[7];

        public override bool IsStackable()
        {
            return true;
        }

        public override void OnClickEscape()
        {
            OnClickClose();
        }

        public void InitDaily(int id, int day)
        {
            Metadata.RewardDailyNormal meta = TableDataManager.GetMetadata<Metadata.RewardDailyNormal>(id);
            if (meta == null)
                return;

            Metadata.Card[] rewards = { meta.Reward1, meta.Reward2, meta.Reward3, meta.Reward4, meta.Reward5, meta.Reward6, meta.Reward7 };
            // The loop is bounded by dayPos as well as by the seven rewards. receivedMarks must be
            // at least as long as dayPos.
            for (int i = 0; i < rewards.Length && i < dayPos.Length; ++i)
            {
                if (rewards[i] != null)
                {
                    UICoin2D coin = UIManager.Instance.Create<UICoin2D>(dayPos[i]);
                    coin.Init(Data.Card.GenerateDataWithSchemaData(rewards[i].Id, 1), true);
                    coin.LoadAsset();
                }
                // day is the number of days already received. For example, day 3 marks indices 0
                // to 2. The mark is set even when a day has no reward.
                receivedMarks[i].SetActive(i < day);
            }
        }

        public void OnClickClose()
        {
            SyncAnimation.OnCloseAnim(gameObject, () => UIManager.Instance.Hide<TodayReward>());
        }
    }
}
