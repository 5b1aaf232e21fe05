/*
 * A status that, when it ends, detonates only if its owner already carried a chosen status type at
 * the moment it was applied. The detonation removes that type from the owner, plays the metadata's
 * Effect2 and deals caster-scaled damage to the owner. Init records the trigger status and the
 * damage, and Destroy performs the explosion.
 */
using Enums.Skill;
using static Enums.Ingame;
using Enums.Effect;
using Effect;
using Enums;
using Metadata;
using Skill;
using UnityEngine;

namespace StatusEffect
{
    public class StatusExplosion : StatusEffect
    {
        private float timeGap;
        public float damage;
        private float timer;
        private Metadata.StatusEffect baseStatus;
        private bool Explosion;

        public override void Init(Character owner, float duration, int[] values, Character caster, BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);

            if (caster != null)
            {
                // Damage is a percentage of the caster's Attack: Attack 400 with values[2] = 150
                // gives 600. With no caster it stays 0.
                damage = caster.Attack * values[2] * 0.01f;
            }

            baseStatus = TableDataManager.GetMetadata<Metadata.StatusEffect>(values[0]);

            if (baseStatus != null)
            {
                // The check runs once here, so the type being added to the owner later does not
                // arm the explosion.
                if (Owner.IsState(baseStatus.Type))
                {
                    Explosion = true;
                }
            }


        }
        public override void DoDie(Character.HPEvent hpEvent)
        {
            base.DoDie(hpEvent);
        }

        public override void Destroy()
        {
            base.Destroy();

            if(Explosion)
            {
                Owner.RemoveStatusEffectType(baseStatus.Type);
                Effect.BaseEffect.CreateEffectFromPrefab("effect.unity3d", this.Metadata.Effect2, Owner.gameObject, Owner.gameObject, this);

                Character.HPEvent hpEvent = Owner.DecHP(Caster, damage, this);
                hpEvent.IsPushCanceld = true;
                hpEvent.CrateDefaultEffect = false;
                hpEvent.ClassResistanceApply = classResistanceApplyType;
                hpEvent.Process();
            }
    
        }
            
    }
}
