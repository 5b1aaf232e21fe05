/*
 * Highlights one LayoutElement at a time. Selecting an element first returns the previously
 * selected one to the deselected scale and minimum size, then gives the new one the selected scale
 * and minimum size.
 */
using UnityEngine;
using UnityEngine.UI;
using UI;

namespace Util {
    public class UISelectHighlightGroup : UI.UI {
        [SerializeField]
        float selectedWidth;
        [SerializeField]
        float selectedHeight;
        [SerializeField]
        float selectedScale;

        [SerializeField]
        float deselectedWidth;
        [SerializeField]
        float deselectedHeight;
        [SerializeField]
        float deselectedScale;

        [SerializeField]
        LayoutElement selectedElement;

        /// <summary>
        /// Ignored while the component is disabled. Passing null restores the current element and
        /// leaves nothing selected.
        /// </summary>
        public void SetSelectButton(LayoutElement element) {
            if(!enabled) {
                return;
            }

            if (selectedElement != null) {
                selectedElement.transform.localScale = Vector3.one * deselectedScale;
                selectedElement.minWidth = deselectedWidth;
                selectedElement.minHeight = deselectedHeight;
            }

            if (element != null) {
                element.transform.localScale = Vector3.one * selectedScale;
                element.minWidth = selectedWidth;
                element.minHeight = selectedHeight;
            }

            // This element is the one SetSelectButton restores on the next call.
            selectedElement = element;
        }

        public delegate void CallbackEvent();
    }
}
