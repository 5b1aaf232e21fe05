using UnityEngine;
using UnityEngine.UI;
using Enums;
using Metadata;

namespace UI
{
    /// <summary>
    /// 해적 각성의 스킬 슬롯
    /// </summary>
    public class PirateAwakePanelSkillSlot : SkillInfo
    {
        /// <summary>
        /// UI 매니저
        /// </summary>
        private PirateAwakePanel mainPanel = null;
        
        /// <summary>
        /// 현재 애니메이션 정보
        /// </summary>
        private Animator animator;

        private void Start()
        {
            
            // Looked up from UIManager in Start, so it is null until the slot's first frame.
            mainPanel = UIManager.Instance.Get<PirateAwakePanel>();
            animator = GetComponent<Animator>();
        }

        /// <summary>
        /// 언급된 애니메이션 재생
        /// </summary>
        public void Play(string aniname)
        {
            // Requires an Animator on the same object; Play before Start has run throws because
            // animator is still null.
            animator.Play(aniname);
        }
    }
}
