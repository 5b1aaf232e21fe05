/*
 * Turret-like trap that does two things: it knocks back characters touching it, and it aims a
 * rotating head at the nearest eligible character in front of it, firing bullets on a timer. Each
 * live FixedUpdate refreshes the sector, runs the contact check, then either searches for a target
 * or tracks and shoots the current one. Contact hits and shots draw on the same LiveCnt, so either
 * can use the trap up. A contact hit only sets isOnce, and HitCheck then calls Dead, while a shot
 * calls Dead directly. Once not live, the object fades out through its alpha and destroys itself.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

public class MapObject_Jaksal : MapObject
{
    public MapObject_Jaksal()
    {}

    /// <summary>
    /// Search and fire cooldowns are compared against counters that grow by 0.04 per FixedUpdate;
    /// CalcLv overwrites both defaults.
    /// </summary>
    float searchTimeCool = 2.0f;
    float searchTime;
    float FireWaitTimeCool = 1.0f;
    float FireWaitTime;
    /// <summary>
    /// Smoothed head angle in degrees. TargetReset leaves it untouched, so aiming at a new target
    /// starts from the last angle.
    /// </summary>
    float prevRot;

    Character Target;

    float dmg = 100;

    public override void Init()
    {
        base.Init();

        // Metadata value 8 selects who can trigger contact hits (0 All, 1 Ally, 2 Enemy); any
        // other value leaves activeTeam as the base Init set it.
        if (Metadata.Values[8] == 0)
        {
            activeTeam = Enums.Pirate.Team.All;
        }
        else
        {
            if (Metadata.Values[8] == 1)
            {
                activeTeam = Enums.Pirate.Team.Ally;
            }
            else
            {
                if (Metadata.Values[8] == 2)
                {
                    activeTeam = Enums.Pirate.Team.Enemy;
                }
            }
        }

        // Value 9 selects which team is targeted, using the same codes.
        if (Metadata.Values[9] == 0)
        {
            damegeTeam = Enums.Pirate.Team.All;
        }
        else
        {
            if (Metadata.Values[9] == 1)
            {
                damegeTeam = Enums.Pirate.Team.Ally;
            }
            else
            {
                if (Metadata.Values[9] == 2)
                {
                    damegeTeam = Enums.Pirate.Team.Enemy;
                }
            }
        }

        breakableObj = true;

        spineCharcter.SetSkeletonRotation(Constants.STR_Head, 0);

        if (spineCharcter != null)
        {
            spineCharcter.AnimationComplete(CompleteDelegate);
        }

        radius = 1.1f;

        searchTime = 0;
        FireWaitTime = 0;

        prevRot = 0;


        // At level 1 every ValuesUp term is multiplied by zero, so the raw Values are used.
        CalcLv(1);

        // Starts idle with no target.
        TargetReset();
    }

    public override void CalcLv(int lv)
    {
        base.CalcLv(lv);

        // Table values are hundredths: Values[0] = 200 and ValuesUp[0] = 50 at level 3 give (200 +
        // 100) * 0.01 = 3.0, about 75 ticks of 0.04 between searches.
        searchTimeCool = (Metadata.Values[0] + Metadata.ValuesUp[0] * (lv - 1)) * 0.01f;
        FireWaitTimeCool = (Metadata.Values[1] + Metadata.ValuesUp[1] * (lv - 1)) * 0.01f;
        // LiveCnt is the total of contact hits plus shots the trap survives.
        LiveCnt = (int)(Metadata.Values[2] + Metadata.ValuesUp[2] * (lv - 1));

        dmg = Metadata.Values[3] + Metadata.ValuesUp[3] * (lv - 1);
    }

    protected override void OnEnterCharacter(Character c)
    {

        // If the hit effect cannot be created, the character is neither pushed nor counted.
        Effect.BaseEffect effect = Effect.BaseEffect.CreateEffectFromPrefab(Scene.InGameScene.EffectAssetBundles.FX_Hit01, gameObject, gameObject);

        if (effect == null)
        {
            return;
        }

        Vector2 myPos = GetWorldPos();
        Vector2 pushVec = myPos - c.GetWorldPos();
        // myPos - pushVec * 0.5 is the midpoint between trap and character, where the hit spark
        // appears, raised 0.5 and moved 5 lower on z.
        Vector3 effectPos = myPos - pushVec * 0.5f;
        effectPos.y += 0.5f;
        effectPos.z = effectPos.z - 5.0f;

        effect.transform.position = effectPos;


        // Only the horizontal side of the character is kept. A character at or right of the trap
        // gets x = 1 and one to the left gets x = -1, so after Normalize the push is (±0.707,
        // 0.707), up and away.
        pushVec.y = 1;

        if (pushVec.x <= 0)
        {
            pushVec.x = 1;
        }
        else
        {
            pushVec.x = -1;
        }

        pushVec.Normalize();

        c.PushCalc(pushVec, 0.07f);

        // The spent use is only flagged here; HitCheck calls Dead after finishing its pass over
        // all characters.
        LiveCnt--;
        UpdateGuage();

        if (LiveCnt <= 0)
        {
            isOnce = true;
            return;
        }
    }


    /// <summary>
    /// Runs on every finished animation but acts only after the firing animation, dropping back to
    /// the ready pose.
    /// </summary>
    void CompleteDelegate(Spine.TrackEntry te)
    {
        if (spineCharcter.MainSkeleton.AnimationName.CompareTo(Constants.STR_2_Trap_Active) != 0)
        {
            return;
        }

        spineCharcter.SetMainSkeletonAnimation(Constants.STR_2_Trap_Ready, false);

        return;
    }

    /// <summary>
    /// Scans characters in neighbouring sectors. Several can be hit in one pass, each costing a
    /// use, so LiveCnt can go below zero before Dead runs.
    /// </summary>
    void HitCheck()
    {
        bool dark = false;

        for (int i = 0; i < neighborSector.Count; i++)
        {
            NaviSector s = neighborSector[i];

            for (int j = 0; j < s.listCharcter.Count; j++)
            {

                Character c = (Character)s.listCharcter[j];
                if (c == null)
                {
                    continue;
                }

                // An activeTeam of All skips the team filter.
                if (activeTeam != Enums.Pirate.Team.All)
                {
                    if (activeTeam != c.GetCurTeam())
                    {
                        continue;
                    }
                }

                if (c.SuperFlying)
                {
                    continue;
                }

                // Contact means the centre distance is under radius (1.1 from Init).
                if ((GetWorldPos() - c.GetWorldPos()).magnitude < radius)
                {
                    OnEnterCharacter(c);
                    dark = true;
                }
            }
        }

        if (dark)
        {
            if (isOnce)
            {
                Dead();
            }
        }
    }

    /// <summary>
    /// Clears the target and switches the main animation to the stay animation; the head rotation
    /// is left as it was.
    /// </summary>
    void TargetReset()
    {
        spineCharcter.SetMainSkeletonAnimationSameAni(Constants.STR_1_Trap_Stay, false);
        Target = null;
    }
    void FixedUpdate()
    {
        // In the map tool the object only shows its gauge and runs no game logic.
        if (isMaptool)
        {
            if (guage != null)
            {
                (guage).gameObject.SetActive(true);
            }

            return;
        }

        // After death the object fades. liveTime drops 0.4 per tick and alpha is liveTime * 0.125,
        // so liveTime 4 gives alpha 0.5 and falls below zero after about ten ticks, then Destroy
        // runs.
        if (!IsLive)
        {
            DeadUpdate();

            liveTime -= 0.4f;
            if (liveTime < 0)
            {
                Destroy();
                return;
            }
            spineCharcter.SetAlpha(liveTime * 0.125f);
            return;
        }

        // The sector is refreshed before HitCheck, which reads neighborSector.
        UpdateSector();

        HitCheck();

        if (Target == null)
        {
            // Searching only happens while no target is held.
            searchTime += 0.04f;
            if (searchTime > searchTimeCool)
            {
                searchTime = 0;

                if (curSector != null)
                {
                    // The start distance acts as a ceiling; the closest character passing every
                    // filter wins.
                    float targetDecMax = 9999;

                    List<Character> listCharacter = curSector.parentStage.charactersInNaviStage;

                    for (int i = 0; i < listCharacter.Count; i++)
                    {
                        Character character = listCharacter[i];

                        if (character == null)
                        {
                            continue;
                        }

                        // A damegeTeam of All takes either team.
                        if (damegeTeam != Enums.Pirate.Team.All && damegeTeam != character.GetCurTeam())
                        {
                            continue;
                        }

                        // Characters with EngageDisable above zero are never picked.
                        if (character.EngageDisable > 0)
                        {
                            continue;
                        }

                        // Inside a cabin, only characters in neighbouring sectors count.
                        if (curSector.IsCabin())
                        {
                            if (neighborSector.Contains(character.GetCurSector()) == false)
                            {
                                continue;
                            }
                        }

                        Vector2 target = (character.GetWorldPos() - GetWorldPos());
                        float rad = Mathf.Atan2(target.y, target.x);
                        float degree = rad * Mathf.Rad2Deg;

                        // A negative x scale means the trap faces left, so the angle is mirrored
                        // to make 0 straight ahead and positive upward. For example, a target at
                        // (-1, 1) gives atan2 135, mirrored to 45, and (-1, -1) gives -135,
                        // mirrored to -45. Targets behind the trap are skipped.
                        if (transform.localScale.x < 0)
                        {
                            if (target.x < 0)
                            {
                                if (degree > 0)
                                {
                                    degree = 180 - degree;
                                }
                                else
                                {
                                    degree = -(180 + degree);
                                }
                            }
                            else
                            {
                                continue;
                            }
                        }
                        else
                        {
                            if (target.x < 0)
                            {
                                continue;
                            }
                        }

                        // Only targets within 70 degrees above or below straight ahead qualify.
                        if (degree > 70)
                        {
                            continue;
                        }

                        if (degree < -70)
                        {
                            continue;
                        }

                        if (target.magnitude < targetDecMax)
                        {
                            Target = character;
                            targetDecMax = target.magnitude;
                        }
                    }
                }
            }
        }
        else
        {
            // A dead or imprisoned target is dropped and the trap goes idle.
            if (Target.IsLive == false || Target.GetIsPrision())
            {
                TargetReset();
                return;
            }

            Vector2 target = (Target.GetWorldPos() - GetWorldPos());
            float rad = Mathf.Atan2(target.y, target.x);
            float degree = rad * Mathf.Rad2Deg;

            // Uses the same mirroring and behind-check as the search; a target that moves behind
            // the trap is dropped.
            if (transform.localScale.x < 0)
            {
                if (target.x < 0)
                {
                    if (degree > 0)
                    {
                        degree = 180 - degree;
                    }
                    else
                    {
                        degree = -(180 + degree);
                    }
                }
                else
                {
                    TargetReset();
                    return;
                }
            }
            else
            {
                if (target.x < 0)
                {
                    TargetReset();
                    return;
                }
            }

            // The head eases 20% of the remaining gap per tick: starting at 0 and aiming at 50, it
            // reads 10, then 18, then 24.4.
            prevRot += (degree - prevRot) * 0.2f;

            // The cone check uses the smoothed angle, so a target is dropped once the head has
            // swung past 70 degrees.
            if (prevRot > 70)
            {
                TargetReset();
                return;
            }

            if (prevRot < -70)
            {
                TargetReset();
                return;

            }

            spineCharcter.SetSkeletonRotation(Constants.STR_Head, -prevRot);

            // The bullet team is mapped from damegeTeam: All becomes Enemy, Enemy becomes Ally,
            // and Ally stays Ally.
            Enums.Pirate.Team skillTeam = damegeTeam;

            if (skillTeam == Enums.Pirate.Team.All)
                skillTeam = Enums.Pirate.Team.Enemy;
            else if (skillTeam == Enums.Pirate.Team.Enemy)
                skillTeam = Enums.Pirate.Team.Ally;

            // The fire timer only advances while a target is tracked, and it is not reset when the
            // target changes.
            FireWaitTime += 0.04f;
            if (FireWaitTime > FireWaitTimeCool)
            {
                FireWaitTime = 0;
                //shootjaksal


                Vector3 worldPos = Vector3.zero;
                float worldRot = 0;

                // The head bone's position from GetSkeletonPos is added to the trap's world
                // position, so the bullet spawns at the head.
                spineCharcter.GetSkeletonPos(Constants.STR_Head, ref worldPos, ref worldRot);

                Effect.BaseEffect e = Effect.BaseEffect.CreateEffectFromPrefab(Metadata.Effect2Prefab, this.gameObject, this.gameObject);
                Bullet b = e.gameObject.GetComponent<Bullet>();

                Vector3 effectVec = GetWorldPos();

                effectVec = effectVec + worldPos;

                b.SetWorldPos(effectVec);
                b.team = skillTeam;
                // Direction is the raw vector to the target, not the smoothed head angle.
                b.Direction = target;
                b.Dmg = dmg;

                // Init runs only after team, direction and damage are set.
                b.Init();

                // When this animation completes, CompleteDelegate switches to the ready animation.
                spineCharcter.SetMainSkeletonAnimationSameAni(Constants.STR_2_Trap_Active, false);

                // Each shot spends a use too, and reaching zero kills the trap at once without
                // waiting for HitCheck.
                LiveCnt--;
                if (LiveCnt <= 0)
                {
                    Dead();
                }
            }
        }
    }
}
