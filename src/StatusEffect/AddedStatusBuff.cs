/*
 * A stat buff. Attack, defence and max HP are flat amounts, speed, push, weight and landing-impact
 * range are percentages, and the three landing-impact multipliers are percentages of the owner's
 * base data. Every hit also plays an effect from the owner to the hit target.
 */
using UnityEngine;

namespace StatusEffect
{
    [StatusEffectTypeLimit(0, false)]
    public class AddedStatusBuff : StatusEffect
    {
        public AddedStatusBuff()
        {
        }

        public override void Init(Character owner, float duration,
                                  int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);
            // Flat values are used as given. Values scaled by 0.01 are percentages, so 150 becomes
            // 1.5.
            Attack = values[0];
            Defence = values[1];
            MaxHp = values[2];
            Speed = values[3] * 0.01f;
            Push = values[4] * 0.01f;
            Weight = values[5] * 0.01f;
            LandingImpactRange = values[6] * 0.01f;
            // Worked example: a base value of 2 with values[7] = 50 gives 2 × 50 × 0.01 = 1.0.
            LandingImpactToHight = Owner.Data.LandingImpactToHight * values[7] * 0.01f;
            LandingImpactToSame = Owner.Data.LandingImpactToSame * values[8] * 0.01f;
            LandingImpactToLow = Owner.Data.LandingImpactToLow * values[9] * 0.01f;
            Size = values[8] * 0.01f;
        }
        public override void OnHit(Character.HPEvent ownerHPDecEvent,
                                   Character.HPEvent targetHPDecEvent)
        {
            base.OnHit(ownerHPDecEvent, targetHPDecEvent);

            // The effect runs from the owner to the target of the hit event.
            GameObject effectObj = ResourceManagerNew.Instance.Load<GameObject>("effect.unity3d", Metadata.Effect2);
            if (effectObj != null)
            {
                Effect.BaseEffect effect = Effect.BaseEffect.CreateEffectFromPrefab(
                                   effectObj,                      
                                   Owner.gameObject,
                                   targetHPDecEvent.Target.gameObject,
                                   this,
                                   null);
            }
        }
    }
}
