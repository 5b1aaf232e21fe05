/*
 * Fills the Hgihkurd mode panel: Init writes the current stage, stage count and level as image
 * numbers, and adds one SkillInfo entry under the list transform for each acquired skill.
 */
using UnityEngine;
using System.Collections.Generic;

namespace UI
{
    [UIManager.UIAtt("InGameHgihkurdPaner")]
    public class InGameHgihkurdPanel : UI
    {
        [SerializeField]
        private SkillInfo skillInfoPrefap;

        [SerializeField]
        private Transform list;

        [SerializeField]
        private UIImageText nowStageImageText;

        [SerializeField]
        private UIImageText stageCountImageText;

        [SerializeField]
        private UIImageText LevelNum;

        /// <summary>
        /// 해긔꿀 모드 패널을 띄운다.
        /// </summary>
        /// <param name="nowStage">현재 해긔꿀 스테이지</param>
        /// <param name="stageCount">총 해긔꿀 스테이지</param>
        /// <param name="skillList">획득한 해긔꿀 능력</param>
        public void Init(int nowStage, int stageCount, List<Metadata.Skill> skillList, int level = 0)
        {
            nowStageImageText.SetNum(nowStage);
            stageCountImageText.SetNum(stageCount);
            // level is 0 when the caller leaves it out.
            LevelNum.SetNum(level);

            foreach (Metadata.Skill skill in skillList)
            {
                // Entries are only added here, never removed, so a second Init call keeps the
                // first call's entries in the list.
                SkillInfo info = Object.Instantiate<SkillInfo>(skillInfoPrefap);
                info.Init(skill, Enums.Skill.SkillSourceType.Awake, false);

                info.transform.SetParent(list, false);
                info.gameObject.SetActive(true);
            }
        }
    }
}
