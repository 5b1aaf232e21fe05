/*
 * Sets PatchScene's static next-scene type and option to MapToolScene, turns on map tool mode,
 * then loads TitleScene.
 */
using UnityEngine;

namespace Scene
{
    public class GoMaptoolScene : Scene.Base {
        void Awake () {

            PatchScene.NextSceneOption = new MapToolScene.Option();
            PatchScene.NextSceneType = typeof(MapToolScene);

            PatchScene.IsMapToolEditor = true;

            UnityEngine.SceneManagement.SceneManager.LoadScene("TitleScene");
        }
    }
}
