/*
 * Sets the global save's auto-boarding flag to true when the event starts.
 */
using Enums;
using UnityEngine;

namespace StageEvent
{
    public class AutoBoarding : StageEvent
    {
        public AutoBoarding()
        {

        }

        public override void Start()
        {
            GlobalSave.Instance.IsAutoBoarding = true;
        }
    }
}
