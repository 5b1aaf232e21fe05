/*
 * Loads the port scene with default options when the event starts. Init reads no parameters.
 */
using UnityEngine;
using Enums;

namespace StageEvent
{
    public class GoPortScene : StageEvent
    {
        public GoPortScene()
        {
        }

        public override void Init(string[] paramStrins)
        {
        }

        public override void Start()
        {
            Scene.PortScene.Option option = new Scene.PortScene.Option();
            SceneManager.Instance.LoadScene<Scene.PortScene>(option);
        }
    }
}
