/*
 * Skill entry of the awakening panel. Init fills the skill display as an awakening-sourced skill,
 * and four methods play enter and return animations. The isOn flag pairs them, so an enter clip
 * plays only from the off state and a return clip only from the on state; repeated calls in the
 * same state do nothing.
 */
using Enums.Skill;
using Metadata;
using UnityEngine;

namespace UI
{
    public class PirateAwakeSkillSlot_New : MonoBehaviour
    {
        // Prefab_References
        [SerializeField]
        SkillInfo skillInfo;

        [SerializeField] Animator animator;

        // Property
        PirateAwakePanel_New mainPanel;

        /// <summary>
        /// Both animation pairs share this flag, so a finished-enter can be undone by the plain
        /// return and a plain enter by the finished return.
        /// </summary>
        bool isOn = false;

        public void Init(Metadata.Skill skillMeta, PirateAwakePanel_New mainPanel)
        {
            this.mainPanel = mainPanel;
            skillInfo.Init(skillMeta, SkillSourceType.Awake, false);
        }

        // Use this for initialization
        void Start()
        {
            mainPanel = UIManager.Instance.Get<PirateAwakePanel_New>();
        }

        public void PlayAnim()
        {
            if (isOn)
            {
                return;
            }

            isOn = true;
            animator.Play("Awake_Skill_Slot");
        }

        public void ReturnAnim()
        {
            if (!isOn)
            {
                return;
            }

            isOn = false;
            animator.Play("Awake_Skill_Slot_Return");
        }

        public void PlayFinishedAnim()
        {
            if (isOn)
            {
                return;
            }

            isOn = true;
            animator.Play("Awake_Skill_SlotFinished");
        }

        public void ReturnFinishedAnim()
        {
            if (!isOn)
            {
                return;
            }

            isOn = false;
            animator.Play("Awake_Skill_SlotFinished_Return");
        }
    }
}
