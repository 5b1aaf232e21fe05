/*
 * Button handlers for the in-game free mode panel: each one leaves the current scene, either for
 * the world map with a fresh option, for the logbook scene, or for the port.
 */
using UnityEngine;

namespace UI
{
    [UIManager.UIAtt("InGameFreeModePanel")]
    public class InGameFreeModePanel : UI
    {
        public void OnOpenLocalMapButtonClick()
        {
            // Replaces any earlier static option before the load.
            Scene.WorldmapScene.SceneOption = new Scene.WorldmapScene.Option();
            SceneManager.Instance.LoadScene<Scene.WorldmapScene>();           
        }

        public void OnLogbookButtonClick()
        {
            Scene.InGameScene.LogbookOpenIniter.EnterLogBookScene();
        }

        public void OnPortButtonClick()
        {          
            Scene.PortScene.Option option = new Scene.PortScene.Option();           
            SceneManager.Instance.LoadScene<Scene.PortScene>(option);
        }
    }
}
