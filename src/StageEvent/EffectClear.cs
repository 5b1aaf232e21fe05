/*
 * Hides the control panel and the in-game deck panel, then shows the clear panel initialized with
 * null and zero arguments.
 */
using UnityEngine;

namespace StageEvent
{
    public class EffectClear : StageEvent
    {
        public EffectClear() { }

        public override void Start()
        {
            UIManager.Instance.Hide<UI.ControllPanel>();
            UIManager.Instance.Hide<UI.InGameDeckPanel>();
          
            UIManager.Instance.Show<UI.Clear.ClearPanel>().Init(null, null, 0, 0, 0);
        }
    }
}
