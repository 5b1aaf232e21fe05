/*
 * Sets five flags on the effect and adds no behaviour of its own: SpineAnimDisable, MoveDisable,
 * DiableUpdateFace, DiableBeHit and DiableDoHit.
 */
using UnityEngine;

namespace StatusEffect
{
    public class DoMove : global::StatusEffect.StatusEffect
    {
        public DoMove()
        {

        }

        public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);

            SpineAnimDisable = true;
            MoveDisable = true;
            DiableUpdateFace = true;
            DiableBeHit = true;
            DiableDoHit = true;

        }
    }
}
