/*
 * Holds a status-effect type and a reduction rate, which other code reads through GetReduceType
 * and GetDurationReduceRate.
 */
using UnityEngine;
using System;

namespace StatusEffect
{
    public class DurationReduce : global::StatusEffect.StatusEffect
    {
        int id;
        float durationReduceRate = 0;
        Type type;
        public DurationReduce()
        {
        }

        public float GetDurationReduceRate()
        {
            return durationReduceRate;
        }

        public Type GetReduceType()
        {
            return type;
        }
        public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);

            id = values[0];
            // values[1] is a percentage: 25 gives a rate of 0.25.
            durationReduceRate = 0.01f * values[1];
            // values[0] must name an existing status effect, because its Type is read with no null
            // check.
            var metaData = TableDataManager.GetMetadata<Metadata.StatusEffect>(id);
            type = metaData.Type;

        }
    }
}
