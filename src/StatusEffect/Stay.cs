/*
 * Holds its owner still by switching its AI off and pinning the spine animation to "Stay".
 */
using Enums;
using Metadata;
using Skill;

namespace StatusEffect
{
    public class Stay : StatusEffect
    {
        public override void Init(Character owner, float duration, int[] values, Character caster, BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);

            AIDisable = true;
            FixSpineAnim = "Stay";
        }
    }
}
