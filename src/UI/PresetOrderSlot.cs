/*
 * A draggable card slot that moves between the inventory list and the numbered preset positions of
 * a PresetOrderPanel, driven by a small state machine. Drag events call OnDrag, which reads the
 * pointer through the panel's GetPointPanel and switches state. SetState performs each transition
 * by calling back into the panel: it reparents the slot, reorders the inventory list, updates the
 * preset map and sets the two selecter highlights. Release runs one more drag step, then commits
 * the drop to a nearby position, the slot's old position, or the inventory. Init must run first,
 * since every path uses the panel and rect transform it stores.
 */
using UnityEngine;
using UnityEngine.EventSystems;
namespace UI
{
    //프리뷰는 커서가 가리키는 지점으로 카드가 자력 산입 되듯이 그 장소를 찾아서 알려줌
    //int값으로 어디 프리셋 위치에 가야하는지 보여줌

    public class PresetOrderSlot : UI
    {
        /// <summary>
        /// Preset and PreViewPreset are requests one slot makes on another. After acting, SetState
        /// stores them as PresetSelf and PreViewPresetSelf.
        /// </summary>
        public enum StateType
        {
            Free, Preset, PresetSelf, PreViewPreset, PreViewPresetSelf, Inventory
        }

        [SerializeField] private UnityEngine.UI.ScrollRect scrollRect;
        private PresetOrderPanel presetOrderPanel;  //preset order panel 변수
        public RectTransform rectTransform;         //slot의 자신 rect
        public int InventoryIndex;
        public UICoin2D coin;
        public StateType State;
        public int PresetIndex;
        /// <summary>
        /// Makes the duplicate notice show once per drag. It is cleared when the pointer drops back
        /// below the inventory top, or on release.
        /// </summary>
        private bool duplicateNoticeShown;
        public void Init(PresetOrderPanel presetOrderPanel, Data.Card data, int inventoryIndex, StateType state)
        {
            rectTransform = transform as RectTransform;
            this.State = state;
            // Starts at -1, meaning no preset position, even for PresetSelf slots; the panel
            // assigns PresetIndex right after Init.
            this.PresetIndex = -1;
            this.InventoryIndex = inventoryIndex;
            this.presetOrderPanel = presetOrderPanel;
            // The coin is created once and reused if Init runs again on the same slot.
            if (coin == null) { coin = UIManager.Instance.Create<UICoin2D>(rectTransform); }
            coin.Init(data, true);
        }

        public void SetState(StateType state, int index = 0)
        {
            // Same-state requests are ignored, so a PresetSelf slot asked to become PresetSelf
            // again does nothing.
            if (state == this.State) { return; }

            switch (state)
            {
                case StateType.Free:
                    // Going Free reparents the slot directly under the panel, so it can follow the
                    // pointer over both areas.
                    rectTransform.SetParent(presetOrderPanel.rectTransform);
                    break;

                case StateType.Inventory:
                    presetOrderPanel.OffSelecter(0);
                    presetOrderPanel.OffSelecter(1);
                    presetOrderPanel.AddInventoryList(this);
                    // A value of -1 means the slot holds no preset position, so there is no preset
                    // entry to remove.
                    if (this.PresetIndex != -1)
                    {
                        presetOrderPanel.RemoveFromPreset(PresetIndex);
                    }
                    this.PresetIndex = -1;
                    break;

                case StateType.PreViewPresetSelf:   //프리뷰 자신일때                
                    // Passing true lets the panel handle a slot already at index. It previews that
                    // slot at this slot's old position, or hides it when this slot came from the
                    // inventory (PresetIndex -1).
                    presetOrderPanel.SetPreviewPresetOrder(this, index, true);
                    presetOrderPanel.SetSelecter(this, 1);
                    break;

                case StateType.PreViewPreset:       //프리뷰 다른 슬롯
                    presetOrderPanel.SetPreviewPresetOrder(this, index, false);
                    state = StateType.PreViewPresetSelf;
                    break;

                case StateType.PresetSelf:
                    presetOrderPanel.OffSelecter(0);
                    presetOrderPanel.OffSelecter(1);
                    // Passing true makes the panel swap. An occupant of index moves to this slot's
                    // old position, or back to the inventory when this slot had none.
                    presetOrderPanel.SetPresetOrder(this, index, true);
                    this.PresetIndex = index;
                    break;

                case StateType.Preset:
                    presetOrderPanel.OffSelecter(1);
                    // Passing false moves only this slot with no swap; the panel uses it to
                    // restore or displace another slot.
                    presetOrderPanel.SetPresetOrder(this, index, false);
                    this.PresetIndex = index;
                    state = StateType.PresetSelf;
                    break;
            }

            this.State = state; //state값을 변경해준다.
        }

        public void OnDrag(BaseEventData eventData)
        {
            // The state machine runs first. Only a slot still in Inventory afterwards forwards the
            // drag to the scroll view, so a slot that just left the list stops scrolling it.
            OnDrag();
            if (this.State == StateType.Inventory)
            {

                PointerEventData pointerEvent = eventData as PointerEventData;
                scrollRect.OnDrag(pointerEvent);
            }
        }

        /*
        마우스의 스크린 좌표와 슬롯의 스크린 좌표를 뺀 값의 크기가
        900미만인 슬롯의 인덱스를 각 슬롯의 위치를 받아온 값과 비교하여 index 값을 반환.
        900 미만은 약 30픽셀 treadsold 값으로 주어짐.
        */

        private void OnDrag()
        {
            switch (State)
            {
                case StateType.Free:
                    // The default radius 900 is a squared screen distance, so it matches positions
                    // within 30 pixels of the pointer.
                    int index = presetOrderPanel.GetPointPanel();
                    if (index == -1)
                    {
                        Vector3 result = Input.mousePosition;
                        // Maps screen pixels to panel units through Posrate. For example, a
                        // 1920-wide panel on a 960-pixel screen gives Posrate.x 2, so mouse x 100
                        // places the slot at 200.
                        result.x *= presetOrderPanel.Posrate.x;
                        result.y *= presetOrderPanel.Posrate.y;
                        result.y -= presetOrderPanel.rectTransform.rect.size.y;
                        rectTransform.anchoredPosition = result;

                        // A radius of 3600 is 60 pixels. Selecter 1 therefore marks a nearby
                        // position before the 30-pixel snap triggers, and the slot's own old
                        // position is never marked.
                        index = presetOrderPanel.GetPointPanel(3600);
                        if (index != -1 && index != this.PresetIndex)
                        {
                            presetOrderPanel.SetSelecter(index, 1);
                        }
                        else
                        {
                            presetOrderPanel.OffSelecter(1);
                        }

                    }
                    else
                    {
                        SetState(StateType.PreViewPresetSelf, index);

                    }
                    break;
                case StateType.Inventory:
                    Vector3 presetOrderInventoryPos = UIManager.Instance.UICamera.WorldToScreenPoint(presetOrderPanel.InvenParentTop.position);
                    // The slot leaves the list only when the pointer rises above the inventory top
                    // edge in screen space.
                    if (presetOrderInventoryPos.y < Input.mousePosition.y)
                    {
                        // A card whose Id is already placed cannot leave the list, so the same
                        // card cannot occupy two positions.
                        if (presetOrderPanel.IsIdInPreset(coin.Data.schemadata.Id))
                        {
                            if (!duplicateNoticeShown)
                            {
                                duplicateNoticeShown = true;
                                UIManager.Instance.Create<FadeTextPanel>().Init(TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 648))); // 같은 카드는 별도로 출전할 수 없습니다.
                            }
                        }
                        else
                        {
                            // The slot is removed from the list before turning Free, so
                            // AddInventoryList can later reinsert it without a duplicate entry.
                            presetOrderPanel.RemoveFromInventoryList(this);
                            SetState(StateType.Free);
                            return;
                        }
                    }
                    else
                    {
                        duplicateNoticeShown = false;
                    }
                    break;
                case StateType.PresetSelf:
                    index = presetOrderPanel.GetPointPanel();
                    if (index == -1)
                    {
                        // Selecter 0 keeps marking the position the slot was dragged out of. Any
                        // previewed slot returns to its own place before this slot goes Free.
                        presetOrderPanel.SetSelecter(this, 0);
                        presetOrderPanel.OffSelecter(1);
                        presetOrderPanel.ReleasePreview();
                        SetState(StateType.Free);
                    }
                    break;
                case StateType.PreViewPresetSelf:
                    index = presetOrderPanel.GetPointPanel();
                    if (index == -1)
                    {
                        presetOrderPanel.OffSelecter(1);
                        presetOrderPanel.ReleasePreview();
                        SetState(StateType.Free);
                    }
                    break;
            }
        }

        public void OnInputUp(BaseEventData eventData)
        {
            // One last drag step settles the state from the release point before the commit below.
            OnDrag();
            duplicateNoticeShown = false;
            switch (State)
            {
                case StateType.Free:
                    // The same 60-pixel radius used for the highlight decides the drop, so
                    // releasing over a highlighted position places the slot there.
                    int index = presetOrderPanel.GetPointPanel(3600);
                    if (index == -1)
                    {
                        if (PresetIndex != -1)
                        {
                            // Screen y grows upward, so inside means right of and below
                            // PresetLeftTop, and left of and above PresetRightBotom. A slot
                            // released there returns to its old position.
                            if (UIManager.Instance.UICamera.WorldToScreenPoint(presetOrderPanel.PresetLeftTop.position).x <= Input.mousePosition.x
                                && UIManager.Instance.UICamera.WorldToScreenPoint(presetOrderPanel.PresetLeftTop.position).y >= Input.mousePosition.y
                                && UIManager.Instance.UICamera.WorldToScreenPoint(presetOrderPanel.PresetRightBotom.position).x >= Input.mousePosition.x
                                && UIManager.Instance.UICamera.WorldToScreenPoint(presetOrderPanel.PresetRightBotom.position).y <= Input.mousePosition.y)
                            {
                                SetState(StateType.PresetSelf, PresetIndex);
                            }
                            else
                            {
                                // Released outside the preset area, the slot goes back to the
                                // inventory and its preset entry is removed.
                                SetState(StateType.Inventory);
                            }

                        }
                        else
                        {
                            SetState(StateType.Inventory);
                        }

                    }
                    else
                    {
                        SetState(StateType.PresetSelf, index);
                    }
                    break;
                case StateType.PresetSelf:
                case StateType.PreViewPresetSelf:
                    // This uses the 30-pixel radius. The drag step above already turned the slot
                    // Free when nothing was this close, so index is not -1 here. A PresetSelf slot
                    // stays as it is, and a PreViewPresetSelf slot commits to this position.
                    int selectedPresetOnderIndex = presetOrderPanel.GetPointPanel();
                    SetState(StateType.PresetSelf, selectedPresetOnderIndex);
                    break;
            }
        }
    }
}
