namespace StatusEffect
{
    /// <summary>
    /// 독
    /// </summary>
    //
    //  0 timeGap = Values[0] * 0.01f;
    //  2 damage = caster.Attack * Values[2] * 0.01f;  == fAtkRate;
    //
    //
    ///<States>
    ///0번값은 n초마다
    ///2번값은 캐스터의 공격력 * x%
    ///</States>
    public class Poison : global::StatusEffect.StatusEffect
    {
		public Poison() : base() { }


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

            timer += 0.04f;
            if (timer >= timeGap)
            {
                timer -= timeGap;
                // Poison never takes HP to 2 or below; at 2 or less it skips the tick.
                if (Owner.CurHp <= 2) return;
                float dealingPoisonDmg = damage;
                if (Owner.CurHp - 2 < dealingPoisonDmg)
                {
                    // When the tick would leave less than 2 HP it is trimmed to leave 2; CurHp 5.7 gives
                    // 3.
                    dealingPoisonDmg = (int)Owner.CurHp - 2; //최소 hp를 2로 설정
                }
                // 독 데미지는 최소 1
                if (dealingPoisonDmg < 1)
                {
                    return;
                }

                Character.HPEvent hpEvent = Owner.DecHP(Caster, dealingPoisonDmg, this);
                
                hpEvent.IsPushCanceld = true;           //비워
                hpEvent.CrateDefaultEffect = false;     //이펙트 나오지마
                hpEvent.ClassResistanceApply = classResistanceApplyType;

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
