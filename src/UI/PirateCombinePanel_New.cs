/*
 * Newer merge screen for one current pirate. Init shows its coin and a list of materials,
 * OnSelectCoin picks one, and OnClickConfirm sends a CombineEx request naming both cards.
 * OnReciveMsg hands the result UID to CompleteCoroutine, which swaps to the completion display and
 * plays a grade effect whose events come back to this panel. At that effect's "ApearCoin" event,
 * the current coin becomes the result and its materials are recomputed. Static HaveMaterial,
 * ShowNeedMaterialPopup and GetMaterialList let other screens test whether a merge is possible.
 */
using static UIManager;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Metadata;
using Card = Data.Card;
using Data;
using Galrolio;
using Util;
using Effect;
using UI.PiratesManage;
using UI.Popup;

namespace UI
{
    [UIAtt(PrefabName)]
    public class PirateCombinePanel_New : UI, EffectEventReceiver
    {
        public const string PrefabName = "PirateCombinePanel_New";

        [SerializeField] PirateCombineSlot_New slotPrefap;
        [SerializeField] SyncPosition selecterPrefap;
        [SerializeField] UIImageText cost;
        [SerializeField] Image buttonImage;
        [SerializeField] Material grayScale;
        [SerializeField] UIImageText selectCountImgText;
        [SerializeField] UIImageText needCountImgText;
        [SerializeField] Transform curCoinParent;
        [SerializeField] Transform selectCoinParent;
        [SerializeField] Transform listParent;
        [SerializeField] Transform selecterParent;
        [SerializeField] GameObject buttonCorver;
        [SerializeField] GameObject materialDisplayParent;
        [SerializeField] GameObject completeDisplayParent;

        List<PirateCombineSlot_New> slotList = new List<PirateCombineSlot_New>();

        // 승급 코인
        UICoin2D curCoin;
        // 재료 세력
        UICoin2D selectCoin;

        PirateCombineSlot_New selectedSlot = new PirateCombineSlot_New();

        // 승급 후 결과 이펙트
        BaseEffect combineEffect;
        // 승급 후 결과 데이터
        Card resultData;

        // 코인이 쓰러지기전 보유중인 재료, 더이상 승급하지 않을때 결과창이 닫힌 후 정보창으로 넘어갈 때 사용
        List<Card> materialList;
        // 선택된 슬롯에 적용시킬 메타데이터
        Combine combineMeta;
        // 선택 표시
        SyncPosition selecter;

        /// <summary>
        /// Set once a result arrives; Close switches the manage panel to the result's info only
        /// when this is true.
        /// </summary>
        bool completed = false;

        [SerializeField] UIImageText resourceGold;

        public override bool IsStackable()
        {
            return true;
        }

        public override void OnClickEscape()
        {
            OnClickClose();
        }

        // 출력 될 정보창에서 호출 될 Init
        public void Init(Card curCoinData, List<Card> materialList)
        {
            // 입력된 승급 후 대표 코인 데이터 기반으로 코인을 생성
            if (curCoin == null)
            {
                // The coin and the selection marker are created once and reused across Init calls.
                curCoin = UIManager.Instance.Create<UICoin2D>(curCoinParent);
            }
            curCoin.Init(curCoinData);
            this.materialList = materialList;

            if (selecter == null)
            {
                selecter = Instantiate(selecterPrefap);
                selecter.transform.SetParent(selecterParent, false);
            }
            selecter.gameObject.SetActive(false);

            RefreshUI();
        }

        public override void RefreshUI()
        {
            curCoin.RefreshUI();
            if (selectCoin != null)
            {
                selectCoin.gameObject.SetActive(false);
            }
            selecter.gameObject.SetActive(false);
            // The cost comes from the current coin's grade. With no table row for that grade, the
            // method stops before rebuilding the material slots, leaving the previous ones in
            // place.
            combineMeta = TableDataManager.GetMetadata<Combine>(curCoin.Data.Rank.Grade);
            if (combineMeta == null)
            {
                return;
            }
            cost.SetNum(combineMeta.Gold);

            // 승급 재료 갱신
            for (int i = 0; i < slotList.Count; i++)
            {
                PirateCombineSlot_New iter = slotList[i];
                if (iter == null)
                {
                    continue;
                }
                // Old slots are destroyed before the list is rebuilt from materialList, so
                // repeated refreshes don't stack slots.
                Destroy(iter.gameObject);
            }
            slotList.Clear();

            // 승급 재료 초기화
            for (int i = 0; i < materialList.Count; i++)
            {
                Card iter = materialList[i];
                if (iter == null)
                {
                    continue;
                }
                // Null cards and failed instantiations are skipped. Each new slot gets this panel,
                // so its clicks reach OnSelectCoin.
                PirateCombineSlot_New slot = Instantiate(slotPrefap);
                if (slot == null)
                {
                    continue;
                }
                slot.transform.SetParent(listParent, false);
                slot.Init(iter);
                slot.SetPanel(this);

                slotList.Add(slot);
            }
        }

        public void OnSelectCoin(PirateCombineSlot_New slot)
        {
            // Clicking the selected slot again clears the choice and grays the confirm button. Any
            // other slot replaces the choice, so at most one material is selected.
            if (selectedSlot == slot)
            {
                selectCoin.gameObject.SetActive(false);
                selectedSlot = null;
                selecter.gameObject.SetActive(false);
                buttonImage.material = grayScale;
                selectCountImgText.SetNum(0);
            }
            else
            {
                if (selectCoin == null)
                {
                    // The preview coin for the chosen material is made on first selection and
                    // reused afterwards.
                    selectCoin = UIManager.Instance.Create<UICoin2D>(selectCoinParent);
                }
                selectCoin.Init(slot.Data);
                selectCoin.gameObject.SetActive(true);
                selectedSlot = slot;
                selecter.Init(slot.gameObject, false);
                selecter.gameObject.SetActive(true);
                buttonImage.material = null;
                selectCountImgText.SetNum(1);
            }
        }

        public void OnClickConfirm()
        {
            // Nothing is sent without a chosen material.
            if (selectedSlot == null)
            {
                return;
            }

            // 소지 금액 체크
            if ((int)UserDataManager.Instance.GameMoney < combineMeta.Gold)
            {
                // When gold is short, a common OK popup with system text 4 is shown instead of
                // sending.
                UIManager.Instance.Create<UIPopup>().Init(UIPopup.PopupStyle.CommonOk).SetText(0, Enums.TextCategory.System, 4);
                return;
            }

            // The cover blocks further input until the effect's "ApearCoin" event removes it.
            buttonCorver.gameObject.SetActive(true);
            // Dispach, Start Effect Cinematic
            Message.Module.Port.CombineEx combineMessage = new Message.Module.Port.CombineEx();
            combineMessage.Rank = curCoin.Data.Rank.Grade;
            // The current card's UID goes first, then the selected material's.
            combineMessage.Materials.Add(curCoin.Data.schemadata.UID);
            combineMessage.Materials.Add(selectCoin.Data.schemadata.UID);
            Network.Write(combineMessage, true);
        }

        // 서버 메시지 수신 완료 후 진행되는 이펙트 코루틴 시작
        public static void OnReciveMsg(int resultUid)
        {
            PirateCombinePanel_New panel;
            // If the panel was closed before the reply arrived, nothing plays.
            if (!UIManager.Instance.TryGetPanel(out panel))
            {
                return;
            }
            panel.StartCoroutine(panel.CompleteCoroutine(resultUid));
        }

        public System.Collections.IEnumerator CompleteCoroutine(int resultUid)
        {
            materialDisplayParent.gameObject.SetActive(false);
            completeDisplayParent.gameObject.SetActive(true);

            // The completion display and flag are set before the lookup; if the UID is not found,
            // the coroutine stops here.
            completed = true;
            selectedSlot = null;

            // 수신한 캐릭터 Uid 이용하여 재료 선정
            SchemaDataMatch<Schema.Data.Character, Card> resultDataMatch = UserDataManager.Instance.GetCharacterData(resultUid);
            if (resultDataMatch == null || resultDataMatch.Data == null)
            {
                yield break;
            }
            resultData = resultDataMatch.Data;

            // 세력 선택 슬롯 초기화
            selecter.gameObject.SetActive(false);

            buttonImage.material = grayScale;

            for (int i = 0; i < slotList.Count; i++)
            {
                PirateCombineSlot_New iter = slotList[i];
                if (iter == null)
                {
                    continue;
                }
                Destroy(iter.gameObject);
            }
            slotList.Clear();

            // Rank에 맞는 이펙트 처리
            switch (resultDataMatch.Data.Rank.Grade)
            {
                // Grades 1 to 7 each have an effect, and passing this panel as receiver routes its
                // timed events to OnEffectReachedEventTime. Other grades create none, and no
                // "ApearCoin" event follows.
                case 1:
                    combineEffect = BaseEffect.CreateEffectFromPrefab("effect.unity3d", "Effect_Employment_1", curCoinParent.gameObject, curCoinParent.gameObject, this);
                    break;
                case 2:
                    combineEffect = BaseEffect.CreateEffectFromPrefab("effect.unity3d", "Effect_Employment_2", curCoinParent.gameObject, curCoinParent.gameObject, this);
                    break;
                case 3:
                    combineEffect = BaseEffect.CreateEffectFromPrefab("effect.unity3d", "Effect_Employment_3", curCoinParent.gameObject, curCoinParent.gameObject, this);
                    break;
                case 4:
                    combineEffect = BaseEffect.CreateEffectFromPrefab("effect.unity3d", "Effect_Employment_4", curCoinParent.gameObject, curCoinParent.gameObject, this);
                    break;
                case 5:
                    combineEffect = BaseEffect.CreateEffectFromPrefab("effect.unity3d", "Effect_Employment_5", curCoinParent.gameObject, curCoinParent.gameObject, this);
                    break;
                case 6:
                    combineEffect = BaseEffect.CreateEffectFromPrefab("effect.unity3d", "Effect_Employment_6", curCoinParent.gameObject, curCoinParent.gameObject, this);
                    break;
                case 7:
                    combineEffect = BaseEffect.CreateEffectFromPrefab("effect.unity3d", "Effect_Employment_7", curCoinParent.gameObject, curCoinParent.gameObject, this);
                    break;
            }

            // 선택한 재료 정면으로 이동
            float time = 0.3f;
            // Moves the material preview from its parent's position toward the current coin over
            // 0.3 s. It takes about 11 steps of 0.03 s, passing the elapsed share of the time to
            // the Util.Math helpers.
            float now = 0;
            while (now <= time)
            {
                selectCoin.transform.position = Util.Math.RateToValue(selectCoinParent.position, curCoin.transform.position, Util.Math.ValueToRate(0, time, now));
                yield return new WaitForSeconds(0.03f);
                now += 0.03f;
            }
            yield break;
        }

        public void OnEffectReachedEventTime(BaseEffect effect, int eventIndex, BaseEffect.TimeEvent timeEvent = null)
        {
            // Events from any other effect are ignored.
            if (combineEffect != effect)
            {
                return;
            }
            if (timeEvent.Name == "ApearCoin")
            {
                // 이펙트 특정 시점에서 승급 후 코인으로 효과처리(이펙트에서 호출됨.)
                buttonCorver.gameObject.SetActive(false);
                // Recomputed for the result, so a later RefreshUI lists materials for the new
                // card.
                materialList = GetMaterialList(resultData);
                curCoin.Init(resultData);
                if (selectCoin != null)
                {
                    selectCoin.gameObject.SetActive(false);
                }
                // Shows the result's card info on the right; Close hides it again.
                SimpleCardInfoPanel cardState = UIManager.Instance.Show<SimpleCardInfoPanel>();
                cardState.InitClientPirate(resultData, SimpleCardInfoPanel.CloseTypeEnum.Nothing, SimpleCardInfoPanel.PosType.Right);
            }
        }

        public void OnEffectReachedTargetObject(BaseEffect effect, GameObject targer)
        {
        }

        public void OnEffectStarted(BaseEffect effect)
        {
        }

        public void OnEffectFinished(BaseEffect effect)
        {
        }

        public bool IsNull()
        {
            // Unity's overloaded equality makes this true once the panel object has been
            // destroyed.
            return this == null;
        }

        public void OnClickClose()
        {
            Close();
        }
        void Close()
        {
            // Re-enables the manage panel's spine display on the way out, which requires that
            // panel to exist.
            UIManager.Instance.Get<PiratesManagePanel>().leftCurrentCharacterInfoTap.SetSpineActive(true);
            PiratesManagePanel piratesManageUI;
            if (completed && resultData != null && UIManager.Instance.TryGetPanel(out piratesManageUI))
            {
                // The manage panel switches to the result's info state only after a merge has
                // completed.
                piratesManageUI.ChangeState(typeof(PirateInfoState), resultData, false);
            }
            UIManager.Instance.Hide<SimpleCardInfoPanel>();
            UIManager.Instance.Hide<PirateCombinePanel_New>();
        }

        public static bool HaveMaterial(Card pirateData, bool showPopup = true)
        {
            List<Card> materialList = GetMaterialList(pirateData);
            return HaveMaterial(pirateData, materialList, showPopup);
        }
        public static bool HaveMaterial(Card pirateData, List<Card> materialList, bool showPopup = true)
        {
            // Returns false with popup text 722 when the grade has no merge row. Returns false
            // with the need-material popup when there is no candidate material or gold is short.
            // Passing showPopup false suppresses both popups; true needs at least one material and
            // enough gold.
            Combine combineMeta = TableDataManager.GetMetadata<Combine>(pirateData.Rank.Grade);
            if (combineMeta == null)
            {
                if (!showPopup)
                {
                    return false;
                }
                UIManager.Instance.Create<UIPopup>().Init(UIPopup.PopupStyle.CommonOk).SetText(0, Enums.TextCategory.System, 722);
                return false;
            }
            if (materialList.Count < 1 || (int)UserDataManager.Instance.GameMoney < combineMeta.Gold)
            {
                if (!showPopup)
                {
                    return false;
                }
                ShowNeedMaterialPopup(pirateData, combineMeta, materialList.Count);
                return false;
            }
            return true;
        }

        public static void ShowNeedMaterialPopup(Card pirateData, Combine meta, int materialCount)
        {
            // Returns quietly if the popup is not a NeedMaterial or text 723 is missing.
            NeedMaterial popup = UIManager.Instance.Create<UIPopup>().Init(UIPopup.PopupStyle.NeedMaterial) as NeedMaterial;
            if (popup == null)
            {
                return;
            }
            // A 세력을 승급시키기 위해 동일 세력 B 시체가 |n력 이상 필요합니다.
            Metadata.Text text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 723));
            if (text == null)
            {
                return;
            }
            popup.SetText(0, Enums.TextCategory.System, 639);
            // Row 0 shows held materials against one needed, labeled with text 723 filled in with
            // the grade and name. Row 1 shows current gold against the merge cost.
            popup.SetPrice(0, text.GetSubstituteText(pirateData.Rank.Grade, pirateData.GetName()), materialCount, 1);
            popup.SetPrice(1, Enums.Common.Currency.Gold, (int)UserDataManager.Instance.GameMoney, meta.Gold);

        }

        public static List<Card> GetMaterialList(Card pirateData)
        {
            // Candidates are the manage panel's acquired slots, skipping the card itself, cards
            // that are boarded or in a preset, favorites, and any card with a different grade or
            // Id. For example, for a grade-3 card, a second unfavorited grade-3 copy with the same
            // Id qualifies. Returns null when the panel or its slot list is missing.
            PiratesManagePanel panel = null;
            List<Card> materialList = new List<Card>();
            panel = UIManager.Instance.Get<PiratesManagePanel>();
            if (panel == null)
            {
                return null;
            }
            List<UIPiratesManagePirateSlot> list = panel.rightCharacterListTap.AcquireSlots;
            if (list == null)
            {
                return null;
            }
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].Data == pirateData)
                {
                    continue;
                }
                if (list[i].isBoardedOrPreseted)
                {
                    continue;
                }
                if (list[i].Data.Rank.Grade != pirateData.Rank.Grade)
                {
                    continue;
                }
                if (list[i].Data.schemadata.Favorite)
                {
                    continue;
                }
                if (list[i].Data.schemadata.Id != pirateData.schemadata.Id)
                {
                    continue;
                }
                materialList.Add(list[i].Data);
            }
            return materialList;
        }

        public void OnClickResourceShop()
        {
            PirateCoinShopPanel coinShopPanel = UIManager.Instance.Show<PirateCoinShopPanel>();
            coinShopPanel.InitNormalShop(1, 1);
        }

        void Update()
        {
            if (resourceGold != null)
            {
                // The gold counter is refreshed every frame.
                resourceGold.SetNum((int)UserDataManager.Instance.GameMoney);
            }

        }
    }
}
