using System;
using Random = UnityEngine.Random;
using Enums;
using Message;
using Metadata;
using Schema;

namespace UI.PiratesManage
{
    /// <summary>
    /// 해적관리 UI 인터페이스. 단계별로 구현함.
    /// </summary>
    public class BaseState
    {
        /// <summary>
        /// UI 매니저
        /// </summary>
        protected PiratesManagePanel mainPanel;

        /// <summary>
        /// States are created with no arguments; nothing is bound until Init runs, so mainPanel
        /// stays null until then.
        /// </summary>
        public BaseState()
        {
        }

        /// <summary>
        /// 초기화
        /// </summary>
        /// <param name="mainPanel"></param>
        public virtual void Init(PiratesManagePanel mainPanel)
        {
            // Ignores the argument and always uses the PiratesManagePanel registered with
            // UIManager, so the panel passed in has no effect on which panel the state drives.
            this.mainPanel = UIManager.Instance.Get<PiratesManagePanel>();
        }

        /// <summary>
        /// 변경 이전 준비 
        /// </summary>
        public virtual void PreState()
        {
        }

        /// <summary>
        /// 상태 시작
        /// </summary>
        public virtual void OnStartState(object data = null)
        {
        }

        /// <summary>
        ///초기 상태
        /// </summary>
        public virtual void OnFirstState()
        {
        }

        /// <summary>
        /// 상태 종료
        /// </summary>
        public virtual void OnExitState()
        {
        }

        /// <summary>
        /// 스크롤 닫힘
        /// </summary>
        public virtual void OnScrollClosed()
        {
        }

        /// <summary>
        /// 슬롯 선택시
        /// </summary>
        public virtual void OnSelectCoin(UIPiratesManageItemSlot slot)
        {
        }

        /// <summary>
        /// 슬롯 선택시
        /// </summary>
        public virtual void OnSelectCoin(UIPiratesManagePirateSlot slot)
        {
        }

        /// <summary>
        /// 슬롯에 코인 생성시
        /// </summary>
        public virtual void OnCreateCoin(UIPiratesManageItemSlot slot)
        {
        }

        /// <summary>
        /// 슬롯에 코인 생성시
        /// </summary>
        public virtual void OnCreateCoin(UIPiratesManagePirateSlot slot)
        {
        }

        /// <summary>
        /// 확인 버튼 클릭
        /// </summary>
        public virtual void OnConfirm()
        {
        }

        /// <summary>
        /// 닫기 버튼 클릭
        /// </summary>
        public virtual void OnClose()
        {
        }

        /// <summary>
        /// Empty by default; a state that needs per-frame work overrides this.
        /// </summary>
        public virtual void Update()
        {
        }
    }
}
