/*
 * While active, sets the owner's speed to a percentage of its base speed and applies status effect
 * StatusID to every target the owner hits. When the buff ends, StatusID_Destroy is applied to the
 * owner.
 */
using UnityEngine;

namespace StatusEffect
{
    [StatusEffectTypeLimit(1, false)]
    public class BladeDance : StatusEffect
    {
        int StatusID;
        int StatusID_Destroy;
        public BladeDance()
        {
        }

        public override void Init(Character owner, float duration,
                                  int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);
            StatusID = values[0];
            StatusID_Destroy = values[1];
            // Worked example: a base speed of 4 with values[2] = 150 gives 4 × 150 × 0.01 = 6.
            Speed = Owner.Data.Speed * values[2] * 0.01f;
            // Both status effects have their resources loaded up front, so applying them later
            // needs no extra loading.
            Metadata.StatusEffect meta = TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusID);
            if(meta != null)
            {
                ResourceManagerNew.Instance.Load(meta, true);
            }

            Metadata.StatusEffect meta_ = TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusID_Destroy);
            if (meta_ != null)
            {
                ResourceManagerNew.Instance.Load(meta_, true);
            }
        }

        public override void OnHit(Character.HPEvent ownerHPDecEvent, Character.HPEvent targetHPDecEvent)
        {
            base.OnHit(ownerHPDecEvent, targetHPDecEvent);
            targetHPDecEvent.Target.AddStatusEffect(TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusID), Owner, castSkill);
        }

        public override void Destroy()
        {
            base.Destroy();

            // An id of 0 means nothing is applied when the buff ends.
            if(StatusID_Destroy != 0)
            {
                Owner.AddStatusEffect(TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusID_Destroy), Owner, castSkill);
            }
        }
    }
}
