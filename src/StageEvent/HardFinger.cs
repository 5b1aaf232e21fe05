/*
 * Calls HardFinger on the current world map's WorldmapSector component. It does nothing when there
 * is no current world map or the component is missing.
 */
using UnityEngine;
using Enums;

namespace StageEvent
{
    public class HardFinger : StageEvent
    {
        public HardFinger()
        {
        }

        public override void Init(string[] paramStrins)
        {
        }

        public override void Start()
        {
            if(Scene.WorldmapScene.Instance.GetCurWorldmap() == null)
            {
                return;
            }

            // GetCurWorldmap is called a second time here. The null check above covers only the
            // first call.
            WorldmapSector worldMap = Scene.WorldmapScene.Instance.GetCurWorldmap().GetComponent<WorldmapSector>();

            if (worldMap == null)
            {
                return;
            }

            worldMap.HardFinger();

        }
    }
}
