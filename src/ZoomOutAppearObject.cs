/*
 * Fades every child SpriteRenderer in while the camera's orthographic size is above AppearZoom and
 * out otherwise. The fade moves 0.05 per physics step, so a full fade takes 20 steps, or 0.4
 * seconds at the default timestep.
 */
using UnityEngine;

public class ZoomOutAppearObject : MonoBehaviour {

    private float alpha;

    SpriteRenderer[] listSprite;

    [SerializeField]
    private float AppearZoom = 7.0f;

    // Use this for initialization
    void Start () {
        // Collected once, so sprites added later are not faded.
        listSprite = this.GetComponentsInChildren<SpriteRenderer>();
    }
	
	void FixedUpdate ()
    {
        float size = CameraManager.Instance.CameraGO.orthographicSize;
        if (size > AppearZoom)
        {
            alpha += 0.05f;
            if (alpha>1)
            {
                alpha = 1;
            }
        }
        else
        {
            alpha -= 0.05f;
            if (alpha < 0)
            {
                alpha = 0;
            }
        }

        foreach (SpriteRenderer sprite in listSprite)
        {
            var tmp = sprite.material.color;
            tmp.a = alpha;
            sprite.material.color = tmp;
        }
        
    }
}
