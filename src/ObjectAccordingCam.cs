/*
 * Parallax for a background object. It is placed at its start position plus the camera position
 * scaled per axis by CameraRate, with z ignored. For a camera at (10, 4) and a rate of (0.5, 0),
 * the offset is (5, 0).
 */
using UnityEngine;

public class ObjectAccordingCam : MonoBehaviour {

    [SerializeField]
    protected Vector3 OrignPos;
    [SerializeField]
    protected Vector2 CameraRate = new Vector2(1,1);
    public void SetCameraRate(Vector2 v)
    {
        this.CameraRate = v;
    }
	void Start ()
    {
        OrignPos = this.transform.position;
		
	}
	
    public void UpdateCameraPos()
    {
        Vector3 newPos = CameraManager.Instance.GetPos();
        newPos.x = newPos.x * CameraRate.x;
        newPos.y = newPos.y * CameraRate.y;
        newPos.z = 0;
        this.transform.position = OrignPos + newPos;
    }
	// Update is called once per frame
	void Update ()
    {
        UpdateCameraPos();
	}
}
