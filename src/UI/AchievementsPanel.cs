using System.Collections.Generic;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// The player's missions of one period with their progress; a finished, unclaimed mission
    /// offers its reward. Setting RefreshTourch rebuilds the list on the next frame.
    /// </summary>
    [UIManager.UIAtt("AchievementsPanel")]
    public class AchievementsPanel : UI
    {
        [SerializeField]
        private AchievementsSlot slotPrefab;

        /// <summary>
        /// Checked in Update, so however often it is set before the next frame, the list is rebuilt
        /// only once.
        /// </summary>
        public bool RefreshTourch = false;

        /// <summary>
        /// Daily until another type is chosen; InitDaily sets it again before rebuilding.
        /// </summary>
        private Enums.Common.MissionType missionType = Enums.Common.MissionType.Daily;
        private List<AchievementsSlot> slots = new List<AchievementsSlot>();

        public override bool IsStackable()
        {
            return true;
        }

        public override void OnClickEscape()
        {
            OnClickClose();
        }

        public void InitDaily()
        {
            missionType = Enums.Common.MissionType.Daily;
            RefreshUI();
        }

        void Update()
        {
            if (RefreshTourch)
            {
                RefreshTourch = false;
                RefreshUI();
            }
        }

        public override void RefreshUI()
        {
            foreach (AchievementsSlot slot in slots)
                Destroy(slot.gameObject);
            // Old rows are destroyed first. The prefab shares their parent as a hidden template,
            // so it is kept and only switched off.
            slots.Clear();
            slotPrefab.gameObject.SetActive(false);

            // With no mission data the list simply stays empty.
            if (UserDataManager.Instance.Missions == null)
                return;

            foreach (Schema.Data.Mission mission in UserDataManager.Instance.Missions)
            {
                Metadata.Mission meta = TableDataManager.GetMetadata<Metadata.Mission>(mission.Id);
                // Missions without metadata, or of another type than the chosen one, get no row.
                if (meta == null || meta.Type != missionType)
                    continue;

                AchievementsSlot slot = Instantiate(slotPrefab);
                // False keeps the prefab's local layout under the parent instead of its world
                // position.
                slot.transform.SetParent(slotPrefab.transform.parent, false);
                slot.gameObject.SetActive(true);
                slot.Init(mission, meta);
                slots.Add(slot);
            }
        }

        public void OnClickClose()
        {
            SyncAnimation.OnCloseAnim(gameObject, () => UIManager.Instance.Hide<AchievementsPanel>());
        }
    }
}
