using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Effect;
using Enums;
using Schema;
using Message;
using Metadata;

namespace UI
{
    /// <summary>
    /// 인물 각성창
    /// </summary>
    [UIManager.UIAtt("PirateAwakePanel")]
    public class PirateAwakePanel : UI
    {
		/// <summary>
		/// 각성 바구니 문구
		/// </summary>
		[SerializeField]
        Util.TableText notice;
        /// <summary>
        /// 각성에 필요한 맥주 개수 텍스트 
        /// </summary>
        [SerializeField]
        private UIImageText beerCost;

        /// <summary>
        /// 각성에 필요한 금화 개수 텍스트
        /// </summary>
        [SerializeField]
        private UIImageText goldCost;

        /// <summary>
        /// 각성 바구니 변경 배열
        /// </summary>
        [SerializeField]
        private PirateAwakePanelSkillSlot[] awakeSkillSlots;

        /// <summary>
        /// 현재 각성 바구니
        /// </summary>
        [SerializeField]
        private SkillInfo lastAwakeSkillSlot;
        
        /// <summary>
        /// 새로 각성된 스킬 바구니
        /// </summary>
        [SerializeField]
        private SkillInfo resultAwakeSkillSlot;

        /// <summary>
        /// 각성 버튼
        /// </summary>
        [SerializeField]
        private UnityEngine.UI.Text awakeButton;

        /// <summary>
        /// 각성 되돌리기 버튼들을 담은 Set
        /// </summary>
        [SerializeField]
        private GameObject returnAwakeButtonSet;

        /// <summary>
        /// 완료 버튼
        /// </summary>
        [SerializeField]
        private GameObject completeButton;

        /// <summary>
        /// 닫기 버튼
        /// </summary>
        [SerializeField]
        private GameObject closeButton;

        /// <summary>
        /// 사용할 각성 1차 연출
        /// </summary>
        [SerializeField]
        private Effect.BaseEffect awake1Prefap;

        /// <summary>
        /// 사용할 각성 2차 연출
        /// </summary>
        [SerializeField]
        private Effect.BaseEffect awake2Prefap;

        /// <summary>
        /// 사용할 각성 3차 연출
        /// </summary>
        [SerializeField]
        private Effect.BaseEffect awake3Prefap;

        /// <summary>
        /// 사용할 각성 4차 연출
        /// </summary>
        [SerializeField]
        private Effect.BaseEffect awake4Prefap;
        
        /// <summary>
        /// 금화 개수를 나태내는 이미지 그룹
        /// </summary>
        [SerializeField]
        private UIImageText goldImageText;

        /// <summary>
        /// 맥주 개수를 나태내는 이미지 그룹
        /// </summary>
        [SerializeField]
        private UIImageText magicBeerUIImageText;
        
        /// <summary>
        /// 각성 스킬 리스트가 있는 캔버스
        /// </summary>
        [SerializeField]
        private Canvas skillListCanvas;

        /// <summary>
        /// 각성창이 닫힌 이후의 콜백함수
        /// </summary>
        private Calback calback;

        /// <summary>
        /// 현재 각성창 상태
        /// 각성창이 빠르게 이벤트를 받아 애니메이션 처리가 제대로 되지 않는 버그 수정
        /// </summary>
        private StateType state;

        /// <summary>
        /// 선택된 캐릭터
        /// </summary>
        private Data.Card character;

        /// <summary>
        /// 유지중인 최초에 각성으로 얻은 스킬
        /// </summary>
        private Metadata.Skill lastAwakeSkill;

        /// <summary>
        /// 초기 각성의 번호
        /// </summary>
        public int LastAwakeSkillNum = 0;

        /// <summary>
        /// 각성의 번호
        /// </summary>
        public int ResultAwakeSkillNum = 0;


        public Effect.BaseEffect Awake1Object;
        public Effect.BaseEffect Awake2Object;
        public Effect.BaseEffect Awake3Object;
        public Effect.BaseEffect Awake4Object;

        /// <summary>
        /// 사용중인 각성 연출
        /// </summary>
        private Effect.BaseEffect awkakeEffect;

        /// <summary>
        /// 창 상태
        /// </summary>
        enum StateType
        {
            Inited, 
            Awaking,
            Awaked,
            RollBack,
        }
        
        public delegate void Calback();
        
        public override bool IsStackable()
        {
            return true;
        }
        
        public override void OnClickEscape()
        {
            OnClickClose();
        }

        /// <summary>
        /// 초기화 
        /// </summary>
        public void Awake()
        {
            // Costs come from Config and are set once here, so a change to Config.Awake while the
            // panel exists is not shown until it is recreated.
            beerCost.SetNum(Config.Awake.Beer);
            goldCost.SetNum(Config.Awake.Gold);

            // Sorting order 1 is the resting layer; AwakeStart switches on overrideSorting so the
            // skill list draws against the effects.
            SetSkillListCanersLayer(1);

            //각성 연출 프리팹 생성해두기
            Awake1Object = UnityEngine.Object.Instantiate(this.awake1Prefap) as Effect.BaseEffect;
            // Each effect is cloned once, kept under this panel and hidden; CreateEffect later
            // spawns copies from these clones, not from the prefabs.
            Awake1Object.transform.SetParent(this.transform);
            Awake1Object.gameObject.SetActive(false);
            // Strips Unity's "(Clone)" suffix so the clone keeps the prefab's name.
            Awake1Object.name = Awake1Object.name.Replace("(Clone)", string.Empty);
            Awake2Object = UnityEngine.Object.Instantiate(this.awake2Prefap) as Effect.BaseEffect;
            Awake2Object.transform.SetParent(this.transform);
            Awake2Object.gameObject.SetActive(false);
            Awake2Object.name = Awake2Object.name.Replace("(Clone)", string.Empty);
            Awake3Object = UnityEngine.Object.Instantiate(this.awake3Prefap) as Effect.BaseEffect;
            Awake3Object.transform.SetParent(this.transform);
            Awake3Object.gameObject.SetActive(false);
            Awake3Object.name = Awake3Object.name.Replace("(Clone)", string.Empty);
            Awake4Object = UnityEngine.Object.Instantiate(this.awake4Prefap) as Effect.BaseEffect;
            Awake4Object.transform.SetParent(this.transform);
            Awake4Object.gameObject.SetActive(false);
            Awake4Object.name = Awake4Object.name.Replace("(Clone)", string.Empty);
        }

        /// <summary>
        ///  캔버스 레이어 지정
        /// </summary>
        public void SetSkillListCanersLayer(int layer)
        {
            skillListCanvas.sortingOrder = layer;
        }
        
        /// <summary>
        /// 초기화 
        /// </summary>
        /// <param name="character">선태된 캐릭터</param>
        /// <param name="calback">각성창이 닫힌 이후의 콜백함수</param>
        public void Init(Data.Card character ,Calback calback = null)
        {
            this.calback = calback;
            this.character = character;

            // Slot i shows A_Skill{i}, so the awake number from the server is 1-based: awake N
            // lights awakeSkillSlots[N - 1]. The array must hold at least five slots.
            awakeSkillSlots[0].Init(character.metadata.A_Skill0, Enums.Skill.SkillSourceType.Awake, false);
            awakeSkillSlots[1].Init(character.metadata.A_Skill1, Enums.Skill.SkillSourceType.Awake, false);
            awakeSkillSlots[2].Init(character.metadata.A_Skill2, Enums.Skill.SkillSourceType.Awake, false);
            awakeSkillSlots[3].Init(character.metadata.A_Skill3, Enums.Skill.SkillSourceType.Awake, false);
            awakeSkillSlots[4].Init(character.metadata.A_Skill4, Enums.Skill.SkillSourceType.Awake, false);
            // Awake 0 means the character has never awakened; this value is what a rollback
            // restores.
            LastAwakeSkillNum = character.schemadata.Awake;
            lastAwakeSkill = character.GetAwakeSkill();
            
            resultAwakeSkillSlot.gameObject.SetActive(false);
            returnAwakeButtonSet.SetActive(false);
            completeButton.SetActive(false);
            // With no current awake skill the "held" slot is hidden and notice 249 is shown
            // instead of 250.
            if (this.lastAwakeSkill == null)
            {
				//각성한 적이없음
				notice.Init (Enums.TextCategory.System, 249);
                lastAwakeSkillSlot.gameObject.SetActive(false);
            }
            else
            {
                //각성한 적이있음
                notice.Init (Enums.TextCategory.System, 250);
                lastAwakeSkillSlot.gameObject.SetActive(true);
                this.lastAwakeSkillSlot.Init(this.lastAwakeSkill, Enums.Skill.SkillSourceType.Awake, false);
            }

            // Balances are cast to int for display; values above int.MaxValue would wrap.
            goldImageText.SetNum((int)UserDataManager.Instance.GameMoney);
            magicBeerUIImageText.SetNum((int)UserDataManager.Instance.MagicBeer);
        }

        /// <summary>
        /// 각성버튼을 눌렀을 때 실행한느 함수
        /// </summary>
        public void OnClickPirateAwake()
        {
            // Beer is checked before gold, so when both are short only the beer popup appears.
            if ((int)UserDataManager.Instance.MagicBeer < Config.Awake.Beer)
            {
                var popup = UIManager.Instance.Create<UIPopup>();
				var style = popup.Init(UIPopup.PopupStyle.CommonOk) ;
				style.SetText(0, Enums.TextCategory.System, 256);
                return;
            }

            if ((int)UserDataManager.Instance.GameMoney < Config.Awake.Gold)
            {
                //해적 각성은 돈이 부족하여...
                var popup = UIManager.Instance.Create<UIPopup>();
				var style = popup.Init(UIPopup.PopupStyle.CommonOk) ;
				style.SetText(0, Enums.TextCategory.System, 4);
                return;
            }

            // Only the request is sent here; costs, balances and the result arrive through
            // OnPirateAwakeByMessage.
            Galrolio.Network.Write(new Message.Module.Port.Awake()
            {
                UID = this.character.schemadata.UID
            }, true);
        }

        /// <summary>
        /// 해적이 각성했을 때 각성창에 각성 이펙트를 실행하도록 하는 함수
        /// </summary>
        /// <param name="lastWake">기존 각성하고 있드 각성 슬롯을 나태내는 번호</param>
        /// <param name="resultAwake">새로 각성하는 슬롯을 나타내는 번호</param>
        static public void OnPirateAwakeByMessage (int lastWake, int resultAwake)
        {
            // The server reply can arrive after the panel is hidden; in that case the message is
            // dropped.
            PirateAwakePanel panel = null;
            if (UIManager.Instance.TryGetPanel(out panel) == false)
                return;

            panel.OnPirateAwake(lastWake, resultAwake);
        }

        /// <summary>
        /// 해적이 각성했을 때 각성창에 각성 이펙트를 실행하도록 하는 함수 실행부
        /// </summary>
        /// <param name="lastWake">기존 각성하고 있드 각성 슬롯을 나태내는 번호</param>
        /// <param name="resultAwake">새로 각성하는 슬롯을 나타내는 번호</param>
        private void OnPirateAwake( int lastWake, int resultAwake )
        {
            // Balances are refreshed from UserDataManager, which is expected to be updated by the
            // time this reply is handled.
            goldImageText.SetNum((int)UserDataManager.Instance.GameMoney);
            magicBeerUIImageText.SetNum((int)UserDataManager.Instance.MagicBeer);
            
            this.ResultAwakeSkillNum = resultAwake;
            // The local card is given the server's result before the animation so GetAwakeSkill in
            // AwakeStart returns the new skill.
            this.character.schemadata.Awake = resultAwake;
            this.character.Refresh(0);

            StartCoroutine(AwakeStart());
        }

        /// <summary>
        /// 이펙트 연출이 시작하는 시점에서 처리하는 함수
        /// </summary>
        private IEnumerator AwakeStart()
        {
            // Every button is hidden for the whole sequence, which also makes OnClickClose ignore
            // input until a button reappears.
            returnAwakeButtonSet.SetActive(false);
            awakeButton.transform.parent.gameObject.SetActive(false);
            closeButton.SetActive(false);
            completeButton.SetActive(false);

            skillListCanvas.overrideSorting = true;
            List<Effect.BaseEffect> loofEffects = new List<BaseEffect>();
            Effect.BaseEffect effect = Effect.BaseEffect.CreateEffect<Effect.BaseEffect>(this.Awake1Object, this.gameObject, this.skillListCanvas.gameObject);
            // timer is reset but never read; the waits alone set the pacing.
            float timer = 0.0f;
            // The first effect plays for 1.3 s before the per-slot loop effects start, then those
            // run 1.3 s before being destroyed.
            yield return new WaitForSeconds(1.3f);
            foreach (var awakeSkillSlot in awakeSkillSlots)
            {
                effect = Effect.BaseEffect.CreateEffect<Effect.BaseEffect>(this.Awake2Object, this.gameObject, awakeSkillSlot.gameObject);
                loofEffects.Add(effect);
            }
            timer = 0.0f;
            yield return new WaitForSeconds(1.3f);
            foreach (var loofEffect in loofEffects)
            {
                GameObject.Destroy(loofEffect.gameObject);
            }
            loofEffects.Clear();

            // ResultAwakeSkillNum is 1-based; a value of 0 or above the slot count throws here.
            awakeSkillSlots[ResultAwakeSkillNum - 1].Play("Awake_Skill_Slot");
            // The Awake4 effect is kept in awkakeEffect so rollback and close can destroy it; the
            // Awake3 effect is not tracked.
            awkakeEffect = Effect.BaseEffect.CreateEffect<Effect.BaseEffect>(this.Awake4Object, this.gameObject, awakeSkillSlots[ResultAwakeSkillNum - 1].gameObject);
            effect = Effect.BaseEffect.CreateEffect<Effect.BaseEffect>(this.Awake3Object, this.gameObject, awakeSkillSlots[ResultAwakeSkillNum - 1].gameObject);
            
            this.resultAwakeSkillSlot.Init(this.character.GetAwakeSkill(), Enums.Skill.SkillSourceType.Awake, false);
            resultAwakeSkillSlot.gameObject.SetActive(true);

            this.state = StateType.Awaked;
            // Rollback is offered only when an earlier, different awake existed; a first awake or
            // the same result has nothing to go back to, so only Complete is shown. Example: Last
            // 2, Result 4 shows rollback; Last 0 or Last 4, Result 4 shows Complete.
            if (LastAwakeSkillNum != 0 && LastAwakeSkillNum != ResultAwakeSkillNum)
            {
                returnAwakeButtonSet.SetActive(true);
            }
            else
            {
                completeButton.SetActive(true);
            }

            global::UI.PiratesManage.PiratesManagePanel mainPanel;
            
            if (UIManager.Instance.TryGetPanel(out mainPanel))
            {
                // Redraws the main panel's info tab, when that panel is open, so it shows the new
                // awake skill.
                mainPanel.rightCharacterInfoTap.Init(character);
            }
        }
        
        /// <summary>
        /// 해적 각성 되돌리기 버턴 클릭시 동작하는 함수
        /// </summary>
        public void OnClickRollbackAwake()
        {
            var popup = UIManager.Instance.Create<UIPopup>();
			var style = popup.Init(UIPopup.PopupStyle.CommonOkCancel) ;
			style.SetText(0, Enums.TextCategory.System, 253);
            // Only the popup's OK button sends the rollback request; cancel does nothing.
            style.AddButtonEvent(0, OnRollbackAwakeByPopup, true);
        }

        /// <summary>
        /// 해적 각성 되돌리기 팝업의 확인 버턴 클릭시 동작하는 함수
        /// </summary>
        private void OnRollbackAwakeByPopup()
        {
            Galrolio.Network.Write(new Message.Module.Port.RollbackAwake()
            {
                UID = this.character.schemadata.UID
            }, true);
        }

        /// <summary>
        /// 해적이 각성 취소했을 때 각성창에 이펙트를 실행하도록 하는 함수
        /// </summary>
        /// <param name="lastWake">기존 각성하고 있드 각성 슬롯을 나태내는 번호</param>
        /// <param name="resultAwake">새로 각성하는 슬롯을 나타내는 번호</param>
        static public void OnRollbackAwakeByMessage(int lastWake, int resultAwake)
        {
            // Both arguments are ignored; the rollback restores LastAwakeSkillNum recorded when
            // the panel was opened.
            PirateAwakePanel panel = null;
            if (UIManager.Instance.TryGetPanel(out panel) == false)
                return;

            panel.OnPirateRollbackAwake();
        }

        /// <summary>
        /// 해적이 각성 취소했을 때 각성창에 이펙트를 실행하도록 하는 함수 실행부
        /// </summary>
        private void OnPirateRollbackAwake()
        {
            // Restores the pre-awake number locally, without a value from the message, so it
            // relies on the server having restored that same awake.
            this.character.schemadata.Awake = LastAwakeSkillNum;
            this.character.Refresh(0);

            StartCoroutine(CoroutineRollbackAwake());
        }

        /// <summary>
        /// 이펙트 연출이 시작하는 다음에 동작하는 함수
        /// </summary>
        private IEnumerator CoroutineRollbackAwake()
        {
            returnAwakeButtonSet.SetActive(false);
            awakeButton.transform.parent.gameObject.SetActive(false);
            closeButton.SetActive(false);
            completeButton.SetActive(false);

            // Assumes a prior AwakeStart set awkakeEffect; rollback is offered only after one, and
            // a null value would throw here.
            UnityEngine.Object.Destroy(awkakeEffect.gameObject);
            // The restored slot plays the awake animation while the discarded one plays its return
            // animation; LastAwakeSkillNum is never 0 here because rollback needs an earlier
            // awake.
            awakeSkillSlots[LastAwakeSkillNum - 1].Play("Awake_Skill_Slot");
            awakeSkillSlots[ResultAwakeSkillNum - 1].Play("Awake_Skill_Slot_Return");

            awkakeEffect = Effect.BaseEffect.CreateEffect<Effect.BaseEffect>(this.Awake4Object, this.gameObject, awakeSkillSlots[LastAwakeSkillNum - 1].gameObject);
            Effect.BaseEffect effect = Effect.BaseEffect.CreateEffect<Effect.BaseEffect>(this.Awake3Object, this.gameObject, awakeSkillSlots[LastAwakeSkillNum - 1].gameObject);
            
            this.resultAwakeSkillSlot.Init(this.character.GetAwakeSkill(), Enums.Skill.SkillSourceType.Awake, false);
            resultAwakeSkillSlot.gameObject.SetActive(true);

            // After a rollback only Complete is shown, so the undo can be used once per opening.
            this.state = StateType.RollBack;
            completeButton.SetActive(true);

            global::UI.PiratesManage.PiratesManagePanel mainPanel;

            if (UIManager.Instance.TryGetPanel(out mainPanel))
            {
                mainPanel.rightCharacterInfoTap.RefreshUI();
            }

            // Nothing waits, but it stays a coroutine to match the awake path.
            yield break;
        }

        /// <summary>
        /// 닫기 버튼 클릭 시 실행하는 함수
        /// </summary>
        public void OnClickClose()
        {
            // While the effect sequence runs all three controls are hidden, so close and escape
            // are ignored until it ends.
            if (!closeButton.activeSelf && !completeButton.activeSelf && !returnAwakeButtonSet.activeSelf)
            {
                return;
            }

            // Closing with an unconfirmed change that could still be rolled back asks first (text
            // 252), since closing drops the chance to undo.
            if (this.state == StateType.Awaked && LastAwakeSkillNum != 0 && LastAwakeSkillNum != ResultAwakeSkillNum)
            {
                var popup = UIManager.Instance.Create<UIPopup>();
				var style = popup.Init(UIPopup.PopupStyle.CommonOkCancel) ;
				style.SetText(0, Enums.TextCategory.System, 252);
                style.AddButtonEvent(0, CloseAnimation, true);
            }
            else
            {
                CloseAnimation();
            }
        }

        /// <summary>
        /// 해당 해적에 사용하는 각성 연출을 초기화하고 닫기 연출을 시작하는 침수
        /// </summary>
        private void CloseAnimation()
        {
            // Only the tracked Awake4 effect is cleaned up; a panel closed without awakening has
            // none.
            if (this.awkakeEffect != null)
                UnityEngine.Object.Destroy(this.awkakeEffect.gameObject);
            // The callback and Hide run only after the close animation finishes.
            SyncAnimation.OnCloseAnim(this.gameObject, Close);
        }

        /// <summary>
        ///  UI 가 닫힌 이후 콜백함수 실행부
        /// </summary>
        private void Close()
        {
            // The callback runs before the panel is hidden.
            if (calback != null)
                calback();
            
            UIManager.Instance.Hide<PirateAwakePanel>();
        }
    }
}
