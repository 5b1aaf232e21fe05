/*
 * Bobs an object along a sine curve in FixedUpdate, y = sin(time * wavePeriod) * waveHeight +
 * baseHeight, with time advancing a fixed 0.04 per step.
 */
using UnityEngine;

public class Wave : MonoBehaviour
{
    public float waveHeight = 0.15f;
    public float wavePeriod = 0.1f;
    public float baseHeight = 0;
    [SerializeField]
    private bool IgnoreEnviorment;

    Transform MyTransform;
    float time;

    void Start()
    {
        MyTransform = transform;
    }

    void FixedUpdate()
    {
        // Unless IgnoreEnviorment is set, the environment's wave info overrides both values each
        // step at half its height; null info leaves the object unmoved that step.
        if (EnvironmentManager.Instance != null && !IgnoreEnviorment)
        {
            WaveOptimize wave = EnvironmentManager.Instance.GetWaveInfotmation();
            if (wave == null)
                return;
            waveHeight = wave.waveHeight * 0.5f;
            wavePeriod = wave.wavePeriod;
        }

        time += 0.04f;

        Vector3 pos = MyTransform.localPosition;

        pos.y = Mathf.Sin(time * wavePeriod) * waveHeight + baseHeight;
        
        MyTransform.localPosition = pos;
    }
}
