/*
 * A Scrollbar whose value is driven by a Vector2 position, taking x for horizontal directions and
 * y for vertical ones.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Util {
    public class UUISizeFixedScrollbar : Scrollbar {
        /// <summary>
        /// Setting the value through this property also raises the scrollbar's own change events.
        /// </summary>
        public void OnValuChanged(Vector2 value) {
            switch (direction) {
                case Direction.LeftToRight:
                case Direction.RightToLeft:
                    this.value = value.x;
                    break;
                case Direction.BottomToTop:
                case Direction.TopToBottom:
                    this.value = value.y;
                    break;
            }
        }
    }
}
