/*
 * Freeze: disables the owner's AI and fixes the Stay animation. Init reads a damage multiplier
 * from values[0]% and a per-hit duration cut from values[1].
 */
namespace StatusEffect
{
    /// <summary>
    /// 빙결
    /// </summary>

    public class Ice : global::StatusEffect.StatusEffect
    {
        public Ice() : base() { }
        private int durationDec = 0;
        private float dmgRate = 1.0f;

		public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);

            AIDisable = true;
            FixSpineAnim = "Stay";

            dmgRate = values[0] * 0.01f;
            durationDec = values[1];
        }

        /// <summary>
        /// 타격받을때 피해량 상승 ( 빙 폭발 )
        /// </summary>
        public override void OnHit(Character.HPEvent ownerHPDecEvent, Character.HPEvent targetHPDecEvent)
        {
            // Every OnHit and BeShot subtracts durationDec from the remaining time, so hits
            // shorten the freeze. The owner-side FinValue is scaled before the base handler runs;
            // values[0] = 150 makes it 1.5×.
            durationTimer -= durationDec;
            ownerHPDecEvent.FinValue = ownerHPDecEvent.FinValue * dmgRate;

            base.OnHit(ownerHPDecEvent, targetHPDecEvent);

            // The target-side event's damage is cancelled.
            targetHPDecEvent.CancleDamage();
        }

        public override void BeShot(Character.HPEvent ownerHPDecEvent)
        {
            durationTimer -= durationDec;
            base.BeShot(ownerHPDecEvent);
        }


    }

}
