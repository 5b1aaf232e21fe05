/*
 * Keeps this object placed relative to a target object, converting between world and screen space
 * when the two sit on different layers. Init caches the RectTransform, sets the target and places
 * the object once, then either leaves Update re-placing it every frame or disables the component
 * for a one-shot placement. TargetDistance is added in the target's space before any conversion,
 * and Distance is added in this object's space afterward.
 */
using UnityEngine;

namespace Util {
    public class SyncPosition : MonoBehaviour {
        public GameObject Target;
        public Vector3 TargetDistance;
        public Vector3 Distance;

        RectTransform rectTransform;

        /// <summary>
        /// Distance accumulates, so calling this twice with (0,1,0) raises Distance by 2 on y.
        /// </summary>
        public void Init(GameObject target, Vector3 distance, bool isSyncOnce = false) {
            Distance += distance;

            Init(target, isSyncOnce);
        }

        /// <summary>
        /// Must run before a UI-layer follower is synced, because the UI branch writes to the
        /// rectTransform cached here.
        /// </summary>
        public void Init(GameObject target, bool isSyncOnce = false) {
            rectTransform = GetComponent<RectTransform>();
            Target = target;
            SyncUpdate();

            if (isSyncOnce) {
                enabled = false;
            } else {
                enabled = true;
            }
        }

        public void SyncUpdate() {
            if (Target == null) {
                return;
            }

            int sourceLayer = GetLayer(this.gameObject);
            int targetLayer = GetLayer(Target);

            if (sourceLayer == targetLayer) {
                Vector3 newPos = Target.transform.position;
                newPos += Distance + TargetDistance;
                transform.position = newPos;
            } else if(sourceLayer == (int)Enums.Layer.UI) {
                Vector3 newPos = CameraManager.Instance.CameraGO.WorldToScreenPoint(Target.transform.position + TargetDistance);
                newPos += Distance;
                if (transform.IsChildOf(UIManager.Instance.MainCanvas.transform)) {
                    newPos = newPos * 800f / UnityEngine.Screen.width;
                    rectTransform.anchoredPosition = newPos;
                } else {
                    // Outside MainCanvas the pixels are first recentred on the screen centre,
                    // rescaled, and then multiplied by the canvas lossyScale to get a world offset
                    // from the canvas position.
                    newPos.x -= UnityEngine.Screen.width * 0.5f;
                    newPos.y -= UnityEngine.Screen.height * 0.5f;
                    newPos = newPos * 800f / UnityEngine.Screen.width;
                    newPos.x *= UIManager.Instance.MainCanvas.transform.lossyScale.x;
                    newPos.y *= UIManager.Instance.MainCanvas.transform.lossyScale.y;
                    newPos.z *= UIManager.Instance.MainCanvas.transform.lossyScale.z;
                    transform.position = UIManager.Instance.MainCanvas.transform.position + newPos;
                }
            } else {
                // A world follower of a UI-layer target passes the target's position to
                // ScreenToWorldPoint as if it were a screen point.
                Vector3 newPos = CameraManager.Instance.CameraGO.ScreenToWorldPoint(Target.transform.position + TargetDistance);
                newPos += Distance;

                transform.position = newPos;
            }
        }

        void Update() {
            SyncUpdate();
        }

        /// <summary>
        /// Folds the Target layer into UI, so a Target-layer object and a UI-layer object count as
        /// the same space.
        /// </summary>
        int GetLayer(GameObject gameObject) {
            int layer = gameObject.layer;

            if(layer == (int)Enums.Layer.Target) {
                layer = (int)Enums.Layer.UI;
            }

            return layer;
        }
    }
}
