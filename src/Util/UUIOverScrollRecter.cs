/*
 * A ScrollRect that turns a drag released close to where it began into a click on the currently
 * selected button, and sets IsDrag once the pointer has moved more than 30 pixels. The Over*
 * methods accept BaseEventData and call the overridden drag handlers, so the same logic runs when
 * drag events arrive directly or through an EventTrigger.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Util {
    public class UUIOverScrollRecter : ScrollRect {

        Vector2 beginPos;

        public bool IsDrag;

        RectTransform rectTransform;

        Vector2 checkPosition;

        protected override void Awake() {
            base.Awake();
            rectTransform = transform as RectTransform;
        }

        public void OverOnBeginDrag(BaseEventData eventData) {
            PointerEventData pointerEventData = eventData as PointerEventData;

            OnBeginDrag(pointerEventData);
        }

        public override void OnBeginDrag(PointerEventData eventData) {
            PointerEventData pointerEventData = eventData;
            base.OnBeginDrag(pointerEventData);
            // Records where the drag began; OnDrag and OnEndDrag measure distances from it.
            beginPos = pointerEventData.position;
        }

        public void OverOnEndDrag(BaseEventData eventData) {
            PointerEventData pointerEventData = eventData as PointerEventData;
            
            OnEndDrag(pointerEventData);
        }

        public override void OnEndDrag(PointerEventData eventData) {
            PointerEventData pointerEventData = eventData;
            base.OnEndDrag(pointerEventData);
            // Straight-line distance in screen pixels on both axes; a move of (9,12) is 15, which
            // is not over 15, so it still clicks.
            float range = (beginPos - pointerEventData.position).magnitude;
            // IsDrag is cleared on every release, whether or not a click follows.
            IsDrag = false;

            if (range > 15f) {
                return;
            }

            if(eventData.selectedObject == null) {
                return;
            }

            Button button = eventData.selectedObject.GetComponent<Button>();

            if (button == null) {
                return;
            }

            // The click uses a fresh event bound to the current EventSystem, not the drag's own
            // event data.
            PointerEventData pd = new PointerEventData(EventSystem.current);
            if (pd == null) {
                return;
            }
            
            button.OnPointerClick(pd);
            
        }

        public void OverOnDrag(BaseEventData eventData) {
            PointerEventData pointerEventData = eventData as PointerEventData;

            OnDrag(pointerEventData);
        }

        /// <summary>
        /// IsDrag turns true past 30 pixels and stays true until the drag ends. A release between
        /// 15 and 30 pixels therefore neither clicks nor has shown IsDrag.
        /// </summary>
        public override void OnDrag(PointerEventData eventData) {
            PointerEventData pointerEventData = eventData;

            base.OnDrag(pointerEventData);

            float range = (beginPos - pointerEventData.position).magnitude;
            if (range > 30f) {
                IsDrag = true;
            }
        }

        public void OverOnInitializePotentialDrag(BaseEventData eventData) {
            PointerEventData pointerEventData = eventData as PointerEventData;

            base.OnInitializePotentialDrag(pointerEventData);
        }

        public void OverOnScroll(BaseEventData eventData) {
            PointerEventData pointerEventData = eventData as PointerEventData;

            base.OnScroll(pointerEventData);
        }

        /// <summary>
        /// Same conversion as the culling scroll rect: normalizedPosition becomes a pixel offset
        /// from the top-left, with x negated.
        /// </summary>
        Vector2 GetPos(bool getFixed = false) {
            Vector2 pos = normalizedPosition;
            if (getFixed) {
                pos.x = 0;
                pos.y = 0;
            } else {
                if (rectTransform == null) {
                    rectTransform = transform as RectTransform;
                }

                pos.x = -pos.x;
                pos.x *= content.rect.width - rectTransform.rect.width;
                pos.y = 1f - pos.y;
                pos.y *= content.rect.height - rectTransform.rect.height;
            }
            return pos;
        }

        /// <summary>
        /// Setting the normalized position here also stores the resulting pixel position through
        /// OnContentMoved.
        /// </summary>
        public void SetVertical(float value) {
            verticalNormalizedPosition = value;
            OnContentMoved(GetPos());
        }

        public void SetHorizontal(float value) {
            horizontalNormalizedPosition = value;
            OnContentMoved(GetPos());
        }

        public void OnContentMoved(Vector2 position) {
            checkPosition = position;
        }
    }
}
