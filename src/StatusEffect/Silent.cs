/*
 * Silence: after base setup it sets only SkillDisable and leaves the other restriction flags
 * untouched.
 */
namespace StatusEffect
{
    /// <summary>
    /// 침묵시킨다
    /// </summary>
    public class Silent : global::StatusEffect.StatusEffect
    {
        public Silent() : base() { }

        public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
        {
             base.Init(owner, duration, values, caster, castSkill);
            SkillDisable = true;
        }
    }
}
