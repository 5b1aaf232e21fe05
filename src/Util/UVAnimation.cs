/*
 * Scrolls each material's main texture without stopping, at a speed given in texture pixels per
 * second, keeping the UV offset within 0 to 1. Start converts the pixel speed into UV units per
 * second from the texture size. Update advances the offset by that speed times the frame time and
 * wraps it separately on each axis.
 */
using UnityEngine;

namespace Util {
    public class UVAnimation : MonoBehaviour {

        Vector2 curnetTile = Vector2.zero;
        Vector2 playSpeed = Vector2.zero;

        [SerializeField]
        Vector2 playPixelSpeed = Vector2.zero;

        Material[] materials;
        // Use this for initialization
        void Start() {
            // playSpeed is overwritten for each material, so the last non-null material's texture
            // size sets the speed. For example, 64 pixels per second on a 256-wide texture gives
            // 0.25 per second, a full cycle every 4 seconds.
            materials = gameObject.GetComponent<Renderer>().materials;
            for (int i = 0; i < materials.Length; i++) {
                Material material = materials[i];
                if (material == null) {
                    continue;
                }

                Texture texture = material.GetTexture("_MainTex");
                playSpeed.x = playPixelSpeed.x / texture.width;
                playSpeed.y = playPixelSpeed.y / texture.height;
            }
        }

        // Update is called once per frame
        void Update() {
             curnetTile.x += playSpeed.x * Time.deltaTime;
             curnetTile.y += playSpeed.y * Time.deltaTime;

            // Subtracting or adding 1 keeps the overshoot, so 1.03 wraps to 0.03. Each axis wraps
            // only in its direction of travel, and an axis with zero speed never wraps.
            if(playSpeed.x > 0 && curnetTile.x >= 1) {
                curnetTile.x = curnetTile.x-1;
            } else if(playSpeed.x < 0 && curnetTile.x <= 0) {
                curnetTile.x = curnetTile.x + 1;
            }
            if (playSpeed.y > 0 && curnetTile.y >= 1) {
                curnetTile.y = curnetTile.y - 1;
            } else if (playSpeed.y < 0 && curnetTile.y <= 0) {
                curnetTile.y = curnetTile.y + 1;
            }

            for (int i = 0; i < materials.Length; i++) {
                Material material = materials[i];
                if (material == null) {
                    continue;
                }
                // All materials receive the same offset.
                material.SetTextureOffset("_MainTex", curnetTile);
            }
        }
    }
}
