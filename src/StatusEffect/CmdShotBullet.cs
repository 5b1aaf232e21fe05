/*
 * Fires one bullet from the owner at the caster's target when Init runs. It forces the
 * StayAction_Rush animation and spawns the Effect2 prefab, returning early if that yields no
 * effect or no Bullet component. The bullet starts at the owner's Effect_B bone, deals Values[1]
 * percent of the owner's Attack and belongs to the owner's team.
 */
using UnityEngine;
using Effect;

namespace StatusEffect
{
    public class CmdShotBullet : global::StatusEffect.StatusEffect
    {
        public CmdShotBullet()
        {

        }

        public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);


            // Nothing happens unless there is a caster and it has a target.
            if (caster != null && caster.Target != null)
            {
                Owner.ForcedAnimation("StayAction_Rush");

                BaseEffect effectObject = BaseEffect.CreateEffectFromPrefab("effect.unity3d", Metadata.Effect2, gameObject, gameObject, null);

                if (effectObject == null)
                {
                    return;
                }

                Bullet bullet = effectObject.gameObject.GetComponent<Bullet>();

                if (bullet == null)
                {
                    return;
                }

                // The base spawn point is the owner's position with z = -5.
                Vector3 v = Owner.GetWorldPos();
                v.z = -5;

                Vector3 tv;
                var rotation = 0f;

                tv = new Vector3();
                if (Owner.GetToolSkeletonPos("Effect_B", ref tv, ref rotation))
                {
                    v += tv;
                }

                bullet.Target = caster.Target;
                bullet.Caster = Owner;
                bullet.transform.position = v;
                bullet.Init();
                // Values[1] is a percentage: Attack 80 with Values[1] = 150 gives damage 120.
                bullet.Dmg = Owner.Attack * Metadata.Values[1] * 0.01f;
                bullet.team = Owner.GetCurTeam(); ;
                // This reasserts the caster's target assigned above.
                bullet.Target = caster.Target;
                if (caster.Target != null)
                {

                    // A direction is set only when Values[4] is 0. It points toward the caster's
                    // target, turned by a random -20 to 20 degrees, with a speed factor of 2. The
                    // spawn point is then moved 1.2 units along that direction.
                    if (Metadata.Values[4] == 0)
                    {
                        var dir = caster.Target.GetWorldPos() - Owner.GetWorldPos();
                        dir.Normalize();
                        Quaternion Euler = Quaternion.Euler(0, 0, Util.Random.IRange(-20, 20));
                        dir = Euler * dir;
                        bullet.Direction = dir * 2;

                        float dist = 1.2f;

                        bullet.transform.position = v + (Vector3)dir * dist;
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
