using UnityEngine;
using UnityEngine.UI;
using Enums;
using Metadata;
using Schema;
using System.Collections.Generic;
using System.Collections;
using Effect;

namespace UI
{
    /// <summary>
    /// 인물 각성창
    /// </summary>
    [UIManager.UIAtt("PirateAwakePanel_New")]
    public class PirateAwakePanel_New : UI
    {
        /// <summary>
        /// 해적 슬롯 프리팹
        /// </summary>
        [SerializeField]
        PirateAwakePirateSlot_New pirateSlotPrefap = null;
        
        /// <summary>
        /// 선택 프레임 이미지 프리팹
        /// </summary>
        [SerializeField]
        Util.SyncPosition selecterPrefap = null;

        /// <summary>
        /// 회색조 매터리얼
        /// </summary>
        [SerializeField]
        Material grayScale = null;

        /// <summary>
        /// 해적 슬롯 부모 오브젝트
        /// </summary>
        [SerializeField]
        Transform pirateSlotParent = null;
        
        /// <summary>
        /// 선택 프레임 이미지 부모 오브젝트
        /// </summary>
        [SerializeField]
        Transform selecterParent = null;

        /// <summary>
        /// 각성에서는 골드
        /// </summary>
        [SerializeField]
        UIImageText goldCost = null;

        /// <summary>
        /// 보유 맥주
        /// </summary>
        [SerializeField]
        UIImageText beerHave = null;

        /// <summary>
        /// 각성에서는 맥주
        /// </summary>
        [SerializeField]
        UIImageText beerCost = null;

        /// <summary>
        /// 코인 부모 오브젝트
        /// </summary>
        [SerializeField]
        Transform coinParent = null;

        /// <summary>
        /// 각성 버튼 리스트
        /// </summary>
        [SerializeField]
        PirateAwakeSkillSlot_New[] awkeList = null;

        /// <summary>
        /// 이전 스킬
        /// </summary>
        [SerializeField]
        SkillInfo oldAwakeSkill = null;

        /// <summary>
        /// 각성한 스킬
        /// </summary>
        [SerializeField]
        SkillInfo nowAwakeSkillInfo = null;

        /// <summary>
        /// 각성 텍스트
        /// </summary>
        [SerializeField]
        Image awakeButtonimage = null;

        /// <summary>
        /// 각성 되돌리기 버튼
        /// </summary>
        [SerializeField]
        GameObject rollbackButton = null;

        /// <summary>
        /// 재료 구매 버튼
        /// </summary>
        [SerializeField]
        GameObject needMaterialButton = null;

        /// <summary>
        /// 버튼 덮개
        /// </summary>
        [SerializeField]
        GameObject buttonCorver = null;
        
        /// <summary>
        /// 선택된 데이터에 적용된 각성 스킬 정보
        /// </summary>
        private Metadata.Skill nowAwakedSkillMeta = null;

        /// <summary>
        /// 선택된 해적 데이터
        /// </summary>
        private Data.Card curData = null;

        /// <summary>
        /// 생성한 코인 (2D)
        /// </summary>
        UICoin2D coin = null;

        /// <summary>
        /// 선택 프레임 이미지
        /// </summary>
        Util.SyncPosition selecter = null;

        /// <summary>
        /// 마지막 각성 인덱스
        /// </summary>
        int lastAwakeIndex = 0;

        /// <summary>
        /// 각성이 진행된 상태
        /// </summary>
        bool awaked = false;

        /// <summary>
        /// 리스트 중 현재 선택된 해적 슬롯
        /// </summary>
        PirateAwakePirateSlot_New curPirateSlot = null;

        /// <summary>
        /// 루프 연출을 담는 컨테이너
        /// </summary>
        private List<BaseEffect> loopEffects = new List<BaseEffect>();
        
        /// <summary>
        /// 가지고 있는 골드 텍스트
        /// </summary>
        [SerializeField]
        private UIImageText resourceGold;
        
        /// <summary>
        /// 스택기능 사용 여부
        /// </summary>
        /// <returns>true : 스택 사용</returns>
        public override bool IsStackable()
        {
            // Stackable, so it opens on top of the manage panel rather than replacing it.
            return true;
        }

        /// <summary>
        /// 뒤로가기를 눌렀을 때 닫기버턴을 누른 것 처럼 실행하는 함수
        /// </summary>
        public override void OnClickEscape()
        {
            OnClickClose();
        }
        
        /// <summary>
        /// Balances and costs are redrawn every frame, so purchases made in other popups show
        /// without an explicit refresh. Each field is optional.
        /// </summary>
        private void Update()
        {
            if (resourceGold != null)
            {
                resourceGold.SetNum((int)UserDataManager.Instance.GameMoney);
            }
            
            if (goldCost != null)
            {
                goldCost.SetNum(Config.Awake.Gold);
            }

            if (beerHave != null)
            {
                beerHave.SetNum((int)UserDataManager.Instance.MagicBeer);
            }
            
            if (beerCost != null)
            {
                beerCost.SetNum(Config.Awake.Beer);
            }

            if (needMaterialButton.activeSelf && (int)UserDataManager.Instance.GameMoney >= Config.Awake.Gold && (int)UserDataManager.Instance.MagicBeer >= Config.Awake.Beer)
            {
                awakeButtonimage.material = null;
                needMaterialButton.SetActive(false);
            }
        }
        
        /// <summary>
        /// 윈도우 초기화 함수
        /// </summary>
        public void Init(Data.Card curPirate = null)
        {
            //선택된 이미지 생성
            if (selecter == null)
            {
                // The selection frame is made once and reused by later Init calls, while pirate
                // slots are rebuilt on each call.
                selecter = Instantiate(selecterPrefap);
                selecter.transform.SetParent(selecterParent, false);
            }

            //해적 리스트 생성
            List<Data.Card> list = GetMaterialList();
            foreach (PirateAwakePirateSlot_New oldSlot in pirateSlotParent.GetComponentsInChildren<PirateAwakePirateSlot_New>(true))
                Destroy(oldSlot.gameObject);
            // GetMaterialList returns null when the manage panel or its slot list is missing;
            // list.Count would then throw.
            for (int i = 0; i < list.Count; i++)
            {
                Data.Card card = list[i];

                PirateAwakePirateSlot_New newSlot = GameObject.Instantiate(pirateSlotPrefap) as PirateAwakePirateSlot_New;
                newSlot.Init(card, this);
                newSlot.transform.SetParent(pirateSlotParent, false);

                // Preselects the pirate passed in, matched by UID, not by reference.
                if (curPirate != null && card.schemadata.UID == curPirate.schemadata.UID)
                {
                    SelectPirateSlot(newSlot);
                }
            }

            // Runs after any preselection, so buttons hidden here stay hidden even if the
            // selection just changed them.
            rollbackButton.SetActive(false);
            needMaterialButton.SetActive(false);
        }

        /// <summary>
        /// 해적 선택했을 때 실행하는 함수
        /// </summary>
        /// <param name="curPirateSlot">해적 슬롯 리스트 중 선택된 슬롯 </param>
        public void SelectPirateSlot(PirateAwakePirateSlot_New curPirateSlot)
        {
            // Ignores a null slot so the selection frame and data stay unchanged.
            if (curPirateSlot == null)
                return;

            //코인 생성
            if (coin == null)
                coin = UIManager.Instance.Create<UICoin2D>(coinParent);

            this.curPirateSlot = curPirateSlot;

            // A shown previous skill means an awake result that can still be rolled back;
            // switching pirates discards it, so the user confirms first (text 252).
            if (oldAwakeSkill.Metadata != null)
            {
                var popup = UIManager.Instance.Create<UIPopup>();
                Popup.DefualtPopupStyle popupStyle = popup.Init(UIPopup.PopupStyle.CommonOkCancel);
                popupStyle.SetText(0, Enums.TextCategory.System, 252);
                
                popupStyle.AddButtonEvent(0, OnSelectPirateSlot, true);
            }
            else
            {
                OnSelectPirateSlot();
            }
        }

        /// <summary>
        /// 이전 각성 목록이 있다면 해적 리스트 슬롯 선택에 대한 예외처리를 진행 각성목록이 없다면 실행됨
        /// </summary>
        private void OnSelectPirateSlot()
        {
            rollbackButton.SetActive(false);
            awakeButtonimage.material = null;
            needMaterialButton.SetActive(false);

            DestroyEffect();

            //선택한 데이터 할당
            curData = curPirateSlot.Data;

            //이전 각성은 초기화
            ReturnAllSlot(false, curData.schemadata.Awake - 1);

            //코인 UI에 반영
            coin.Init( curPirateSlot.Data, true);

            //스킬 리스트 데이터 반영
            awkeList[0].Init(curPirateSlot.Data.metadata.A_Skill0, this);
            // Skill list slot i holds A_Skill{i}, matching the 1-based Awake value, so awake N is
            // awkeList[N - 1].
            awkeList[1].Init(curPirateSlot.Data.metadata.A_Skill1, this);
            awkeList[2].Init(curPirateSlot.Data.metadata.A_Skill2, this);
            awkeList[3].Init(curPirateSlot.Data.metadata.A_Skill3, this);
            awkeList[4].Init(curPirateSlot.Data.metadata.A_Skill4, this);

            //각성된 스킬 초기화
            oldAwakeSkill.Init(null, Enums.Skill.SkillSourceType.Awake, false);

            //현재 각성된 스킬 정보
            nowAwakedSkillMeta = curPirateSlot.Data.GetAwakeSkill();

            //선택을 표시할 이미지 이동
            selecter.Init(curPirateSlot.gameObject, false);

            // Cleared so a later confirm cannot reapply a stale slot; curPirateSlot is set again
            // on each selection.
            curPirateSlot = null;
        }

        /// <summary>
        /// 확인 버턴 클릭시 실행하는 함수
        /// </summary>
        public void OnClickConfirm()
        {
            // Nothing happens until a pirate has been selected.
            if (curData == null)
            {
                return;
            }

            // Material shortage shows the purchase popup and stops, before any confirm popup.
            if (!CheckMaterial()) { return; }

            if (nowAwakedSkillMeta == null)
            {
                //첫각성 확인
                var popup = UIManager.Instance.Create<UIPopup>();
                var popupStyle = popup.Init(UIPopup.PopupStyle.CommonOkCancel);
                popupStyle.SetText(0, Enums.TextCategory.System, 249);
                popupStyle.AddButtonEvent(0, OnConfirm, true);
            }
            else 
            {
                //기존 각성을 해적. 현재 각성을 하는 지 확인
                var popup = UIManager.Instance.Create<UIPopup>();
                Popup.DefualtPopupStyle popupStyle = popup.Init(UIPopup.PopupStyle.CommonOkCancel);
                popupStyle.SetText(0, Enums.TextCategory.System, 250);
                popupStyle.AddButtonEvent(0, OnConfirm, true);
            }
        }

        /// <summary>
        /// 각성 시작
        /// </summary>
        public void OnConfirm()
        {
            // Clears earlier loops and the previous result before the request; buttonCorver blocks
            // input until the reply handlers lower it.
            DestroyEffect();

            //이전 각성 이미지 사라지기
            oldAwakeSkill.Init(null, Enums.Skill.SkillSourceType.Awake, false);
            buttonCorver.gameObject.SetActive(true);
            
            //서버로 전달
            Galrolio.Network.Write(new Message.Module.Port.Awake()
            {
                UID = this.curData.schemadata.UID
            }, true);
        }

        /// <summary>
        /// 각성 완료 처리
        /// </summary>
        public static void OnReciveAwakeMsg ()
        {
            // Replies that arrive after the panel is closed are dropped.
            PirateAwakePanel_New mainPanel;
            if (!UIManager.Instance.TryGetPanel<PirateAwakePanel_New>(out mainPanel))
                return;

            mainPanel.StartCoroutine(mainPanel.AwakeCompleteCoroutine());
        }

        /// <summary>
        /// 각성 완료 코루틴
        /// </summary>
        public IEnumerator AwakeCompleteCoroutine ()
        {
            // Checked after spending: if another awake cannot be paid for, the button is greyed
            // and the buy button shown.
            if ( (int)UserDataManager.Instance.GameMoney < Config.Awake.Gold || (int)UserDataManager.Instance.MagicBeer < Config.Awake.Beer )
            {
                awakeButtonimage.material = grayScale;
                needMaterialButton.SetActive(true);
            }
            BaseEffect e = null;
            //각성 이펙트 및 해적이 각성한 슬롯 알려주기
            for (int i = 0; i < awkeList.Length; i ++)
            {
                PirateAwakeSkillSlot_New slot = awkeList[i];

                if (slot == null)
                    continue;

                //해당 슬롯 루프 이펙트 삽입
                e = BaseEffect.CreateEffectFromPrefab("effect.unity3d", "Effect_Awake_2", slot.gameObject, slot.gameObject);
                if (e == null)
                    continue;
                
                loopEffects.Add(e);
            }
            
            //이펙트 타이밍
            yield return new WaitForSeconds(1.3f);

            //루프 연출 삭제
            DestroyEffect();

            //각성 된 슬롯 전부 원래 위치로
            ReturnAllSlot();

            //각성 된 스킬 정보 이동
            oldAwakeSkill.Init(nowAwakedSkillMeta, Enums.Skill.SkillSourceType.Awake, false);
            
            //현재 각성된 스킬 정보 갱신
            nowAwakedSkillMeta = curData.GetAwakeSkill();

            //임시 커버링 끄기
            buttonCorver.gameObject.SetActive(false);
            
            //롤백 버튼 생성
            rollbackButton.SetActive(oldAwakeSkill.Metadata != null);

            //각성스킬 리스트 갯수가 이상하다면(5개가아니라면) 클릭 이펙트가 안생기기 때문에 강제로 이펙트를 생성하지 않음
            if (awkeList.Length != 5)
                yield break;

            // Awake is 1-based; the length check above guarantees indexes 0 to 4, but an Awake of
            // 0 would still throw.
            PirateAwakeSkillSlot_New awakeSlot = awkeList[curData.schemadata.Awake - 1];
            if (awakeSlot == null)
                yield break;

            e = BaseEffect.CreateEffectFromPrefab("effect.unity3d", "Effect_Awake_3", awakeSlot.gameObject, awakeSlot.gameObject);
            if (e != null)
            {
                loopEffects.Add(e);
            }

            e = BaseEffect.CreateEffectFromPrefab("effect.unity3d", "Effect_Awake_4", awakeSlot.gameObject, awakeSlot.gameObject);
            
            //각성 된 스킬 슬롯 인트로이펙트 시작
            if (e != null)
            {
                loopEffects.Add(e);
            }
            
            //모든 슬롯 원위치로 바꾸기(각성된 스킬 제외)
            ReturnAllSlot();

            //각성 된 스킬 슬롯 인트로 애니메이션 시작
            awakeSlot.PlayAnim();
        }

        /// <summary>
        /// 버튼 슬롯 애니메이션 되돌리기
        /// </summary>
        /// <param name="open">현재 각성된 스킬을 되돌리지 않을 스킬 인덱스</param>
        private void ReturnAllSlot(bool useFinished = false, int open = -1)
        {
            // open is a 0-based slot index; -1 matches no slot, so every slot plays its return
            // animation.
            for (int i = 0; i < awkeList.Length; i++)
            {
                PirateAwakeSkillSlot_New slot = awkeList[i];
                if (slot == null)
                    continue;

                if (open == i)
                {
                    if (useFinished == true)
                        slot.PlayFinishedAnim();
                    else
                        slot.PlayAnim();
                }
                else
                {
                    if (useFinished == true)
                        slot.ReturnFinishedAnim();
                    else
                        slot.ReturnAnim();
                }
            }
        }

        /// <summary>
        /// 루프 연출 삭제
        /// </summary>
        private void DestroyEffect()
        {
            // Entries already destroyed compare equal to null in Unity and are skipped.
            for (int i = 0; i < loopEffects.Count; i ++)
            {
                BaseEffect loofEffect = loopEffects[i];

                if (loofEffect == null)
                    continue;

                Destroy(loofEffect.gameObject);
            }
            loopEffects.Clear();
        }

        /// <summary>
        /// 각성 되돌리기 버튼
        /// </summary>
        public void OnClickRollback ()
        {
            if (curData == null)
                return;

            var popup = UIManager.Instance.Create<UIPopup>();
            Popup.DefualtPopupStyle popupStyle = popup.Init(UIPopup.PopupStyle.CommonOkCancel);
            popupStyle.SetText(0, TextCategory.System, 253);
            // The button is hidden and input covered before sending, so the rollback cannot be
            // sent twice.
            popupStyle.AddButtonEvent(0, () => 
            {
                rollbackButton.SetActive(false);
                buttonCorver.gameObject.SetActive(true);
                Galrolio.Network.Write(new Message.Module.Port.RollbackAwake()
                {
                    UID = this.curData.schemadata.UID
                }, true);
            }, true);
        }

        /// <summary>
        /// 각성 되돌리기 완료됨
        /// </summary>
        static public void OnReciveRollbackMsg()
        {
            PirateAwakePanel_New mainPanel;
            if (!UIManager.Instance.TryGetPanel<PirateAwakePanel_New>(out mainPanel))
                return;

            mainPanel.StartCoroutine(mainPanel.RollbackCompleteCoroutine());
        }

        /// <summary>
        /// 각성 되돌리기 완료 코루틴
        /// </summary>
        /// <returns></returns>
        public IEnumerator RollbackCompleteCoroutine ()
        {
            ReturnAllSlot();
            DestroyEffect();

            //각성된 이미지 사라지기
            nowAwakedSkillMeta = oldAwakeSkill.Metadata;
            oldAwakeSkill.Init(null, Enums.Skill.SkillSourceType.Awake, false);

            buttonCorver.gameObject.SetActive(false);

            rollbackButton.SetActive(false);

            // Awake 0 has no slot to highlight.
            if (curData.schemadata.Awake == 0)
                yield break;

            PirateAwakeSkillSlot_New awakeSlot = awkeList[curData.schemadata.Awake - 1];
            if (awakeSlot == null)
                yield break;
            
            awakeSlot.PlayAnim();
        }
        
        /// <summary>
        /// 닫기 버른 눌럿을 때 실행하는 함수
        /// </summary>
        public void OnClickClose()
        {
            // A visible rollback button means an undoable result that closing would give up, so
            // the user confirms first.
            if (rollbackButton.activeSelf)
            {
                var popup = UIManager.Instance.Create<UIPopup>();
                var popupStyle = popup.Init(UIPopup.PopupStyle.CommonOkCancel);
                popupStyle.SetText(0, Enums.TextCategory.System, 252);
                popupStyle.AddButtonEvent(0, OnClose, true);
            }
            else
            {
                OnClose();
            }
        }

        /// <summary>
        /// 실질적으로 창이 닫히는 것을 실행시킴
        /// </summary>
        private void OnClose()
        {
            DestroyEffect();

            // Assumes the manage panel exists; the TryGetPanel just below guards only the state
            // change, not this call.
            UIManager.Instance.Get<global::UI.PiratesManage.PiratesManagePanel>().leftCurrentCharacterInfoTap.SetSpineActive(true);
            PiratesManage.PiratesManagePanel mainPanel;
            if (UIManager.Instance.TryGetPanel<PiratesManage.PiratesManagePanel>(out mainPanel))
                mainPanel.ChangeState(typeof(PiratesManage.PirateInfoState), this.curData, false);

            UIManager.Instance.Hide<PirateAwakePanel_New>();
        }

        /// <summary>
        /// 지불해야할 재료가 충분한지 확인
        /// </summary>
        /// <returns></returns>
        static public bool CheckMaterial()
        {
            // Both gold and beer must cover the cost; equal amounts are enough.
            if ( (int)UserDataManager.Instance.GameMoney >= Config.Awake.Gold && (int)UserDataManager.Instance.MagicBeer >= Config.Awake.Beer )
            {
                return true;
            }
            else
            {
                ShowNeedMaterialPopup();
                return false;
            }
        }

        /// <summary>
        /// 재료 사는 팝업 열어주기
        /// </summary>
        static public void ShowNeedMaterialPopup ()
        {
            Popup.NeedMaterial popup = UIManager.Instance.Create<UIPopup>().Init(UIPopup.PopupStyle.NeedMaterial) as Popup.NeedMaterial;
            
            if (popup == null)
                return;

            // Text 723 is only checked for existence; if it is missing the popup stays created but
            // empty.
            Metadata.Text data = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(TextCategory.System, 723));
            //필요한 재료가 부족합니다
            if (data == null)
                return;
            popup.SetText(0, TextCategory.System, 639);
            popup.SetPrice(0, Enums.Common.Currency.MagicBeer, (int)UserDataManager.Instance.MagicBeer, Config.Awake.Beer);
            popup.SetPrice(1, Enums.Common.Currency.Gold, (int)UserDataManager.Instance.GameMoney, Config.Awake.Gold);
        }

        /// <summary>
        /// 각성 버턴의 덮개를 누르면 실행되는 함수
        /// 돈이 모자를 때 재료사는 팝업 출력
        /// </summary>
        public void OnClickNeedMaterial()
        {
            ShowNeedMaterialPopup();
        }


        /// <summary>
        /// 해적 리스트 가져오기
        /// </summary>
        static public List<Data.Card> GetMaterialList()
        {
            global::UI.PiratesManage.PiratesManagePanel mainPanel = null;

            List<Data.Card> li = new List<Data.Card>();
            mainPanel = UIManager.Instance.Get<global::UI.PiratesManage.PiratesManagePanel>();

            // Returns null rather than an empty list when the manage panel or its slots are
            // missing.
            if (mainPanel == null)
                return null;

            List<global::UI.PiratesManage.UIPiratesManagePirateSlot> _list = mainPanel.rightCharacterListTap.AcquireSlots;

            if (_list == null)
                return null;

            for (int i = 0; i < _list.Count; i++)
            {
                // Only cards with grade 3 or higher can be awakened and appear in the list.
                if (_list[i].Data.Rank.Grade < 3)
                {
                    continue;
                }
                li.Add(_list[i].Data);
            }

            return li;
        }

        /// <summary>
        /// 자원 상점 출력
        /// </summary>
        public void OnClickResourceShop()
        {
            PirateCoinShopPanel mainPanel = UIManager.Instance.Show<PirateCoinShopPanel>();
            
            // Arguments are passed as is to the shop.
            mainPanel.InitNormalShop(1, 1);
        }
    }
}
