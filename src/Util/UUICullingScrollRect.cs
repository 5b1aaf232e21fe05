/*
 * A ScrollRect over a GridLayoutGroup that tracks the band of rows or columns near the viewport
 * and sends an "OnCulling" message to children as they enter or leave it. A content move only
 * records a position and raises a flag. FixedUpdate acts on it after ten fixed steps: it compares
 * the new band with the last one and calls Culling for the difference, or, when tempaScrollType is
 * nonzero, raises the flag again without culling. OnListRefreshed sets the first band from the
 * top-left position. The Over* methods forward BaseEventData events to the ScrollRect drag
 * handlers, and a drag released within 15 pixels along the scroll axis clicks the selected button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Util {
    public class UUICullingScrollRect : ScrollRect {
        /// <summary>
        /// A band of row or column indices, from Min up to but not including Max.
        /// </summary>
        struct Pair {
            public int Min;
            public int Max;
        }

        public int tempaScrollType;
        Pair lastHeight;
        Pair lastWidth;
        LayoutElement[] elemets;
        GridLayoutGroup layoutGroup;
        RectTransform rectTransform;

        Vector2 checkPosition;
        bool isCheck;
        int checkTimeCounter = 0;

        Vector2 beginPos;

        public bool IsDrag;
        protected override void Awake() {
            base.Awake();
            layoutGroup = content.GetComponent<GridLayoutGroup>();
            rectTransform = transform as RectTransform;
        }

        /// <summary>
        /// Every content move the ScrollRect makes, from dragging, inertia or the scrollbar, passes
        /// through here.
        /// </summary>
        protected override void SetContentAnchoredPosition(Vector2 position) {
            base.SetContentAnchoredPosition(position);

            OnContentMoved(position);
        }

        /// <summary>
        /// Converts normalizedPosition into a pixel offset from the top-left. For example, with
        /// content 1000 high, a view 200 high and a vertical position of 0.25, y = 0.75 * 800 =
        /// 600. x is negated, so horizontal scrolling gives values of 0 or less.
        /// </summary>
        Vector2 GetPos(bool getFixed = false) {
            Vector2 pos = normalizedPosition;
            if (getFixed) {
                pos.x = 0;
                pos.y = 0;
            } else {
                if(rectTransform == null) {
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
        /// Gives the rows overlapping the view, plus two rows of margin on each side. With y 600,
        /// cell height 100 and view height 200, Min = 4 and Max = 10; at y 0, Min is -2 and Max is
        /// 4.
        /// </summary>
        Pair GetHeightPair(Vector2 pos) {
            if(rectTransform == null) {
                rectTransform = transform as RectTransform;
            }
            return new Pair() {
                Min = (int)(pos.y / layoutGroup.cellSize.y - 2),
                Max = (int)((pos.y + rectTransform.rect.height) / layoutGroup.cellSize.y + 2),
            };
        }

        /// <summary>
        /// Negates x again, because GetPos stores horizontal scroll as 0 or less.
        /// </summary>
        Pair GetWidthPair(Vector2 pos) {
            if (rectTransform == null) {
                rectTransform = transform as RectTransform;
            }
            return new Pair() {
                Min = (int)((-pos.x) / layoutGroup.cellSize.x - 2),
                Max = (int)((-pos.x + rectTransform.rect.width) / layoutGroup.cellSize.x  + 2),
            };
        }

        public void SetVertical(float value) {
            verticalNormalizedPosition = value;
            OnContentMoved(GetPos());
        }

        public void SetHorizontal(float value) {
            horizontalNormalizedPosition = value;
            OnContentMoved(GetPos());
        }

        /// <summary>
        /// Call after the children are rebuilt. With 30 elements in 3 columns, a view 200 high and
        /// 100-high cells, the visible band is -2 to 4 and the rest is 4 to 10, so Culling sends
        /// false to elements 0-11 and true to elements 12-29.
        /// </summary>
        public void OnListRefreshed() {
            if(layoutGroup == null) {
                layoutGroup = content.GetComponent<GridLayoutGroup>();
            }
            elemets = content.GetComponentsInChildren<LayoutElement>();
            Vector2 pos = GetPos(true);

            if (vertical) {
                lastHeight = GetHeightPair(pos);
                Pair emptyHeightPair = new Pair();
                emptyHeightPair.Min = lastHeight.Max;
                // Integer division counts only full rows; for example, 30 elements in 3 columns
                // give 10 rows.
                emptyHeightPair.Max = Mathf.Max(elemets.Length / layoutGroup.constraintCount, lastHeight.Max);
                Culling(lastHeight, emptyHeightPair);
            }

            if (horizontal) {
                lastWidth = GetWidthPair(pos);
                Pair emptyWidthPair = new Pair();
                emptyWidthPair.Min = lastWidth.Max;
                emptyWidthPair.Max = Mathf.Max(elemets.Length / layoutGroup.constraintCount, lastWidth.Max);
                Culling(lastWidth, emptyWidthPair);
            }
        }

        /// <summary>
        /// Schedules a culling check for the current scroll position.
        /// </summary>
        public void OnListChanged() {
            checkPosition = GetPos();
            isCheck = true;
        }

        /// <summary>
        /// Acts as a debounce: moves are only collected here, and the band is recomputed once ten
        /// fixed steps have passed since the flag was raised.
        /// </summary>
        void FixedUpdate() {
            if (!isCheck) {
                return;
            }

            checkTimeCounter++;

            if(checkTimeCounter < 10) {
                return;
            }
            checkTimeCounter = 0;
            isCheck = false;
            if (tempaScrollType == 0) {
                if(layoutGroup == null) {
                    return;
                }
                // FixedColumnCount lays out constraintCount items per row, so the content scrolls
                // vertically and the band counts rows; FixedRowCount counts columns.
                if (layoutGroup.constraint == GridLayoutGroup.Constraint.FixedColumnCount) {
                    Pair newHeight = GetHeightPair(checkPosition);
                    Culling(newHeight, lastHeight);
                    lastHeight = newHeight;
                } else if (layoutGroup.constraint == GridLayoutGroup.Constraint.FixedRowCount) {
                    Pair newWidth = GetWidthPair(checkPosition);
                    Culling(newWidth, lastWidth);
                    lastWidth = newWidth;
                }
            } else {
                OnContentMoved(checkPosition);
            }
        }

        public void OnContentMoved(Vector2 position) {
            checkPosition = position;
            isCheck = true;
        }

        /// <summary>
        /// Orders the two bands by Min, or by Max when the Min values tie, and walks element
        /// indices from the start of the earlier band to the end of the later one. Elements inside
        /// both bands are skipped. For a single column, going from band 0-4 to band 2-6 sends true
        /// to elements 0 and 1 and false to elements 4 and 5.
        /// </summary>
        void Culling(Pair pair1, Pair pair2) {
            if(layoutGroup == null) {
                layoutGroup = content.GetComponent<GridLayoutGroup>();
            }
            if (pair1.Min == pair2.Min && pair1.Max == pair2.Max) {
                return;
            }

            elemets = content.GetComponentsInChildren<LayoutElement>();

            bool scrollMax = pair1.Min < pair2.Min;
            if (pair1.Min == pair2.Min) {
                scrollMax = pair1.Max < pair2.Max;
            } else {
                scrollMax = pair1.Min < pair2.Min;
            }

            Pair newScroll = scrollMax ? pair1 : pair2;
            Pair oldScroll = scrollMax ? pair2 : pair1;

            // Band indices are converted to element indices by multiplying by constraintCount,
            // then clamped to the existing elements.
            int firstIndex = newScroll.Min * layoutGroup.constraintCount;
            int lastIndex = oldScroll.Max * layoutGroup.constraintCount;

            firstIndex = Mathf.Max(firstIndex, 0);
            lastIndex = Mathf.Min(lastIndex, elemets.Length);
            for (int i = firstIndex; i < lastIndex; i++) {
                if (i >= layoutGroup.constraintCount * oldScroll.Min && i < layoutGroup.constraintCount * newScroll.Max) {
                    continue;
                }

                // Indices between two bands that do not overlap belong to neither band and are
                // always sent true.
                if (i < layoutGroup.constraintCount * oldScroll.Min && i >= layoutGroup.constraintCount * newScroll.Max) {
                    elemets[i].SendMessage("OnCulling", true);
                } else if (i < layoutGroup.constraintCount * newScroll.Max) {
                    elemets[i].SendMessage("OnCulling", !scrollMax);
                } else {
                    elemets[i].SendMessage("OnCulling", scrollMax);
                }
            }
        }

        /// <summary>
        /// These take BaseEventData, the signature of EventTrigger callbacks, and cast it to
        /// PointerEventData before forwarding.
        /// </summary>
        public void OverOnBeginDrag(BaseEventData eventData) {
            PointerEventData pointerEventData = eventData as PointerEventData;
            base.OnBeginDrag(pointerEventData);

            beginPos = pointerEventData.position;
            IsDrag = true;

        }

        public void OverOnDrag(BaseEventData eventData) {
            PointerEventData pointerEventData = eventData as PointerEventData;

            base.OnDrag(pointerEventData);
        }

        public void OverOnEndDrag(BaseEventData eventData) {
            IsDrag = false;
            PointerEventData pointerEventData = eventData as PointerEventData;

            base.OnEndDrag(pointerEventData);

            // 20 stays as the distance when the grid has no fixed constraint; it is not below 15,
            // so no click is sent.
            float range = 20f;
            if(layoutGroup == null) {
                layoutGroup = content.GetComponent<GridLayoutGroup>();
            }
            if(layoutGroup == null) {
                return;
            }
            if (layoutGroup.constraint == GridLayoutGroup.Constraint.FixedRowCount) {
                range = Mathf.Abs(beginPos.x - pointerEventData.position.x);
            } else if (layoutGroup.constraint == GridLayoutGroup.Constraint.FixedColumnCount) {
                range = Mathf.Abs(beginPos.y - pointerEventData.position.y);
            }

            // A release within 15 pixels along the scroll axis counts as a tap. For example, a
            // press at y 300 released at y 310 in a column-constrained grid clicks the selected
            // object's Button.
            if (range < 15f) {
                if (eventData.selectedObject == null) {
                    return;
                }
                Button button = eventData.selectedObject.GetComponent<Button>();
                PointerEventData pd = new PointerEventData(EventSystem.current);
                if (button != null) {
                    button.OnPointerClick(pd);
                }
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
    }
}
