using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI
{
    /// <summary>
    /// Drag-and-drop editor for one ship preset. Slots placed in the preset are keyed by their
    /// preset position in presetOrderSlotList; everything else sits in invenList, ordered by
    /// InventoryIndex.
    /// </summary>
    [UIManager.UIAtt("PresetOrderPanel")]
    public class PresetOrderPanel : UI
    {
        [SerializeField] private Transform[] presetOrderSlotParents;
        [SerializeField] private Transform invenParent;
        [SerializeField] public Transform InvenParentTop;
        [SerializeField] public Transform PresetLeftTop;
        [SerializeField] public Transform PresetRightBotom;

        [SerializeField] private PresetOrderSlot slotPrefap;   //프리팹
        [SerializeField] private Util.SyncPosition[] selecters;

        private ColosseumInfoPanel colosseumInfoPanel;
        public RectTransform rectTransform;      //자신의 rect트랜스
        public Vector3 Posrate;

        List<PresetOrderSlot> invenList = new List<PresetOrderSlot>();
        List<Data.Card> datas = new List<Data.Card>();
        SortedList<int, PresetOrderSlot> presetOrderSlotList = new SortedList<int, PresetOrderSlot>();
        PresetOrderSlot previewSlot = null;
        int presetNum = Enums.PresetType.ColosseumAutoBattle;
        private Enums.CardMeta.DataFilter fileter = Enums.CardMeta.DataFilter.All;
        private Communication.CommunicationPanel communicationPanel;

        public override bool IsStackable()
        {
            return true;
        }

        public override void OnClickEscape()
        {
            OnClickClose();
        }

        /// <summary>
        /// Hides the colosseum and communication panels while editing; OnClickClose shows them
        /// again. datas is never cleared here, so a second Init on the same instance would append
        /// duplicate cards.
        /// </summary>
        public void Init(ColosseumInfoPanel colosseumInfoPanel, int preset = 4) {
            presetNum = preset;

            rectTransform = transform as RectTransform;  //RectTransform를 추가하고 rect트랜스폼 변경하는 방식
            // Ratio of panel size to screen size, used to turn mouse pixels into panel-local
            // anchored positions while dragging.
            Posrate.x = rectTransform.rect.size.x / Screen.width;
            Posrate.y = rectTransform.rect.size.y / Screen.height;

            this.colosseumInfoPanel = colosseumInfoPanel;
            UIManager.Instance.TryGetPanel<Communication.CommunicationPanel>(out communicationPanel);
            if (colosseumInfoPanel != null)
            {
                colosseumInfoPanel.gameObject.SetActive(false);
            }
            if (communicationPanel != null)
            {
                communicationPanel.gameObject.SetActive(false);
            }
            //인벤이랑 프리셋 구분해서 넣어주기 
            // 유저의 전체 인벤 캐릭터 -> datas(함수 호출전 datas)
            foreach (var characterData in UserDataManager.Instance.CharacterDatas) {
                if (characterData.Value == null) { continue; }
                if (characterData.Value.Data == null) { continue; }
                datas.Add(characterData.Value.Data);
            }

            // PowerCompare sorts ascending, so Reverse leaves the strongest card at index 0. That
            // index becomes each slot's InventoryIndex, which AddInventoryList later relies on.
            datas.Sort(Data.Card.PowerCompare);
            datas.Reverse();

            //datas에 있는걸 유저의 프리셋이랑 비교해서 겹치는거는 프리셋 개체에 안겹치는거는 인 벤개체에 소속시켜 넣어줌.

            Schema.Data.Preset presetData = new Schema.Data.Preset();
            // The preset is built first so IsIdInPreset and IsUIDInPreset can exclude its cards
            // from the inventory loop below. Character i is placed under
            // presetOrderSlotParents[i], so a preset with more characters than parents would index
            // out of range.
            if (UserDataManager.Instance.ShipPresets.TryGetValue(presetNum, out presetData)) {
                var characters = presetData.Characters;

                // 여기서 알아서 djsemckf 배열에 넣음....
                for (int i = 0; i < characters.Count; i++) {
                    var shipChracter = characters[i];
                    if (shipChracter == null) { continue; }
                    var characterMatch = UserDataManager.Instance.GetCharacterData(shipChracter.uid);
                    if (characterMatch == null) { continue; }

                    Data.Card uicoin2dData = characterMatch.Data;
                    if (uicoin2dData == null) { continue; }

                    var uicoin2d = GameObject.Instantiate(slotPrefap) as PresetOrderSlot;
                    if (uicoin2d == null) { continue; }
                    uicoin2d.gameObject.SetActive(true);
                    // Init resets PresetIndex to -1, so it must be set after Init, as the next
                    // line does.
                    uicoin2d.Init(this, uicoin2dData, datas.IndexOf(uicoin2dData), PresetOrderSlot.StateType.PresetSelf);
                    uicoin2d.PresetIndex = i;
                    uicoin2d.rectTransform.SetParent(presetOrderSlotParents[i], false);
                    uicoin2d.rectTransform.localPosition = Vector3.zero;
                    presetOrderSlotList.Add(i, uicoin2d);
                }
            }

            // 동일하게...
            for (int i = 0; i < datas.Count; i++) {
                var uicoin2dData = datas[i];
                if (uicoin2dData == null) { continue; }
                // Cards that share an Id with any preset card are also left out, because the same
                // card cannot be fielded twice.
                if (IsIdInPreset(uicoin2dData.schemadata.Id)) { continue; }
                if (IsUIDInPreset(uicoin2dData.schemadata.UID)) { continue; }

                var uicoin2d = GameObject.Instantiate(slotPrefap) as PresetOrderSlot;
                if (uicoin2d == null) { continue; }
                uicoin2d.gameObject.SetActive(true);
                uicoin2d.Init(this, uicoin2dData, i, PresetOrderSlot.StateType.Inventory);
                uicoin2d.rectTransform.SetParent(invenParent, false);
                invenList.Add(uicoin2d);
            }
        }

        /// <summary>
        /// Selecter 0 marks the slot a drag started from, and selecter 1 marks the drop target
        /// under the cursor.
        /// </summary>
        public void SetSelecter(PresetOrderSlot targetSlot, int index) {
            selecters[index].Init(targetSlot.transform.parent.gameObject, false);
            selecters[index].gameObject.SetActive(true);
        }
        public void SetSelecter(int slotindex, int index) {
            selecters[index].Init(presetOrderSlotParents[slotindex].gameObject, false);
            selecters[index].gameObject.SetActive(true);
        }

        public void OffSelecter(int index) {
            selecters[index].gameObject.SetActive(false);
        }

        //프리뷰가 켜져있는걸 정리하기.
        public void ReleasePreview() {
            if (previewSlot == null) { return; }                //프리뷰가 켜진상태가 아니면 넘어간다.
            previewSlot.SetState(PresetOrderSlot.StateType.Preset, previewSlot.PresetIndex);      //널이 아니라는소리는 한개의 슬롯이 켜져있는데 그거를 원래상태로 돌려주기.
            previewSlot.gameObject.SetActive(true);             //원래상대로 돌리면서 비활성화됬던거 활성화.
            previewSlot = null;
        }

        //리스트만큼 이미지 가져와서 붙여주고 소속시키기. (겹치기 정책에 따라서 가능 불가능의 유무여부확)
        public void SetPreviewPresetOrder(PresetOrderSlot slot, int index, bool callBySelf) {
            var parent = presetOrderSlotParents[index];
            if (parent == null) { return; }    //parent가 Null일때는 밖으로 빠지기
                                               //인자로 돌려받은 parent가 Null 이 아닐때 다음 행을 수행.

            //슬롯의 자식을 부모로 지정하고, 위치를 0,0,0으로 조정
            slot.rectTransform.SetParent(parent);
            slot.rectTransform.localPosition = Vector3.zero;


            if (!callBySelf) { return; }

            //겹치기 정책 //callBySelf가 True 일때
            PresetOrderSlot antherSlot = null;                  //초기값으로 antherSlot에 Null 넣어줌
            if (presetOrderSlotList.TryGetValue(index, out antherSlot)                              //trygetvalue 딕셔너리(presetOrderSlotList)에 index(int)를 key로 value를 검색 잘 찾았으면 true
                && antherSlot != slot) {                //검색 완료된 antherSlot이랑 인자로 들억온 슬롯은 같으면 안되고 같으면 밑에 행을 수행 안함.
                if (slot.PresetIndex == -1) {
                    antherSlot.gameObject.SetActive(false);                         //들어온 슬롯의 PresetIndex가 -1이면 들어왔던 곳의 부모의 활성화를 false
                } else {
                    antherSlot.SetState(PresetOrderSlot.StateType.PreViewPreset, slot.PresetIndex);         //들어온 슬롯의 PresetIndex가 -1이 아니면 들어왔던 부모의 활성화된 값+자기자신의 PresetIndex
                }
            }
            // This runs even when no other slot was found or it was the same slot, so previewSlot
            // may become null here.
            previewSlot = antherSlot;                   //들어왔던 슬롯 antherSlot와 같이 둔다
        }

        /// <summary>
        /// Commits slot to position index. With callBySelf, any occupant is swapped out: to
        /// inventory if the incoming slot had no preset position, otherwise to the incoming slot's
        /// old position. The swapped occupant's own call uses callBySelf false, which stops it from
        /// recursing back.
        /// </summary>
        public void SetPresetOrder(PresetOrderSlot slot, int index, bool callBySelf) {
            var parent = presetOrderSlotParents[index];
            if (parent == null) { return; }

            slot.rectTransform.SetParent(parent);
            slot.rectTransform.localPosition = Vector3.zero;
            // Removes the slot's old key before the occupant lookup, so moving onto its own
            // position finds nothing to swap. Removing -1 does nothing.
            presetOrderSlotList.Remove(slot.PresetIndex);

            //겹치기 정책    //callBySelf가 True 일때
            PresetOrderSlot antherSlot = null;      //초기값으로 antherSlot에 Null 넣어줌
            if (callBySelf && presetOrderSlotList.TryGetValue(index, out antherSlot)            //callBySelf가 True면서 trygetvalue 딕셔너리(presetOrderSlotList)에 index(int)를 key로 value를 검색 잘 찾았으면 true
                && antherSlot != slot) {            //검색 완료된 antherSlot이랑 인자로 들억온 슬롯은 같으면 안되고 같으면 밑에 행을 수행 안함.
                antherSlot.gameObject.SetActive(true);
                if (slot.PresetIndex == -1) {
                    antherSlot.SetState(PresetOrderSlot.StateType.Inventory, 0);    //들어온 슬롯의 PresetIndex가 -1이면 들어왔던 부모의 슬롯 state을 넣어줌
                } else {
                    antherSlot.SetState(PresetOrderSlot.StateType.Preset, slot.PresetIndex);    //들어온 슬롯의 PresetIndex가 -1이 아니면 들어왔던 부모의 슬롯 state을 PresetIndex로 바꿔줌
                }
            }
            if (callBySelf) {
                previewSlot = null;
            }
            // Remove before Add, because SortedList.Add throws on a key that already exists.
            presetOrderSlotList.Remove(index);
            presetOrderSlotList.Add(index, slot);
        }

        /// <summary>
        /// Reinserts slot into invenList after the nearest entry whose InventoryIndex is not
        /// greater, keeping both the list and the sibling order sorted. Example: with indices
        /// [2,5,9] and a slot of 6, the search starts at the last entry, steps back from 9 to 5,
        /// and inserts at position 2.
        /// </summary>
        public void AddInventoryList(PresetOrderSlot slot) {
            var index = slot.InventoryIndex;
            if (index < 0)
                index = 0;
            if (index > invenList.Count - 1)
                index = invenList.Count - 1;
            while (true) {
                if (index < 0 || invenList.Count == 0) {  //index가 0보다 작거나 invenlist에 넣을려는 것이 0일때.
                    slot.rectTransform.SetParent(invenParent);    //invenparent에 넣고.
                    slot.rectTransform.SetSiblingIndex(0);      //invneparent에서 0에 넣고
                    invenList.Insert(0, slot);      //invenlist에도 맨 앞에 넣는다.
                    break;                      //while문 빠져나가기
                }
                // The clamp above means this branch is never reached.
                if (index > invenList.Count - 1) {          //inven의 값이 invenlist의 갯수 -1 보다 크면
                    slot.rectTransform.SetParent(invenParent);        //invenParent에도 넣고
                    slot.rectTransform.SetSiblingIndex(invenList.Count - 1);    //invenlist에도 넣으려고하는 값에서 -1을 한만큼의 값에 넣어준다.
                    invenList.Insert(invenList.Count - 1, slot);    // invenlist에도 맨 뒤에 넣어준다.
                    break;          //while 문 빠져나가기
                }

                if (slot.InventoryIndex < invenList[index].InventoryIndex) {    //slot의 index가 invenList의 index보다 작으면
                    index--;                                                    // index값을 1 내리는데 -1 해서 넣어준다 1이면 0에 넣기
                } else {
                    slot.rectTransform.SetParent(invenParent);                    //invenparent에 넣기
                    slot.rectTransform.SetSiblingIndex(index + 1);                  //invneparent에 invneindex의 값에 +1 해서 넣어준다. invnedex가 0이면 1로 넣기
                    invenList.Insert(index + 1, slot);                              //invenlist에도 index+1 위치에 넣기
                    break;
                }
            }
        }

        /// <summary>
        /// Matches by instance UID, meaning the exact same character.
        /// </summary>
        public bool IsUIDInPreset(int cardUID) {     //프리셋에 이미 배치중인지 아닌지 판단
            foreach (var i in presetOrderSlotList) {
                if (i.Value.coin.Data.schemadata.UID == cardUID) {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Matches by card Id, so a different copy of an already-placed card is also rejected.
        /// </summary>
        public bool IsIdInPreset(int cardID) {     //프리셋에 이미 배치중인지 아닌지 판단
            foreach (var i in presetOrderSlotList) {
                if (i.Value.coin.Data.schemadata.Id == cardID) {
                    return true;
                }
            }
            return false;
        }

        public void RemoveFromPreset(int index) {
            if (index == -1) { return; }
            presetOrderSlotList.Remove(index);
        }
        public void RemoveFromInventoryList(PresetOrderSlot slot) {
            invenList.Remove(slot);
        }

        //크기가 입력으로 주어지지 않았을땐 900(30x30)으로 초기화
        //PresetSlotstype의 각 인덱스 슬롯의 포지션을 스크린 좌표로 변환후,
        //마우스좌표를 뺀다.

        public int GetPointPanel(float size = 900) {
            for (int i = 0; i < presetOrderSlotParents.Length; i++) {
                Vector3 result = UIManager.Instance.UICamera.WorldToScreenPoint(presetOrderSlotParents[i].position) - Input.mousePosition;
                result.z = 0;
                if (result.sqrMagnitude < size) {
                    return i;
                }
            }
            return -1;
        }

        public void OnClickClose()
        {
            // An empty preset is refused with a popup and nothing is saved.
            if (presetOrderSlotList.Count == 0)
            {
                UIManager.Instance.Create<UIPopup>().Init(UIPopup.PopupStyle.CommonOk).SetText(0, Enums.TextCategory.System, 715);
                return;
            }

            // A gap before a filled position only shows a warning; the save still goes ahead.
            // Characters are sent in ascending position order because SortedList enumerates by
            // key, and positions themselves are not sent.
            bool meetNull = false;
            for (int i = 0; i < presetOrderSlotParents.Length; i++)
            {
                if (!presetOrderSlotList.ContainsKey(i))
                {
                    meetNull = true;
                    continue;
                }

                if (meetNull)
                {
                    UIManager.Instance.Create<FadeTextPanel>().Init(TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 706)));
                    break;
                }
            }

            Message.Module.Port.SaveShip request = new Message.Module.Port.SaveShip();
            request.SelectSlot = UserDataManager.Instance.SelectedPresetSlot;
            Schema.Data.Preset data = new Schema.Data.Preset();
            data.Slot = presetNum;
            foreach (var i in presetOrderSlotList)
            {
                Schema.Data.Preset.ShipChracter shipCharactor = new Schema.Data.Preset.ShipChracter();
                shipCharactor.uid = i.Value.coin.Data.schemadata.UID;
                data.Characters.Add(shipCharactor);
            }
            request.Preset = data;
            Galrolio.Network.Write(request, true);

            if (colosseumInfoPanel != null)
            {
                colosseumInfoPanel.gameObject.SetActive(true);
            }
            if (communicationPanel != null)
            {
                communicationPanel.gameObject.SetActive(true);
            }
            UIManager.Instance.Hide<PresetOrderPanel>();
        }

        /// <summary>
        /// Only inventory slots are filtered; slots in the preset stay visible.
        /// </summary>
        public void RefreshByCulling()
        {
            for (int i = 0; i < invenList.Count; i++)
            {
                invenList[i].gameObject.SetActive(!Enums.CardMeta.IsCulledByFilter(fileter, invenList[i].coin.Data));
            }
        }

        /// <summary>
        /// The toggle value is ignored, so turning a toggle off still applies its filter. The
        /// toggles are presumably in a group.
        /// </summary>
        public void OnToggleSword(bool isToggle)
        {
            fileter = Enums.CardMeta.DataFilter.Red;
            RefreshByCulling();
        }

        public void OnToggleLance(bool isToggle)
        {
            fileter = Enums.CardMeta.DataFilter.Blue;
            RefreshByCulling();
        }

        public void OnToggleHammer(bool isToggle)
        {
            fileter = Enums.CardMeta.DataFilter.Green;
            RefreshByCulling();
        }

        public void OnToggleAll(bool isToggle)
        {
            fileter = Enums.CardMeta.DataFilter.All;
            RefreshByCulling();
        }

        public void OnToggleFavorite(bool isToggle)
        {
            fileter = Enums.CardMeta.DataFilter.Favorite;
            RefreshByCulling();
        }

    }
}
