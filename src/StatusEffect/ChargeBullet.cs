/*
 * Makes the owner, with its AI off, first mark enemies one by one and then fire a bullet at each
 * marked enemy in order. UpdateStatusEffect is a two-phase state machine driven by curCnt and
 * curTime. While curCnt is at most maxCount, it picks one target every choseTime, draws a linking
 * effect from the caster to that target, and stores both in charList and effList. Once curCnt
 * passes maxCount, it shoots at charList[0] every shootTime and removes that entry. When charList
 * is empty the effect destroys itself, and Destroy finishes every linking effect still in effList.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Effect;



namespace StatusEffect
{
    [StatusEffectTypeLimit(0)]
    public class ChargeBullet : global::StatusEffect.StatusEffect
    {
        int StatusID;

        int curCnt = 0;
        float curTime = 0;
        List<Character> charList = new List<Character>();
        List<BaseEffect> effList = new List<BaseEffect>();

        /// <summary>
        /// These defaults are replaced in Init from values[0..3]. Times and radius are stored in
        /// tenths, so values[1] = 15 gives choseTime 1.5.
        /// </summary>
        int maxCount = 5;
        float choseTime = 1.5f;
        float shootTime = 0.5f;
        float limmitRadius = 1;
        float push;
        int damage;
        public ChargeBullet()
        {
        }

        public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);
            AIDisable = true;

            // Without a cast skill, damage and push stay 0.
            if (castSkill != null)
            {
                damage = castSkill.GetDamageValue(owner);
                push = castSkill.GetPush();
            }

            maxCount = values[0];
            choseTime = values[1] * 0.1f;
            shootTime = values[2] * 0.1f;
            limmitRadius = values[3] * 0.1f;
        }

        public override void UpdateStatusEffect()
        {
            base.UpdateStatusEffect();

            if (BaseEffect != null)
            {
                if (BaseEffect.CheckEffectFinish() == false)
                {
                    BaseEffect.Finish();
                    BaseEffect = null;
                }
            }

            // Each update adds 0.04 to the timer. With choseTime 1.5, a pick happens on the 38th
            // update, since 38 × 0.04 = 1.52 is the first total above 1.5.
            curTime += 0.04f;


            if (curCnt <= maxCount)
            {
                if (curTime > choseTime)
                {
                    curCnt++;
                    curTime = 0;
                    // The tick that pushes curCnt past maxCount only switches phases. With
                    // maxCount 3, picks happen at curCnt 1, 2 and 3; the fourth tick returns
                    // without a pick, and later updates run the shooting branch. With maxCount 0
                    // nothing is picked, and the effect ends one shootTime later.
                    if (curCnt > maxCount)
                    {
                        return;
                    }

                    // The search starts at the full radius and shrinks to each closer match, so
                    // the nearest enemy strictly inside limmitRadius wins. Allies, characters with
                    // EngageDisable above 0 and already marked characters are skipped, so each
                    // enemy is marked at most once. A round that finds no one still uses up one of
                    // the maxCount picks.
                    var maxDist = limmitRadius;
                    Character charObj = null;
                    var nowSector = Owner.GetCurSector();

                    if (nowSector != null)
                    {
                        var charsList = nowSector.parentStage.charactersInNaviStage;


                        for (int i = 0; i < charsList.Count; i++)
                        {
                            var chr = charsList[i];
                            if (chr == null)
                            {
                                continue;
                            }

                            if (chr.GetCurTeam() == Owner.GetCurTeam())
                            {
                                continue;
                            }
                            if (chr.EngageDisable > 0)
                            {
                                continue;
                            }
                            if (charList.Contains(chr))
                            {
                                continue;
                            }
                            var dist = chr.GetWorldPos() - Owner.GetWorldPos();

                            if (dist.magnitude < maxDist)
                            {
                                maxDist = dist.magnitude;
                                charObj = chr;
                            }

                        }
                    }

                    if (charObj != null)
                    {
                        var effect = ResourceManagerNew.Instance.Load<GameObject>("effect.unity3d", Metadata.Effect2);

                        if (effect != null)
                        {

                            var be = BaseEffect.CreateEffectFromPrefab(effect, Caster.gameObject, charObj.gameObject, this);
                            // Two DestroyNoExistTarget components are attached to the link effect,
                            // one given the owner and one given the chosen enemy.
                            var t1 = be.gameObject.AddComponent<DestroyNoExistTarget>();
                            t1.SetTarget(Owner.gameObject);

                            var t2 = be.gameObject.AddComponent<DestroyNoExistTarget>();
                            t2.SetTarget(charObj.gameObject);

                            // The enemy is recorded only when the link prefab has loaded, so a
                            // missing prefab leaves it unmarked.
                            charList.Add(charObj);
                            effList.Add(be);
                        }
                    }
                }
            }
            else
            {
                Owner.ShowWeaponTool();

                if (curTime > shootTime)
                {
                    curTime = 0;
                    if (charList.Count > 0)
                    {
                        // A destroyed target is dropped and the rest of this shot interval is
                        // spent, so the next target is shot one shootTime later.
                        if (charList[0] == null)
                        {
                            charList.Remove(charList[0]);
                            return;
                        }
                        Owner.ShootAni(charList[0].GetWorldPos(), charList[0].gameObject);
                        Owner.spineCharcter.SetSpeed(2f);

                        var effect = BaseEffect.CreateEffectFromPrefab("effect.unity3d", Metadata.Effect, this.gameObject, gameObject);
                        var b1 = effect.gameObject.GetComponent<Bullet>();
                        // The bullet starts at the owner's position with z = -5, shifted by the
                        // Effect_B tool bone offset when that bone is found.
                        Vector3 v = Owner.GetWorldPos();
                        v.z = -5;

                        Vector3 tv;
                        var rotation = 0f;

                        tv = new Vector3();
                        if (Owner.GetToolSkeletonPos("Effect_B", ref tv, ref rotation))
                        {
                            v += tv;
                        }

                        b1.Caster = Owner;
                        b1.transform.position = v;
                        b1.Init();
                        b1.Dmg = damage;

                        // When Values[1] is above 0, the bullet takes the owner's team. Otherwise
                        // it takes the other side: Enemy for an Ally owner, and Ally for any other
                        // team.
                        if (Metadata.Values[1] > 0)
                        {
                            b1.team = Owner.GetCurTeam();
                            b1.Target = Owner.Target;
                        }
                        else
                        {
                            if (Owner.GetCurTeam() == Enums.Pirate.Team.Ally)
                            {
                                b1.team = Enums.Pirate.Team.Enemy;
                            }
                            else
                            {
                                b1.team = Enums.Pirate.Team.Ally;
                            }
                        }

                        b1.Target = charList[0];
                        if (Owner.Target != null)
                        {
                            // The direction is set only when Values[4] is 0; it points from the
                            // owner to its target, rotated by up to 20 degrees.
                            if (Metadata.Values[4] == 0)
                            {
                                var dir = Owner.Target.GetWorldPos() - Owner.GetWorldPos();
                                dir.Normalize();
                                Quaternion Euler = Quaternion.Euler(0, 0, Util.Random.IRange(-20, 20));
                                dir = Euler * dir;
                                b1.Direction = dir * 2;
                            }
                        }
                        else
                        {
                            // With no owner target, the bullet flies at a random angle from 0 to
                            // 360 degrees, with the same speed factor of 2.
                            var dir = new Vector3(1, 0);
                            var ang = Util.Random.IRange(0, 360);
                            Quaternion Euler = Quaternion.Euler(0, 0, ang);
                            b1.Direction = Euler * dir * 2;
                        }
                        // Each shot consumes the front of charList, so targets are shot in the
                        // order they were marked.
                        charList.Remove(charList[0]);
                    }
                    else
                    {
                        Destroy();
                    }
                }
            }

        }

        public override void Destroy()
        {

            // The link effects are finished before base.Destroy, skipping entries that are already
            // gone.
            foreach (var i in effList)
            {
                if (i == null)
                {
                    continue;
                }
                i.Finish();
            }

            base.Destroy();
        }
    }
}
