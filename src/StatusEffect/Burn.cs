/*
 * Damage over time that spreads. Each time the gap elapses it damages the owner and then puts a
 * copy of itself on every active, engageable same-team character within 2 units, sharing the same
 * duration, gap and damage.
 */
using UnityEngine;

namespace StatusEffect
{
    public class Burn : StatusEffect
    {
        /// <summary>
        /// timeGap and damage are public so that a spread copy can be given this burn's values.
        /// </summary>
        public float timeGap;
        public float damage;

        float timer = 0;
        public Burn()
        {
        }

        public override void Init(Character owner, float duration,
                                  int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);
            // values[0] is in hundredths of a second.
            timeGap = values[0] * 0.01f;
            if(caster != null)
            {
                // Worked example: caster attack 200 with values[2] = 25 gives 200 × 25 × 0.01 = 50
                // per tick. Without a caster the damage stays 0.
                damage = caster.Attack * values[2] * 0.01f;
            }
        }

        public override void UpdateStatusEffect()
        {
            base.UpdateStatusEffect();

            timer += 0.04f;
            if (timer >= timeGap)
            {
                timer -= timeGap;
                // The event is configured before Process: the damage causes no push, shows no
                // default hit effect and uses this effect's class-resistance setting.
                Character.HPEvent decEvent = Owner.DecHP(Caster, damage, this);
                decEvent.IsPushCanceld = true;
                decEvent.CrateDefaultEffect = false;
                decEvent.ClassResistanceApply = classResistanceApplyType;
                decEvent.Process();

                for (int i = 0; i < CharacterManager.Instance.CharacterList.Count; ++i)
                {
                    Character target = CharacterManager.Instance.CharacterList[i];
                    if (target == null)
                    {
                        continue;
                    }
                    if (!target.gameObject.activeSelf)
                    {
                        continue;
                    }
                    if (target == Owner)
                    {
                        continue;
                    }
                    if (target == null)
                    {
                        continue;
                    }
                    if (target.EngageDisable > 0)
                    {
                        continue;
                    }
                    // Spreads only to characters on the owner's own team.
                    if (Owner.GetCurTeam() != target.GetCurTeam())
                    {
                        continue;
                    }
                    Vector2 vec = target.GetWorldPos() - Owner.GetWorldPos();
                    if (vec.magnitude < 2.0f)
                    {
                        // The copy is added with no caster, so its own Init leaves its damage at
                        // 0. The assignments below give it this burn's duration timer, gap and
                        // damage.
                        Burn statusEffect = target.AddStatusEffect(Metadata, null, null, false) as Burn;
                        if (statusEffect != null)
                        {
                            statusEffect.SetDurationTimer(GetDurationTimer());
                            statusEffect.timeGap = timeGap;
                            statusEffect.damage = damage;
                        }
                    }
                }
            }
        }
    }
}
