/*
 * Stuns its owner: AI and skills are disabled, the animation is pinned to "Stay", and OnHit
 * cancels the damage event aimed at the target of any hit the owner still makes.
 */
using Enums;
using Metadata;
using Skill;

namespace StatusEffect
{
    public class Stun : StatusEffect
    {
        public override void Init(Character owner, float duration, int[] values, Character caster, BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);

            AIDisable = true;
            SkillDisable = true;
            FixSpineAnim = "Stay";
        }

        public override void OnHit(Character.HPEvent ownerHPDecEvent, Character.HPEvent targetHPDecEvent)
        {
            base.OnHit(ownerHPDecEvent, targetHPDecEvent);

            targetHPDecEvent.CancleDamage();
        }
    }
}
