/*
 * Reads an effect prefab name from parameter index 1 and an integer x, y position from indices 2
 * and 3, with z left at 0.
 */
using Enums;
using UnityEngine;

namespace StageEvent
{
    public class AddEffect : StageEvent
    {
        string prefabName;
        Vector3 createPos = new Vector3();

        public AddEffect()
        {
        }

        public override void Init(string[] paramStrins)
        {
            prefabName = paramStrins[1];
            int x = int.Parse(paramStrins[2]);
            int y = int.Parse(paramStrins[3]);

            createPos = new Vector3(x, y, 0);
        }

        public override void Start()
        {
        }
    }
}
