/*
 * A one-shot status effect: every id in values is looked up as a skill, its resources are loaded
 * and it is granted to the owner, and then the effect destroys itself.
 */
using UnityEngine;
using Util;

namespace StatusEffect
{
    [StatusEffectTypeLimit(0, false)]
    public class AddSkill : StatusEffect
    {
        public AddSkill()
        {
        }

        public override void Init(Character owner, float duration,
                                  int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);
            
            for (int i = 0; i < values.Length; ++i)
            {
                int skillID = values[i];
                Metadata.Skill meta = TableDataManager.GetMetadata<Metadata.Skill>(skillID);
                // Ids with no table entry are skipped.
                if(meta == null)
                {
                    continue;
                }
                ResourceManagerNew.Instance.Load(meta, true);
                Owner.AddSkill(meta);
            }

            Destroy();
            return;
        }
    }
}
