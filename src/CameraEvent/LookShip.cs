/*
 * Camera event that frames a whole ShipMap. It takes the ship's two ends from its length and gets
 * a position fitting both within the camera's field of view. It sets that position at speed 3 with
 * ortho size 10, then ends after one update; a null target ends it at once.
 */
using UnityEngine;

namespace CameraEvent
{
    public class LookShip : CameraEventInterface
    {
        ShipMap target = null;

        public void Init(ShipMap t)
        {
            this.target = t;
        }

        public bool Update()
        {
            if (target == null) return false;
            Vector3 v1 = target.transform.position; v1.x -= target.GetShipLength() * 0.5f;
            Vector3 v2 = target.transform.position; v2.x += target.GetShipLength() * 0.5f;
            Vector3 camPos = Util.Camera.GetCameraPosBy2Position(CameraManager.Instance.CameraGO.fieldOfView, v1, v2);
            CameraManager.Instance.SetDesirePos3(camPos, 3f);
            CameraManager.Instance.orthoDestSize = 10;

            return false;
        }

        public void Terminate()
        {
        }
    }
}
