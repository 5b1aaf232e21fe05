/*
 * Marks the owner as grabbed. After the base setup it freezes the owner's Spine animation and
 * blocks its movement, and sets nothing else.
 */
using UnityEngine;
using Enums;

namespace StatusEffect
{
    /// <summary>
    /// 잡혔을때
    /// </summary>

    public class Graped : global::StatusEffect.StatusEffect
    {
        public Graped() : base() { }
        public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);

            SpineAnimDisable = true;
            MoveDisable = true;
        }
    }

}
