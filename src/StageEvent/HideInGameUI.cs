/*
 * Hides the in-game deck panel when the event starts. Init reads no parameters.
 */
using UnityEngine;
using Enums;

namespace StageEvent
{
    public class HideInGameUI : StageEvent
    {
        public HideInGameUI()
        {
        }

        public override void Init(string[] paramStrins)
        {
        }

        public override void Start()
        {
            UIManager.Instance.Hide<UI.InGameDeckPanel>();
        }
    }
}
