/*
 * Makes the owner dance for the effect's duration. The AI is off, one of two dance animations is
 * fixed on the Spine character, and each hit the owner lands has its target damage event
 * cancelled.
 */
using UnityEngine;

namespace StatusEffect
{
    public class Dance : global::StatusEffect.StatusEffect
    {
        public Dance()
        {
        }

        public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);
            AIDisable = true;

            // An IRange(0, 100) result below 50 picks the first dance; any other result picks the
            // second.
            if (Util.Random.IRange(0, 100) < 50)
            {
                FixSpineAnim = "StayAction_Dance1";
            }
            else
            {
                FixSpineAnim = "StayAction_Dance2";
            }
        }

        public override void OnHit(Character.HPEvent ownerHPDecEvent, Character.HPEvent targetHPDecEvent)
        {
            base.OnHit(ownerHPDecEvent, targetHPDecEvent);

            // The cancel is applied after the base handler has already seen the event.
            targetHPDecEvent.Cancle();
        }
    }
}
