/*
 * Bobs the object up and down around its starting height and scrolls the main texture of its first
 * material sideways. It registers itself with EnvironmentManager when one exists.
 */
using UnityEngine;

public class WaveOptimize : MonoBehaviour
{

    public float time;

    public float waveHeight = 0.15f;
    public float wavePeriod = 0.1f;
    public float baseHeight;


    [SerializeField]
    public float waveSpeedX = 0.001f;
    Vector2 wavePos = Vector2.zero;

    Material waveMaterial;
    void Start()
    {
        this.baseHeight = this.transform.localPosition.y;
        var meshRenderer = this.GetComponent<MeshRenderer>();
        waveMaterial = meshRenderer.materials[0];
        if (EnvironmentManager.Instance != null)
        {
            EnvironmentManager.Instance.SetCurWave(this);
        }
    }
    void Update()
    {
        time += Time.deltaTime;
        Vector3 pos = this.transform.localPosition;
        pos.y = Mathf.Sin(time * wavePeriod) * waveHeight + baseHeight;
        this.transform.localPosition = pos;

        // Dividing by 0.02 makes waveSpeedX a per-fixed-step amount. 0.001 is 0.05 per second at
        // any frame rate. Subtracting 10 keeps the offset small.
        wavePos.x += this.waveSpeedX * Time.deltaTime / 0.02f;
        if( wavePos.x > 10f)
        {
            wavePos.x -= 10f;
        }
        this.waveMaterial.SetTextureOffset("_MainTex", wavePos);
    }
}
