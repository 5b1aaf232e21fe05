/*
 * Popup style that shows one skill in a main info block and lists awakening skills in slots that
 * can be picked. AddAwakeSkill fills a slot and may select it; selecting copies the skill into the
 * main block and enlarges its slot to 1.1 scale.
 */
using Metadata;
using UI.Popup;
using UnityEngine;
using UnityEngine.UI;
using static UIManager;
using UI;

// SkillInfoPopupStyle
namespace UI.Popup
{
    public class SkillInfoPopupStyle : DefualtPopupStyle
    {
        [SerializeField]
        private SkillInfo curSkillInfo;
        [SerializeField]
        private SkillInfo[] awakeSkillInfos;

        public void Init(Metadata.Skill metaData, Enums.Skill.SkillSourceType skillSource, bool isLock)
        {
            curSkillInfo.Init(metaData, skillSource, isLock);
        }

        public void AddAwakeSkill(Metadata.Skill metadata, int awakeNum, bool isAwakedSkill = false)
        {
            UIParent[0].gameObject.SetActive(true);

            awakeSkillInfos[awakeNum].Init(metadata, Enums.Skill.SkillSourceType.Awake, false);

            // The first slot is selected automatically when the main block has no skill yet; an
            // awakened skill is always selected, and UIParent[1] is moved onto its slot.
            if(awakeNum == 0 && curSkillInfo.Metadata == null)
            {
                OnSelectAwakeSkill(metadata);
            }
            else if(isAwakedSkill)
            {
                UIParent[1].gameObject.SetActive(true);
                UIParent[1].transform.position = awakeSkillInfos[awakeNum].transform.position;
                OnSelectAwakeSkill(metadata);
            }

            awakeNum++;
        }

        public void OnSelectAwakeSkill(Metadata.Skill metadata)
        {
            Init(metadata, Enums.Skill.SkillSourceType.Awake, false);

            foreach(var skillInfo in awakeSkillInfos)
            {
                // Slots are matched by metadata reference, and every other slot returns to normal
                // scale.
                if(skillInfo.Metadata != metadata)
                {
                    skillInfo.transform.localScale = Vector3.one;
                }
                else
                {
                    skillInfo.transform.localScale = Vector3.one * 1.1f;
                }
            }
        }

        public void OnClickAwakeSlot(SkillInfo CurSkillInfo)
        {
            // Clicks on empty slots are ignored.
            if (CurSkillInfo.Metadata == null)
                return;

            OnSelectAwakeSkill(CurSkillInfo.Metadata);
        }
    }
}
