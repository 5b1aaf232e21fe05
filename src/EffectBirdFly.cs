using UnityEngine;

/// <summary>
/// A bird of the world map's fly-by effect: it moves by vDir every frame until the effect ends.
/// </summary>
public class EffectBirdFly : MonoBehaviour
{
    public Vector3 vDir;

    void Update()
    {
        transform.position += vDir;
    }
}
