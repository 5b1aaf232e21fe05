/*
 * Registers reflection of other status types: each entry of values is a status effect metadata id,
 * and every one that resolves to a type is passed to AddReflections.
 */
using System;
using Enums;
using Metadata;
using Skill;
using UnityEngine;

namespace StatusEffect
{
    [StatusEffectTypeLimit((int)Enums.CombatEvents.Enum.EngageSelf)]
    public class StatusReflection : StatusEffect
    {
        public override void Init(Character owner, float duration, int[] values, Character caster, BaseSkill castSkill)
        {
            // A null array skips base.Init as well as the reflection list.
            if (values == null) {
                return;
            }

            base.Init(owner, duration, values, caster, castSkill);
            for (var i = 0; i < values.Length; i++) {
                var v = values[i];
                // Zero and negative ids act as empty slots; an id repeated in the array is added
                // once per occurrence.
                if (v <= 0) {
                    continue;
                }

                var statusEffectMetadata = TableDataManager.GetMetadata<Metadata.StatusEffect>(v);
                if (statusEffectMetadata == null) {
                    continue;
                }

                var statusEffectType = statusEffectMetadata.Type;
                if (statusEffectType == null) {
                    continue;
                }

                AddReflections(statusEffectType);
            }
        }
    }
}
