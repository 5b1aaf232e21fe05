/*
 * Teleports the owner next to the caster's target when Init runs, and does nothing after that. A
 * point near the target, shifted by up to 1 on x and raised by 0.8, is dropped straight down 40
 * units. The first neighbour sector of the target's sector whose IntersectPoint hits that segment
 * gives the landing spot. If no sector is hit, the owner stays where it is.
 */
using System.Collections.Generic;
using UnityEngine;

namespace StatusEffect
{
    public class CmdShadowStep : global::StatusEffect.StatusEffect
    {
        public CmdShadowStep()
        {

        }

        public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);


            // The check is on the caster's target, and the code below reads the caster's Target
            // as well.
            if (caster != null && caster.Target != null)
            {
                var newpos = new Vector2();
                var targetSector = caster.Target.GetCurSector();
                var neighborSector = new List<NaviSector>();
                // Only the sectors that GetNeighborSector fills into the list through ref are
                // tested.
                NaviSector.GetNeighborSector(targetSector, ref neighborSector);

                Vector2 myPos = caster.Target.GetPos();

                myPos.x += Util.Random.IRange(-1f, 1f);
                myPos.y += 0.8f;
                var pos1 = myPos;
                // pos2 lies 40 units below pos1, so the search runs downward from just above the
                // target.
                var pos2 = myPos - Vector2.up * 40;
                for (int i = 0; i < neighborSector.Count; ++i)
                {
                    var sector = neighborSector[i];

                    if (sector.IntersectPoint(pos1, pos2, ref newpos))
                    {
                        // Once placed, the owner is marked as arrived and given the caster's
                        // target, and the loop stops at the first sector hit.
                        Owner.SetPos(newpos);
                        Owner.IsArrive = true;
                        Owner.SetTarget(caster.Target);
                        Effect.BaseEffect.CreateEffectFromPrefab("effect.unity3d", Metadata.Effect2, Owner.gameObject, Owner.gameObject);
                        break;
                    }
                }
            }
        }

        public override void Destroy()
        {
            base.Destroy();
        }

    }
}
