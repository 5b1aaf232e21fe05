/*
 * Sets this RectTransform's width to the Text component's preferred width whenever Refresh is
 * called, and keeps that width in Width. Components are looked up lazily in both Awake and
 * Refresh, so Refresh works even when it runs before Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Util {
    public class SyncUIWidthFromText : MonoBehaviour {
        [SerializeField]
        Text text;

        RectTransform rectTransform;

        public float Width;
        
        void Awake() {
            if(text == null) {
                 text = gameObject.GetComponent<Text>();
            }

            if(rectTransform == null) {
                rectTransform = gameObject.GetComponent<RectTransform>();
            }
        }

        public void Refresh() {
            if (text == null) {
                text = gameObject.GetComponent<Text>();
            }

            if (rectTransform == null) {
                rectTransform = gameObject.GetComponent<RectTransform>();
            }

            // preferredWidth reflects the current string and font settings, so Refresh must be
            // called after the text changes.
            Width = text.preferredWidth;

            // Width is still updated when there is no RectTransform to resize.
            if (rectTransform != null) {
                rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Width);
            }

        }
    }
}
