/*
 * Plays a sprite-sheet animation by scaling each material's main texture to one tile and stepping
 * its offset through the grid at fps frames per second. Start works out the tile size and applies
 * the scale. Update counts a timer down and, each time it expires, advances one tile along x,
 * wraps to the next row at the end of a row, and writes the offset to every material.
 */
using UnityEngine;

namespace Util {
    public class TileAnimation : MonoBehaviour {

        Vector2 curnetTile = new Vector2(0, 0);
        Vector2 tileSize;

        [SerializeField]
        float fps = 1f;
        [SerializeField]
        Vector2 tileNum = Vector2.zero;

        float frameTime = 1;
        float timer;

        Material[] materials;
        // Use this for initialization
        void Start() {
            // At fps 4 a frame lasts 0.25 seconds, and the timer starts one frame long.
            frameTime = 1 / fps;
            timer += frameTime;
            // With tileNum 4 by 2, each tile is 0.25 wide and 0.5 high in UV space.
            tileSize.x = 1f / tileNum.x;
            tileSize.y = 1f / tileNum.y;

            // Renderer.materials returns this renderer's own material instances, so other objects
            // that share the material are not animated.
            materials = gameObject.GetComponent<Renderer>().materials;
            for (int i = 0; i < materials.Length; i++) {
                Material material = materials[i];
                if(material == null) {
                    continue;
                }
                material.SetTextureScale("_MainTex", tileSize);
            }
        }

        // Update is called once per frame
        void Update() {
            timer -= Time.deltaTime;
            if (timer < 0) {
                // Adds frameTime instead of resetting the timer, so time that overshoots a frame
                // carries into the next frame.
                timer += frameTime;
                curnetTile.x += tileSize.x;
                // At x >= 1 the row is finished: x returns to 0 and y moves to the next row,
                // wrapping to 0 after the last row.
                if (curnetTile.x >= 1) {
                    curnetTile.x = 0;
                    curnetTile.y += tileSize.y;
                    if (curnetTile.y >= 1) {
                        curnetTile.y = 0;
                    }
                }

                for (int i = 0; i < materials.Length; i++) {
                    Material material = materials[i];
                    if (material == null) {
                        continue;
                    }
                    material.SetTextureOffset ("_MainTex", curnetTile);
                }
            }
        }
    }
}
