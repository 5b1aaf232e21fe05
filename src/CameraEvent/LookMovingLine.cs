/*
 * Camera event that frames the player's ship cannon, with cannon and enemy ship cached in static
 * fields by Refresh. A cached reference is fetched again only once it compares equal to null.
 * TargetSize derives an ortho size spanning from a scaled cannon x to the enemy ship's far end,
 * and TargerCampos offsets the camera from the cannon by that size. Update sets a destination and
 * size once and returns false, so CameraManager terminates it the same frame.
 */
using UnityEngine;

namespace CameraEvent  //새로만드는 카메라 이벤트는 이 네임스패이스로 넣으면될듯.
{
    public class LookMovingLine : CameraEventInterface  //이벤트할건지 검사하려면 액션을 주어야 한다. CameraEventInterface라고하는건 정해진룰이라고 생각해라.
    {
        static CharacterCannon myShipCannon = null;
        static ShipMap enemyShip;
        static float calcValue = 0;
        public void Init() //초기화
        {
            calcValue = 0.90000004f;
            Refresh();
        }

        public static void Refresh()
        {
            if (myShipCannon == null)
            {
                myShipCannon = Scene.InGameScene.Instance.myShip.CharacterCannon;
            }
            if (enemyShip == null)
            {
                enemyShip = Scene.InGameScene.Instance.enemyShip;
            }
        }

        public static Vector3 GetTargetCamPos()
        {
            float size = TargetSize();

            if (size < CameraManager.Instance.orthoDestSize)
                size = CameraManager.Instance.orthoDestSize;

            Vector3 posVec = TargerCampos(size);

            return posVec;
        }

        //true면 계속 진행
        public bool Update()
        {
            // The computed size is overwritten with 15 and then raised to the current destination
            // size, e.g. a destination of 9.5 gives 15 and one of 20 gives 20.
            float size = TargetSize();
            size = 15.0f; //포인트1
            if (size < CameraManager.Instance.orthoDestSize)
                size = CameraManager.Instance.orthoDestSize;

            Vector3 pos = TargerCampos(size);
            pos.y = CameraManager.Instance.DestPos.y;

            // The y from TargerCampos is replaced by the cannon's y plus 2.
            pos.y = myShipCannon.transform.position.y + 2;  //포인트2
            

            CameraManager.Instance.SetDesirePos3(pos, 6);
            CameraManager.Instance.SetOrthoDestSize(size);

            return false;
        }
        public static float TargetSize()
        {
            Refresh();

            Vector3 myShipPos = myShipCannon.transform.position;
            // Scales the cannon's x by 1 + calcValue, e.g. x -10 with calcValue near 0.9 gives
            // about -19.
            float startPoint = myShipPos.x * ( 1 + calcValue);
            float endPoint = enemyShip.transform.position.x + enemyShip.GetShipLength() * 0.5f;

            return Util.Screen.GetOrthoSizeFrom2XPoint(startPoint, endPoint);
        }

        public static Vector3 TargerCampos(float size)
        {
            Refresh();

            Vector3 camerPos = Vector3.zero;

            Vector3 tempPos = myShipCannon.transform.position;
            // The offsets grow with size, e.g. size 10 puts the camera about 1 unit above the
            // cannon.
            camerPos.y = tempPos.y + (1 - calcValue) * size;
            camerPos.x = tempPos.x + (Util.Screen.GetWidthRate() - calcValue) * size;
            return camerPos;
        }

        public static Vector3 TargerCampos()
        {
            return TargerCampos(TargetSize());
        }

        public void Terminate()
        {
        }
    }
}
