using UnityEngine;

namespace Util {
    /// <summary>
    /// Gives this object's camera the projection of a target camera every frame, so what it
    /// renders matches what the target shows.
    /// </summary>
    public class SyncCamera : MonoBehaviour {
        UnityEngine.Camera target;
        UnityEngine.Camera ownCamera;

        public UnityEngine.Camera Camera {
            get {
                if (ownCamera == null) {
                    ownCamera = GetComponent<UnityEngine.Camera>();
                }
                return ownCamera;
            }
        }

        public void Init(UnityEngine.Camera target) {
            this.target = target;
            SyncUpdate();
        }

        public void SyncUpdate() {
            if (target == null || Camera == null) {
                return;
            }

            Camera.orthographic = target.orthographic;
            Camera.orthographicSize = target.orthographicSize;
            Camera.fieldOfView = target.fieldOfView;
        }

        void LateUpdate() {
            SyncUpdate();
        }
    }
}
