/*
 * Repeated hits over time. Init takes damage and push from the cast skill, or from values[2] and
 * values[3]% when there is none. It also reads a hit count from values[0] and an interval from
 * values[1] in hundredths, and records the offset between owner and caster. Each update advances a
 * timer by 0.04. At each interval one hit is processed, pushed along the stored offset unless the
 * caster is in Range stance. The effect destroys itself once the count runs out.
 */
using System;
using UnityEngine;

namespace StatusEffect
{
    /// <summary>
    /// MultiHited
    /// </summary>
    //
    //  0 damageCounter = Values[0];
    //  1 timeGap = Values[1] * 0.01f;
    //  2 damage = Values[2];
    //  3 push = Values[3] * 0.01f;
    //
    //
    public class MultiHited : global::StatusEffect.StatusEffect
    {
        public MultiHited() : base() { }

        private int damageCounter;
        private float timeGap;
        private float timer;
        private float push;
        private int damage;
        Vector2 vPushGap = Vector3.zero;

        public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);

            if (castSkill != null)
            {
                damage = castSkill.GetDamageValue(owner);
                push = castSkill.GetPush();
            }
            else
            {
                damage = values[2];                         // 대미지
                push = values[3] * 0.01f;                   // 밀림 수치
            }

            // 타격 회수
            damageCounter = values[0];

            // 타격 주기 시간
            timeGap = values[1] * 0.01f;

            // 실제 타격에 들어갈 미는 값
            Vector2 sp = caster.GetWorldPos();              // 시전자 좌표 기록
            Vector2 vt = owner.GetWorldPos();               // 기존인원 좌표 기록
            // The offset points from the owner toward the caster and is captured once, so later
            // movement does not change the push direction. A caster at (3,0) and an owner at (1,0)
            // give (2,0).
            vPushGap = sp - vt;                             // 시전자에서 기존인원
        }

        public override void UpdateStatusEffect()
        {
            base.UpdateStatusEffect();

            timer += 0.04f;

            if (timer > timeGap)
            {
                // The count drops before each hit, so values[0] = 3 gives exactly three hits. A
                // value of 0 or less still gives one hit before Destroy.
                timer -= timeGap;

                damageCounter--;

                var dmg = Owner.DecHP(Caster, (float)damage, this);

                // Range-stance casters deal these hits with the push vector and power zeroed.
                if (Caster.curStance == Enums.CardMeta.Stance.Range)
                {
                    dmg.IsPushCalcByCharacter = false;
                    dmg.IsPushCanceld = false;
                    dmg.OriPushVector = Vector2.zero;
                    dmg.OriPushPower = 0;
                }
                else
                {
                    dmg.IsPushCalcByCharacter = true;
                    dmg.IsPushCanceld = false;
                    dmg.OriPushVector = vPushGap;
                    dmg.OriPushPower = Owner.Push * push;
                }

                dmg.Effect = ResourceManagerNew.Instance.Load<GameObject>("effect.unity3d", Metadata.Effect);   // 타격 이펙트
                dmg.ClassResistanceApply = classResistanceApplyType;
                dmg.Process();


                // 회수만큼 처리
                if (damageCounter <= 0)
                {
                    Destroy();
                }
            }
        }
    }

}
