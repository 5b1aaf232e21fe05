/*
 * Switches the in-game scene to its Battle game state when the event starts.
 */
using UnityEngine;
using Enums;

namespace StageEvent
{
    public class Battle : StageEvent
    {
        public Battle() { }

        public override void Start()
        {
            Scene.InGameScene.Instance.ChangeGameState(Scene.InGameScene.GameState.Battle);
        }
    }
}
