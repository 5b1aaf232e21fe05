/*
 * Scales the owner's next hit by a rate and then ends. If Type is 1 and that hit's final damage
 * reaches the target's current HP, the effect stays for a later hit instead.
 */
using UnityEngine;

namespace StatusEffect
{
    public class FirstHit : global::StatusEffect.StatusEffect
    {
        float atkRate;
        int Type;
        public FirstHit()
        {
        }


        public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);
            // This scales base speed by values[0] percent.
            Speed = Owner.Data.Speed * values[0] * 0.01f;
            atkRate = values[1] * 0.01f;
            Type = values[2];
        }



        public override void OnHit(Character.HPEvent ownerHPDecEvent, Character.HPEvent targetHPDecEvent)
        {
            targetHPDecEvent.Effect = ResourceManagerNew.Instance.Load<GameObject>("effect.unity3d", Metadata.Effect2);
            targetHPDecEvent.DamageType = Enums.Pirate.DamageType.Skill;
            // values[1] = 200 gives atkRate 2, which turns a FinValue of 50 into 100.
            targetHPDecEvent.FinValue = targetHPDecEvent.FinValue * (atkRate);
            base.OnHit(ownerHPDecEvent, targetHPDecEvent);

            // With Type 1, CurHp is read after base.OnHit. FinValue 100 against CurHp 80 returns
            // early and keeps the effect; against CurHp 150 the effect is destroyed.
            if (Type == 1)
            {
                if (targetHPDecEvent.Target.CurHp <= targetHPDecEvent.FinValue)
                {
                    return;
                }
            }

            Destroy();
        }
    }
}
