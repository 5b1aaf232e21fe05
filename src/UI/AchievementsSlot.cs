using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    /// <summary>
    /// One mission row of the AchievementsPanel: its icon, progress and reward button.
    /// </summary>
    public class AchievementsSlot : MonoBehaviour
    {
        [SerializeField]
        private Image icon;
        [SerializeField]
        private Text progressText;
        [SerializeField]
        private GameObject rewardButton;
        [SerializeField]
        private GameObject completeMark;

        private Schema.Data.Mission mission;

        public void Init(Schema.Data.Mission mission, Metadata.Mission meta)
        {
            this.mission = mission;
            // The sprite is loaded once and cached on the shared metadata, so later rows for the
            // same mission reuse it.
            if (meta.IconAsset == null)
                meta.IconAsset = ResourceManagerNew.Instance.Load<Sprite>("2d_common.unity3d", meta.Icon);
            icon.sprite = meta.IconAsset;

            int cnt = 0;
            int max = 0;
            bool rewardable = Metadata.Mission.CheckMisson(mission, ref cnt, ref max);
            // Progress is capped at the maximum, so 7 done of 5 shows "5 / 5".
            progressText.text = Mathf.Min(cnt, max) + " / " + max;
            rewardButton.SetActive(rewardable);
            completeMark.SetActive(mission.Reward != 0);
        }

        public void OnClickReward()
        {
            // Only the mission id is sent; this row does not change until the panel builds it
            // again.
            Galrolio.Network.Write(new Message.Module.Synchronize.RewardMission { Id = mission.Id }, true);
        }
    }
}
