/*
 * Applies a periodic HP change scaled by the caster's attack. Init stores the interval from
 * values[0] in hundredths of a second and the per-tick amount as caster.Attack × values[2]%. Each
 * update builds and processes a DecHP event once the interval is reached. With no caster the
 * amount stays 0.
 */
namespace StatusEffect
{
    /// <summary>
    /// 힐링
    /// </summary>
    //
    //  0 TimeGap * 0.01f;
    //  2 caster.Attack * Values[2] * 0.01f;   == fAtkRate;
    //
    //
    public class Healing : global::StatusEffect.StatusEffect
    {
		public Healing() : base() { }

        private float timeGap;
        public float damage;
        private float timer;

        public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);

            timeGap = values[0] * 0.01f;
            if(caster != null)
                damage = caster.Attack * values[2] * 0.01f;
        }

        public override void UpdateStatusEffect()
        {
            base.UpdateStatusEffect();

            // The timer advances a fixed 0.04 per update, and subtracting the interval keeps the
            // remainder. With values[0] = 10 (0.1), the event fires on the third update and 0.02
            // carries over.
            timer += 0.04f;
            if (timer >= timeGap)
            {
                timer -= timeGap;

                float dmgt = damage;
                Character.HPEvent hpEvent = Owner.DecHP(Caster, dmgt, this);

                hpEvent.IsPushCanceld = true;           //비워
                hpEvent.CrateDefaultEffect = false;     //이펙트 나오지마
                hpEvent.ClassResistanceApply = classResistanceApplyType;
                // A negative amount is sent as an increase: OriValue gets its size and IsDecrease
                // is cleared. For example, Attack 50 and values[2] = -20 give -10, which is
                // applied as +10.
                if (dmgt < 0)
                {
                    hpEvent.OriValue = -dmgt;
                    hpEvent.IsDecrease = false;
                }
                hpEvent.Process();
            }
        }

        public override void DoDie(Character.HPEvent hpEvent)
        {
            base.DoDie(hpEvent);
        }

        public override void Destroy()
        {
            base.Destroy();
        }
    }

}
