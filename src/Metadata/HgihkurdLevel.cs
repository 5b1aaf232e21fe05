/*
 * HgihkurdLevel rows are keyed by StageLv. They hold normal and hard gold, stage grouping and
 * count, level and rank bonuses, a background prefab, up to ten added skills and reward settings,
 * with no behaviour beyond the inherited hooks.
 */
namespace Metadata
{
    using UnityEngine;

    public class HgihkurdLevel : Metadata
    {
        [Metadata.Key]
        public readonly int StageLv;
        public readonly int NormalGold;
        public readonly int HardGold;
        public readonly int StageGroup;
        public readonly int StageCount;
        public readonly int LvPlus;
        public readonly int RankPlus;
        public readonly string BackGround;
        /// <summary>
        /// The attribute names bundle background_prefab.unity3d and the BackGround field, pairing
        /// this prefab with that string.
        /// </summary>
        [ResourceManagerNew.AssetBundle("background_prefab.unity3d", "BackGround", true, 1)]
        public GameObject BackGroundPrefab;
        /// <summary>
        /// AddSkillCount is stored as its own column, next to the ten AddSkill fields that follow.
        /// </summary>
        public readonly int AddSkillCount;
        [ResourceManagerNew.LoadResource]
        public readonly Skill AddSkill1;
        [ResourceManagerNew.LoadResource]
        public readonly Skill AddSkill2;
        [ResourceManagerNew.LoadResource]
        public readonly Skill AddSkill3;
        [ResourceManagerNew.LoadResource]
        public readonly Skill AddSkill4;
        [ResourceManagerNew.LoadResource]
        public readonly Skill AddSkill5;
        [ResourceManagerNew.LoadResource]
        public readonly Skill AddSkill6;
        [ResourceManagerNew.LoadResource]
        public readonly Skill AddSkill7;
        [ResourceManagerNew.LoadResource]
        public readonly Skill AddSkill8;
        [ResourceManagerNew.LoadResource]
        public readonly Skill AddSkill9;
        [ResourceManagerNew.LoadResource]
        public readonly Skill AddSkill10;
        /// <summary>
        /// MainReward, SubReward and SubRewardCount are plain integers, and RewardList is a
        /// separate field of type RewardList.
        /// </summary>
        public readonly int MainReward;
        public readonly int SubReward;
        public readonly int SubRewardCount;
        public readonly RewardList RewardList;

        public HgihkurdLevel()
        {
        }
    }
}
