/*
 * Binding: after base setup it switches on the skill, movement, AI, engagement and jump
 * restrictions.
 */
namespace StatusEffect
{
    /// <summary>
    /// 옭아매서 이동이나 스킬모션이 되지 않는 상태이상
    /// </summary>
    public class PrisionState : global::StatusEffect.StatusEffect
    {
        public PrisionState() : base() { }

        public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);

            SkillDisable = true;
            MoveDisable = true;
            AIDisable = true;
            EngageDisable = true;
            JumpDisable = true;
        }
    }

}
