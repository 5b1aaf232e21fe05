/*
 * A one-shot move on Init. When the owner has a target, status effect values[0] is applied to that
 * target with the owner as its caster. The owner is then pushed away from the direction it faces.
 */
using UnityEngine;

namespace StatusEffect
{
    [StatusEffectTypeLimit(1, false)]
    public class BackJump : StatusEffect
    {
        int StatusID;
        public BackJump()
        {
        }

        public override void Init(Character owner, float duration,
                                  int[] values, Character caster,
                                  Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);
            StatusID = values[0];
            if(Owner.Target != null)
            {
                Metadata.StatusEffect meta = TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusID);
                if (meta != null)
                {
                    // Loads the effect's resources before it is applied.
                    ResourceManagerNew.Instance.Load(meta, true);
                    Owner.Target.AddStatusEffect(meta, Owner, castSkill);
                }
            }

            Vector2 vel;

            // Worked example: facing 1, values[1] = 50 and values[2] = 30 give a push of (-5, 3).
            // The x part always points opposite the facing.
            vel.x = -Owner.curFaceDir * values[1] * 0.1f;
            vel.y = values[2] * 0.1f;
            Owner.SetPushVector(vel);
        }

        public override void Destroy()
        {
            base.Destroy();
        }
    }
}
