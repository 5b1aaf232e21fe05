/*
 * Loads the background prefab named by parameter index 1 through EnvironmentManager when the event
 * starts.
 */
using Enums;
using UnityEngine;

namespace StageEvent
{
    public class BackGroundChange : StageEvent
    {
        string bgPrefab;

        public BackGroundChange()
        {
        }

        public override void Init(string[] paramStrins)
        {
            bgPrefab = paramStrins[1];
        }

        public override void Start()
        {
            EnvironmentManager.Instance.LoadBackGroundPrefab(bgPrefab);
        }
    }
}
