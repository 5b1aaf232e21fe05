/*
 * One-shot push. Init reads a push vector from values[0] and values[1] in hundredths, a delay from
 * values[2] in hundredths, a forced flag (values[3] = 1) and a follow-up effect ID from values[9].
 * Updates advance a timer by 0.04. Once it passes the delay, the vector is added to the owner's
 * push, or replaces it when forced. The follow-up effect is then applied to the owner and this
 * effect destroys itself.
 */
using UnityEngine;

namespace StatusEffect
{
    /// <summary>
    /// 밀기
    /// </summary>
    //
    //  0 vPush.x = Metadata.Values[0] * 0.01f;
    //  1 vPush.y = Metadata.Values[1] * 0.01f;
    //  2 timeGap = Metadata.Values[2] * 0.01f;
    //  3 forced = true;
    //
    //
    //<States>
    //0번값은 캐쓰터기준 방향으로 x%
    //1번값은 캐쓰터기준 방향으로 x%
    //2번값은 n초마다 타격
    //</States>
    public class Push : global::StatusEffect.StatusEffect
    {
		public Push() : base() { }


        private float timeGap;
        private float timer;
        Vector2 v = Vector2.zero;
        private bool forced = false;
        private int StatusID = 0;

        public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);

            v.x += values[0] * 0.01f;
            v.y += values[1] * 0.01f;

            timeGap = values[2] * 0.01f;
            if (values[3] == 1)
            {
                forced = true;
            }

            StatusID = values[9];
            Metadata.StatusEffect meta = TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusID);
            if (meta != null)
                ResourceManagerNew.Instance.Load(meta);
        }

        public override void UpdateStatusEffect()
        {
            base.UpdateStatusEffect();

            timer += 0.04f;

            // The comparison is strict: with values[2] = 10, the push lands on the third update,
            // at 0.12.
            if (timer > timeGap)
            {
                timer -= timeGap;

                Vector2 pushVector = Owner.GetPushVector();
                pushVector += v;
                Owner.SetPushVector(pushVector);

                if (forced)
                {
                    // Forced overwrites the sum just set. An existing (1,0) plus v (0,2) ends as
                    // (0,2), not (1,2).
                    Owner.SetPushVector(v);
                }


                if (StatusID != 0)
                    Owner.AddStatusEffect(TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusID), Owner, castSkill);
                
                Destroy();
            }
        }
    }

}
