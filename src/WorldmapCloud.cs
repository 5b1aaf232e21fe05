/*
 * Gives a world-map cloud parallax: each frame its local position is its start plus the camera's
 * x/y offset from the parent scaled by camRate, e.g. camera 10 right with camRate 0.2 moves it 2
 * right.
 */
using UnityEngine;

public class WorldmapCloud : MonoBehaviour
{
    [SerializeField]
    private Vector3 OrignPos;
    [SerializeField]
    private float camRate; 

    private Transform parent;

	// Use this for initialization
	void Start ()
    {
        OrignPos = transform.localPosition;
        parent = transform.parent;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (parent == null)
        {
            return;
        }

        Vector3 diff = CameraManager.Instance.GetPos() - parent.position;
        diff.x *= camRate;
        diff.y *= camRate;
        diff.z = 0;

        transform.localPosition = OrignPos + diff;
    }
}
