/*
 * Scales the damage of hits the owner lands. In OnHit the target-side FinValue is multiplied by
 * Config.RangeAttack.AtkMelee for ally owners or in PVP mode, and by DefMelee otherwise.
 */
namespace StatusEffect
{
    /// <summary>
    /// 원거리 공격
    /// </summary>
    [StatusEffectTypeLimit(0, false)]
    public class RangeAttack : global::StatusEffect.StatusEffect
	{
		public RangeAttack() : base() { }

        public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);
        }

        public override void OnHit(Character.HPEvent ownerHPDecEvent, Character.HPEvent targetHPDecEvent)
        {
            base.OnHit(ownerHPDecEvent, targetHPDecEvent);

            // Without an active scene instance the damage is left unchanged.
            if (Scene.InGameScene.Instance == null) return;
            if (Owner.GetCurTeam() == Enums.Pirate.Team.Ally || Scene.InGameScene.Instance.IsPVPMode())
            {
                targetHPDecEvent.FinValue = targetHPDecEvent.FinValue * Config.RangeAttack.AtkMelee;
            }
            else
            {
                targetHPDecEvent.FinValue = targetHPDecEvent.FinValue * Config.RangeAttack.DefMelee;
            }
        }
    }

}
