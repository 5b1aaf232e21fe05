namespace StatusEffect
{
    /// <summary>
    /// 폴리모프용 독감염 방어 상태이상
    /// </summary>
    public class RegisterPoision : global::StatusEffect.StatusEffect
    {
        public RegisterPoision() : base() { }

		public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);

            // Marks the owner as resisting Poison.
            owner.AddStatusEffectRegist(typeof(Poison));
        }

        public override void Destroy()
        {
            // The resistance lasts as long as this effect.
            this.Owner.RemoveStatusEffectRegist(typeof(Poison));
            base.Destroy();
        }
    }

}
