/*
 * Test scene driver. Start sets the camera bounds and zoom and shows the control panel, and
 * ticking Check in the inspector swaps TestEnvirment in as the background once.
 */
using Scene;
using UI;
using UnityEngine;

public class EnviormentScene : MonoBehaviour {
    [SerializeField]
    GameObject TestShip;

    [SerializeField]
    GameObject TestEnvirment;

    [SerializeField]
    bool Check;
    
    //백그라운드(배경) 초기화
    [SerializeField]
    Rect CamLimit = new Rect(-30, -11, 80, 40);

	void Start () {
        // Rect takes x, y, width and height, so the camera is limited to x from -30 to 50 and y
        // from -11 to 29.
        CameraManager.Instance.SetCameraLimit(CamLimit);
        CameraManager.Instance.SetOrthoSize(15);
        CameraManager.Instance.SetOrthoDestSize(10);

        //ControllPanel 초기화
        UIManager.Instance.Show<ControllPanel>();
    }

	void Update () {
        if(Check)
        {
            EnvironmentManager.Instance.Clear();

            EnvironmentManager.Instance.SetCurBackGround(TestEnvirment);

            Check = false;
        }
 	}
}
