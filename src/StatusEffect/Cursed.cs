/*
 * Converts two percentages from the table into the owner's DecHpRate and InHpRate.
 */
using UnityEngine;

namespace StatusEffect
{
    public class Cursed : global::StatusEffect.StatusEffect
    {
        public Cursed()
        {
        }

        public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);

            // values[0] = 30 gives DecHpRate 0.3; values[1] sets InHpRate the same way.
            DecHpRate = values[0] * 0.01f;

            InHpRate = values[1] * 0.01f;
        }
    }
}
