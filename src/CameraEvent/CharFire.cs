/*
 * Camera event that follows a firing character and then zooms out. State 0 tracks the character
 * until it stops firing or the target is null. State 1 waits until the ortho size is within 0.5 of
 * the destination (immediately when zoom is off). Any later state ends the event. Init saves the
 * current camera and raises IsCamFireEvent, and Terminate lowers it.
 */
using UnityEngine;

namespace CameraEvent  //새로만드는 카메라 이벤트는 이 네임스패이스로 넣으면될듯.
{
    public class CharFire : CameraEventInterface  //이벤트할건지 검사하려면 액션을 주어야 한다. CameraEventInterface라고하는건 정해진룰이라고 생각해라.
    {
        Character target = null;
        int state = 0;
        bool isZoom = false;
        public void Init(Character t, bool zoom = false) //초기화
        {
            this.target = t;
            this.isZoom = zoom;

            CameraManager.Instance.SaveCurCamera();
            CameraManager.Instance.IsCamFireEvent = true;

            state = 0;
        }

        private void NextStep()
        {
            // The 9.5 target is set even when zoom is off, so CameraManager still eases toward it
            // after this event ends.
            CameraManager.Instance.orthoDestSize = 9.5f;
            state = 1;
        }

        public void UpdateDestPos() //발사할수 있도록 보내주는
        {
            if (target == null)
            {

                NextStep();
                if (Scene.InGameScene.Instance == null) return;
                return;
            }

            Vector3 pos = CameraManager.Instance.CameraGO.transform.localPosition;
            Vector2 cannonPos = target.GetWorldPos();
            // Keeps the target x from going left of the camera, so while following, the camera
            // never moves backward.
            if (cannonPos.x < pos.x) cannonPos.x = pos.x;

            if (!target.GetIsFiring()) //캐릭터가 발사할수 있는 시점이면
            {
                NextStep();
                return;
            }
            // Speed 1 eases more slowly than CameraManager's default of 3.
            CameraManager.Instance.SetDesirePos2(cannonPos, 1f);
        }
        public void UpdateOrthoSize()
        {
            if (!isZoom)
            {
                state = 2;
                return;
            }

            // E.g. size 10 against a destination of 9.5 gives 0.5, not below 0.5, so the event
            // waits; at 9.8 it finishes.
            float f = CameraManager.GetMainCamera().orthographicSize - CameraManager.Instance.orthoDestSize;
            
            if (Mathf.Abs(f) < 0.5f)
            {
                state = 2;
            }
        }

        //true면 계속 진행
        public bool Update()
        {
            if (state == 0)
            {
                UpdateDestPos();
            }
            else if (state == 1)
            {
                UpdateOrthoSize();
            }
            else
            {
                return false;
            }

            return true;
        }
        public void Terminate()
        {
            CameraManager.Instance.IsCamFireEvent = false;
        }
    }
}
