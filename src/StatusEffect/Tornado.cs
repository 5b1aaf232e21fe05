/*
 * Runs a repeating timer: Init sets the period to Metadata.Values[0] / 100, and each update
 * advances the timer by a fixed 0.04.
 */
using System;
using Enums;
using Metadata;
using Skill;

namespace StatusEffect
{
    [StatusEffectTypeLimit((int)Enums.CombatEvents.Enum.DodgePre)]
    public class Tornado : StatusEffect
    {
        public override void Init(Character owner, float duration, int[] values, Character caster, BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);

            this.period = this.Metadata.Values[0] * 0.01f;
        }

        public override void UpdateStatusEffect()
        {
            base.UpdateStatusEffect();

            timer += 0.04f;

            // With period 0.5, the thirteenth update reaches 0.52 and wraps to 0.02, so the
            // leftover carries into the next cycle.
            if (timer >= period)
            {
                timer -= period;
            }
        }



        private float period;
        private float timer;
    }
}
