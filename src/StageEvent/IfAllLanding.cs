/*
 * A condition event with no setup. Check is true only when no character in CharacterList reports
 * that it is firing.
 */
using UnityEngine;
using Enums;

namespace StageEvent
{
    public class IfAllLanding : StageEvent
    {

        public IfAllLanding()
        {
        }

        public override void Init(string[] paramStrins)
        {
        }

        public override void Start()
        {
        }

        public override bool Check()
        {
            bool result = true;

            // Every character is visited even after one is found firing. An empty list gives true.
            foreach (Character character in CharacterManager.Instance.CharacterList)
            {
                if (character.GetIsFiring() == true)
                    result = false;
            }

            return result;
        }
    }
}
