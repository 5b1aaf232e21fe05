using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    /// <summary>
    /// Rewards for watching a video: the boon and the instant step, each with the time left
    /// before it can be watched again. The server grants the reward once the video has ended.
    /// </summary>
    [UIManager.UIAtt("FreeAwardPanel")]
    public class FreeAwardPanel : UI
    {
        [SerializeField]
        private Button boonButton;
        [SerializeField]
        private Text boonTime;
        [SerializeField]
        private Button instantStepButton;
        [SerializeField]
        private Text instantStepTime;
        [SerializeField]
        private Transform instantStepRewardPos;

        private GameObject instantStepReward;

        public override bool IsStackable()
        {
            return true;
        }

        public override void OnClickEscape()
        {
            OnClickClose();
        }

        public void Init()
        {
            Refresh();
        }

        public void Refresh()
        {
            // The previous icon is removed first, so repeated Refresh calls do not stack icons.
            if (instantStepReward != null)
                Destroy(instantStepReward);

            Metadata.AdReward reward = TableDataManager.GetMetadata<Metadata.AdReward>(AdsManager.Instance.InstantStepAdsId);
            // Missing metadata or a reward id of 0 leaves the spot without an icon.
            if (reward != null && reward.Reward != 0)
            {
                UICoin2D coin = UIManager.Instance.Create<UICoin2D>(instantStepRewardPos);
                coin.Init(Data.Card.GenerateDataWithSchemaData(reward.Reward, 1), true);
                coin.LoadAsset();
                instantStepReward = coin.gameObject;
            }
        }

        void Update()
        {
            SetWait(boonButton, boonTime, AdsManager.Instance.NextBoonAdsTime);
            SetWait(instantStepButton, instantStepTime, AdsManager.Instance.NextInstantStepAdsTime);
        }

        static void SetWait(Button button, Text time, System.DateTime next)
        {
            // The next times must be UTC; DateTime subtraction does not convert between kinds.
            System.TimeSpan left = next - System.DateTime.UtcNow;
            // The button becomes usable, and the text empty, once the wait has run out.
            button.interactable = left.TotalSeconds <= 0;
            // Minutes are total minutes, so a 75 minute wait shows 75:00.
            time.text = left.TotalSeconds <= 0 ? string.Empty : string.Format("{0:D2}:{1:D2}", (int)left.TotalMinutes, left.Seconds);
        }

        public void OnClickBoon()
        {
            AdsManager.Instance.ShowBoonAds();
        }

        public void OnClickInstantStep()
        {
            AdsManager.Instance.ShowInstantStepRewardAds();
        }

        public void OnClickClose()
        {
            SyncAnimation.OnCloseAnim(gameObject, () => UIManager.Instance.Hide<FreeAwardPanel>());
        }
    }
}
