namespace StatusEffect
{
    /// <summary>
    /// Buff
    /// </summary>
    //
    //  0 Attack               = Values[0] * 0.01f;
    //  2 MaxHp                = Values[2] * 0.01f;
    //  3 Speed                = Values[3] * 0.01f;
    //  4 Push                 = Values[4] * 0.01f;
    //  5 Weight               = Values[5] * 0.01f;
    //  6 LandingImpactRange   = Values[6] * 0.01f;
    //  7 LandingImpactToHight = Values[7] * 0.01f;
    //  8 LandingImpactToSame, Size = Values[8] * 0.01f;
    //  9 LandingImpactToLow   = Values[9] * 0.01f;
    //
    //
    [StatusEffectTypeLimit(0, false)]
    public class MultiplyedStatusBuff : global::StatusEffect.StatusEffect
	{
		public MultiplyedStatusBuff() : base() { }

        public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);

            // A null table row leaves all bonuses at zero.
            if (values == null)
            {
                return;
            }

            // 능력치 증가
            Attack	= Owner.Data.Attack	* values[0] * 0.01f;
            MaxHp	= Owner.Data.Hp		* values[2] * 0.01f;
            Speed	= Owner.Data.Speed	* values[3] * 0.01f;
            Push	= Owner.Data.Push	* values[4] * 0.01f;
            Weight	= Owner.Data.Weight	* values[5] * 0.01f;

            LandingImpactRange	    = Owner.Data.LandingImpactRange	    * values[6] * 0.01f;
            LandingImpactToHight	= Owner.Data.LandingImpactToHight	* values[7] * 0.01f;
            LandingImpactToSame	    = Owner.Data.LandingImpactToSame	* values[8] * 0.01f;
            LandingImpactToLow	    = Owner.Data.LandingImpactToLow	    * values[9] * 0.01f;

            // values[8] drives both LandingImpactToSame and Size.
            Size  = Owner.Data.Size	* values[8] * 0.01f;
        }

    }
}
