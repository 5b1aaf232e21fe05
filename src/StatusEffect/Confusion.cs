/*
 * Applies stat modifiers to the owner and sets TeamSearchDisable for the effect's duration.
 */
using UnityEngine;

namespace StatusEffect
{
    [StatusEffectTypeLimit(1)]
    public class Confusion : global::StatusEffect.StatusEffect
    {
        public Confusion()
        {
        }
        public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);

            TeamSearchDisable = true;

            // Each stat is a percentage of the owner's base data: base Speed 4 with values[3] = 50
            // gives Speed 2, and a value of 0 makes that modifier 0.
            Attack = Owner.Data.Attack * values[0] * 0.01f;
            MaxHp = Owner.Data.Hp * values[2] * 0.01f;
            Speed = Owner.Data.Speed * values[3] * 0.01f;
            Push = Owner.Data.Push * values[4] * 0.01f;
            Weight = Owner.Data.Weight * values[5] * 0.01f;
            LandingImpactRange = Owner.Data.LandingImpactRange * values[6] * 0.01f;
            LandingImpactToHight = Owner.Data.LandingImpactToHight * values[7] * 0.01f;
            LandingImpactToSame = Owner.Data.LandingImpactToSame * values[8] * 0.01f;
            LandingImpactToLow = Owner.Data.LandingImpactToLow * values[9] * 0.01f;
            Size = Owner.Data.Size * values[8] * 0.01f;



        }
    }
}
