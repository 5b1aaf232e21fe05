/*
 * A burst-fire skill. Once active, it locks the owner in place and fires a bullet at a fixed
 * interval on each UpdateSkill tick until a shot count is reached. Bullets carry
 * CollisionCallback, which applies an optional status effect to whatever they hit. Values[0] to
 * Values[4] set the shot count, damage percent, interval, status id and aiming mode.
 */
using UnityEngine;
using System.Collections.Generic;


namespace Skill
{
    public class ShotBullet : BaseSkill
    {
        public ShotBullet()
        {
        }

        bool isActive;
        float ActiveTime;
        int shootCnt;

        public override void Init(Character _Ownner, Metadata.Skill metadata)
        {
            base.Init(_Ownner, metadata);
            // Preloads resources for the status effect that bullets later apply on hit.
            Metadata.StatusEffect metaData = TableDataManager.GetMetadata<Metadata.StatusEffect>(Metadata.Values[3]);

            if(metaData != null)
                ResourceManagerNew.Instance.Load(metaData,true);
        }
        public override void OnActived()
        {
            base.OnActived();

            // Ally skills that are not of Landing type fire only while the owner's AI is Search.
            // Otherwise base.OnActived still runs, but no burst starts.
            if(this.Metadata.Active != Enums.Skill.ActiveType.Landing &&
                this.Owner.GetCurTeam() == Enums.Pirate.Team.Ally &&
                this.Owner.GetCurAi() != Enums.CardMeta.AI.Search)
            {
                    return;
            }
            isActive = true;
            ActiveTime = 0;
            shootCnt = 0;
        }

        public void CollisionCallback(Bullet MyBullet, ref List<Character> list)
        {
            // A Values[3] of 0 means bullets carry no status effect.
            if (Metadata.Values[3] == 0)
                return;
            Metadata.StatusEffect metaData = TableDataManager.GetMetadata<Metadata.StatusEffect>(Metadata.Values[3]);

            if (metaData == null)
                return;

            for (int i = 0; i < list.Count; i++)
            {
                Character target = list[i];

                target.AddStatusEffect(metaData, Owner, this);
            }
        }

        public override void CheckActive(Enums.Skill.ActiveType type)
        {
            // Allies are blocked while in caution state, and other teams need a target before
            // base.CheckActive is reached.
            if(this.Owner.GetCurTeam() == Enums.Pirate.Team.Ally)
            {
                if (this.Owner.GetCautionState())
                    return;
            }
            else
            {
                if (this.Owner.Target == null)
                    return;
            }

            base.CheckActive(type);

        }
        public override void UpdateSkill()
        {
            base.UpdateSkill();

            if (isActive)
            {
                // A SpineAni of "0" means no forced animation.
                if(this.Metadata.SpineAni.CompareTo("0") != 0)
                {
                    Owner.ForcedAnimation(this.Metadata.SpineAni, false, 1);
                }

                Owner.MoveDisable = 1;

                ActiveTime += 0.04f;

                // The interval is Values[2] tenths. For example, a Values[2] of 3 gives 0.3, which
                // is passed on the 8th tick at 0.32.
                if (ActiveTime > this.Metadata.Values[2]*0.1f)
                {
                    ActiveTime = 0;

                    Effect.BaseEffect baseE = Effect.BaseEffect.CreateEffectFromPrefab("effect.unity3d", this.Metadata.MainTargetEffect, this.gameObject, this.gameObject);
                    // If creation fails, ActiveTime has already been reset, so the next try comes
                    // one interval later and this shot is not counted.
                    if (baseE == null)
                        return;
                    
                    Bullet bullet = baseE.gameObject.GetComponent<Bullet>();
                    if (bullet == null)
                        return;


                    Vector3 pos = Owner.GetWorldPos();
                    pos.z = -5;

                    Vector3 skeletonPos = new Vector3();
                    float Angle = 0;
                    // The spawn point is the owner's position at z -5, shifted by the Effect_B
                    // bone offset when that bone is found.
                    if(Owner.GetToolSkeletonPos("Effect_B",ref skeletonPos,ref Angle))
                    {
                        pos += skeletonPos;
                    }

                    bullet.Target = null;
                    bullet.Caster = Owner;
                    bullet.transform.position = pos;
                    bullet.callbackFunc = CollisionCallback;
                    bullet.Init();
                    // Damage is a percent of Attack. For example, Attack 200 with Values[1] of 150
                    // gives 300.
                    bullet.Dmg = Owner.Attack * this.Metadata.Values[1] * 0.01f;

                    // A positive Values[1] homes the bullet on the owner's target and gives it the
                    // owner's team. Otherwise bullet.team is set to the opposite side and Target
                    // stays null.
                    if(this.Metadata.Values[1] > 0)
                    {
                        bullet.team = Owner.GetCurTeam();
                        bullet.Target = Owner.Target;
                    }
                    else
                    {
                        if (this.Owner.GetCurTeam() == Enums.Pirate.Team.Ally)
                            bullet.team = Enums.Pirate.Team.Enemy;
                        else
                            bullet.team = Enums.Pirate.Team.Ally;
                    }
                    if (this.Owner.Target != null)
                    {
                            if (Metadata.Values[4] == 0)
                            {
                                // Points from owner to target, then spreads up to 20 degrees
                                // either way; Values[4] other than zero keeps the bullet's own
                                // direction.
                                Vector3 dir = (Owner.Target.GetWorldPos() - Owner.GetWorldPos());
                                dir.Normalize();

                                Quaternion rot = Quaternion.Euler(0, 0, Util.Random.IRange(-20, 20));
                                dir = rot * dir;
                                bullet.Direction = new Vector2(dir.x, dir.y) * 2;

                                // The spawn point is moved 1.2 units along the aim, so the bullet
                                // starts ahead of the owner.
                                float rate = 1.2f;
                                bullet.transform.position = pos + dir * rate;
                            }
                    }
                    else
                    {
                        // Without a target, the bullet flies in a random direction around the full
                        // circle from the unshifted spawn point.
                        Vector3 dir = new Vector3(1, 0);
                        Quaternion rot = Quaternion.Euler(0, 0, Util.Random.IRange(0, 360));
                        dir = rot * dir;
                        bullet.Direction = new Vector2(dir.x, dir.y) * 2;
                    }

                    shootCnt++;
                    // The count is checked after firing, so a Values[0] of 5 fires six bullets
                    // before movement is unlocked.
                    if (shootCnt > this.Metadata.Values[0])
                    {
                        Owner.MoveDisable = 0;
                        isActive = false;
                        return;
                    }
                }
            }
        }
    }   
}
