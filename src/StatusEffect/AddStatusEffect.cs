/*
 * While active, re-applies another status effect from the table to the owner at a fixed interval,
 * using this effect's caster and skill.
 */
using UnityEngine;
using Metadata;
using Util;

namespace StatusEffect
{
    public class AddStatusEffect : StatusEffect
    {
        float timeGap;

        Metadata.StatusEffect table;
        float timer = 0;
        public AddStatusEffect()
        {
        }

        public override void Init(Character owner, float duration,
                                  int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);
            // values[0] is in hundredths of a second, so 50 gives 0.5 s. values[1] is the table id
            // of the status effect to apply.
            timeGap = values[0] * 0.01f;
            table = TableDataManager.GetMetadata<Metadata.StatusEffect>(values[1]);
        }

        public override void UpdateStatusEffect()
        {
            base.UpdateStatusEffect();

            // Each update counts as 0.04 s. Subtracting the gap keeps the remainder: with a gap of
            // 0.1 the timer runs 0.04, 0.08, 0.12 (fire, 0.02 left), 0.06, 0.10 (fire), which
            // keeps the average rate at one per gap.
            timer += 0.04f;
            if (timer >= timeGap)
            {
                timer -= timeGap;
                Owner.AddStatusEffect(table, Caster, castSkill, false);
            }
        }
    }
}
