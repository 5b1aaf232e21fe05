/*
 * Fear: the owner's AI and skills are switched off and it is held in the crying animation. Every
 * hit the owner lands has its target-side damage cancelled in OnHit.
 */
namespace StatusEffect
{
    /// <summary>
    /// 공포
    /// </summary>

    public class Horror : global::StatusEffect.StatusEffect
    {
        public Horror() : base() { }

        public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);

            AIDisable = true;
            SkillDisable = true;
            FixSpineAnim = "StayAction_Cry";
        }

        public override void OnHit(Character.HPEvent ownerHPDecEvent, Character.HPEvent targetHPDecEvent)
        {
            base.OnHit(ownerHPDecEvent, targetHPDecEvent);

            targetHPDecEvent.CancleDamage();
        }
    }
}
