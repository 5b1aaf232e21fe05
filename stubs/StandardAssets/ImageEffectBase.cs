// Stands in for Unity Standard Assets' camera image effects (UnityStandardAssets.ImageEffects): a component on a camera; nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    [RequireComponent(typeof(Camera))]
    public class ImageEffectBase : MonoBehaviour
    {
    }
}
