using UnityEngine;

namespace StageEvent
{
    public class Clear : StageEvent
    {
        public Clear() { }

        public override void Start()
        {
            Scene.InGameScene.Instance.MissionClear();
        }
    }
}
