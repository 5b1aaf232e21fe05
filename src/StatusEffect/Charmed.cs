/*
 * Moves the owner to the other team for the effect's duration and restores the old team
 * afterwards. Init remembers the team, turns Ally into Enemy and any other team into Ally, and
 * clears the target. Destroy clears the target again and then restores the remembered team.
 */
using UnityEngine;

using static Enums.Pirate;

namespace StatusEffect
{
    [StatusEffectTypeLimit(1)]
    public class Charmed : global::StatusEffect.StatusEffect
    {
        Team oldTeam;

        public Charmed()
        {
        }


        public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);
            oldTeam = Owner.GetCurTeam();
            if (Owner.GetCurTeam() == Team.Ally)
            {
                Owner.SetCurTeam(Team.Enemy);
            }
            else
            {
                Owner.SetCurTeam(Team.Ally);
            }
            // Clearing the target drops the one that was chosen under the old team.
            Owner.SetTarget(null);

        }


        public override void Destroy()
        {
            base.Destroy();
            Owner.SetTarget(null);
            Owner.SetCurTeam(oldTeam);
        }

    }
}
