/*
 * Copies the target RectTransform's height, width or both onto this RectTransform every frame, as
 * selected by the two flags. It uses SetSizeWithCurrentAnchors, so the size is applied against
 * this object's own anchors, and it does nothing while either reference is missing.
 */
using UnityEngine;

namespace Util {
    public class SyncRectTransform : MonoBehaviour {
        [SerializeField]
        RectTransform target;
        RectTransform rectTransform;
        [SerializeField]
        bool syncVertical = true;
        [SerializeField]
        bool syncHorizontal = true;

        void Awake() {
            rectTransform = GetComponent<RectTransform>();
        }

        void Update() {
            if (target == null ||
                rectTransform == null) {
                return;
            }

            if (syncVertical) {
                // target.rect is the resolved size, so a target sized by stretched anchors is
                // still copied correctly.
                rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, target.rect.height);
            }

            if (syncHorizontal) {
                rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, target.rect.width);
            }
        }
    }
}
