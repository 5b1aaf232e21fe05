/*
 * Runs the same mark-then-fire cycle as ChargeBullet, but each shot hits at once instead of
 * launching a bullet. The front marked enemy takes the skill's damage through DecHP, is pushed
 * away from the owner and receives the status from values[9]. UpdateStatusEffect picks one enemy
 * per choseTime for maxCount rounds, then shoots one per shootTime, and destroys the effect when
 * charList is empty. Destroy finishes the linking effects kept in effList.
 */
using UnityEngine;
using System.Collections.Generic;
using Effect;


namespace StatusEffect
{
    [StatusEffectTypeLimit(0)]
    public class ChargeShot : global::StatusEffect.StatusEffect
    {
        int StatusID;

        int curCnt = 0;
        float curTime = 0;
        List<Character> charList = new List<Character>();
        List<BaseEffect> effList = new List<BaseEffect>();

        int maxCount = 5;
        float choseTime = 1.5f;
        float shootTime = 0.5f;
        float limmitRadius = 1;
        float push;
        int damage;
        public ChargeShot()
        {
        }

        public override void Init(Character owner, float duration, int[] values, Character caster, Skill.BaseSkill castSkill)
        {
            base.Init(owner, duration, values, caster, castSkill);
            AIDisable = true;

            if (castSkill != null)
            {
                damage = castSkill.GetDamageValue(owner);
                push = castSkill.GetPush();
            }



            // values[1..3] are in tenths: values[3] = 30 gives a search radius of 3.0.
            maxCount = values[0];
            choseTime = values[1] * 0.1f;
            shootTime = values[2] * 0.1f;
            limmitRadius = values[3] * 0.1f;
            // A StatusID of 0 means no status is applied on a hit; any other ID is preloaded here.
            StatusID = values[9];
            var tmp = TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusID);
            if (tmp != null)
            {
                ResourceManagerNew.Instance.Load(tmp);
            }

        }

        public override void UpdateStatusEffect()
        {
            base.UpdateStatusEffect();

            // At 0.04 per update and shootTime 0.5, a shot lands every 13th update, since 13 ×
            // 0.04 = 0.52 is the first total above 0.5.
            curTime += 0.04f;


            if (curCnt <= maxCount)
            {
                if (curTime > choseTime)
                {
                    curCnt++;
                    curTime = 0;
                    // The tick that passes maxCount makes no pick and only switches to shooting.
                    if (curCnt > maxCount)
                    {
                        return;
                    }

                    // Squared distances are compared, so no square root is needed. A radius of 3.0
                    // gives a limit of 9, and each closer enemy lowers the limit, leaving the
                    // nearest enemy strictly inside the radius.
                    var maxDist = limmitRadius * limmitRadius;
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
                            if (charList.Contains(chr))
                            {
                                continue;
                            }
                            if (chr.EngageDisable > 0)
                            {
                                continue;
                            }
                            var dist = chr.GetWorldPos() - Owner.GetWorldPos();

                            if (dist.sqrMagnitude < maxDist)
                            {
                                maxDist = dist.sqrMagnitude;
                                charObj = chr;
                            }

                        }
                    }

                    if (charObj != null)
                    {
                        var effect = ResourceManagerNew.Instance.Load<GameObject>("effect.unity3d", Metadata.Effect2);

                        {
                            if (effect != null)
                            {
                                var be = BaseEffect.CreateEffectFromPrefab(effect, Caster.gameObject, charObj.gameObject, this);
                                var t1 = be.gameObject.AddComponent<DestroyNoExistTarget>();
                                t1.SetTarget(Owner.gameObject);

                                var t2 = be.gameObject.AddComponent<DestroyNoExistTarget>();
                                t2.SetTarget(charObj.gameObject);

                                // The enemy is recorded only when the link prefab has loaded.
                                charList.Add(charObj);
                                effList.Add(be);
                            }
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
                        // A destroyed target is dropped, and this shot interval is spent on it.
                        if (charList[0] == null)
                        {
                            charList.Remove(charList[0]);
                            return;
                        }
                        Owner.ShootAni(charList[0].GetWorldPos(), charList[0].gameObject, true);
                        Owner.spineCharcter.SetSpeed(2f);

                        // The push runs from the owner to the target, so the target is driven away
                        // from the owner with power Owner.Push times the skill's push.
                        Vector2 dir = charList[0].GetWorldPos() - Owner.GetWorldPos();
                        // The push and hit-effect settings are made on the event before Process is
                        // called.
                        var tmpDamgage = charList[0].DecHP(Caster, damage, this);
                        tmpDamgage.IsPushCalcByCharacter = true;
                        tmpDamgage.IsPushCanceld = false;
                        tmpDamgage.OriPushVector = dir;
                        tmpDamgage.OriPushPower = Owner.Push * push;
                        tmpDamgage.Effect = Scene.InGameScene.EffectAssetBundles.FX_Hit01;
                        tmpDamgage.Process();

                        if (StatusID != 0)
                        {
                            charList[0].AddStatusEffect(TableDataManager.GetMetadata<Metadata.StatusEffect>(StatusID), Owner, castSkill);
                        }
                        // Removing the front entry moves on to the next marked enemy, so targets
                        // are hit in the order they were marked.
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
