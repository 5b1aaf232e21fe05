/*
 * Damages the owner at a fixed interval and adds an upward offset to its push vector after each
 * hit.
 */
using UnityEngine;
using Metadata;


namespace StatusEffect
{
    public class Electric : global::StatusEffect.StatusEffect
    {
        public float timeGap = 0;
        private Vector2 v = Vector2.zero;
        public float damage = 0;
        float timer = 0;
        public Electric()
        {

        }

        public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);

            // values[0] is in hundredths: 50 gives a gap of 0.5. At 0.04 per update the gap is
            // reached on the 13th update, leaving 0.02 carried over.
            timeGap = values[0] * 0.01f;

            if (caster != null)
            {
                // Damage is values[2] percent of the caster's Attack; with no caster it stays 0.
                damage = caster.Attack * values[2] * 0.01f;
            }

            v.y += values[1] * 0.01f;
        }

        public override void UpdateStatusEffect()
        {
            base.UpdateStatusEffect();
            timer += 0.04f;

            if (timer >= timeGap)
            {
                // Subtracting the gap instead of zeroing the timer keeps the leftover time, so the
                // ticks do not drift.
                timer -= timeGap;
                var dmgEvent = Owner.DecHP(Caster, damage, this);
                dmgEvent.IsPushCanceld = true;
                dmgEvent.CrateDefaultEffect = false;
                dmgEvent.ClassResistanceApply = classResistanceApplyType;


                dmgEvent.Process();
                // The event's own push is cancelled; v is added to the owner's current push vector
                // after Process instead.
                var tmpPushVec = Owner.GetPushVector();
                tmpPushVec += v;
                Owner.SetPushVector(tmpPushVec);
            }

        }
    }
}
