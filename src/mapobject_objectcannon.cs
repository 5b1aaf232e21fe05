/*
 * Cannon map object that lobs BulletAxe projectiles in bursts at the nearest character in range in
 * front of it, optionally applying a status effect when they hit. FixedUpdate runs the contact
 * knockback through HitCheck, then UpdateCannon. UpdateCannon either searches for a target every
 * searchTimeCool or aims the head along an arcing launch vector and fires. Bursts of minNum shots
 * are spaced by shootGapTimeCool and separated by timeGap, with timer, shootLeftCnt and
 * shootGapTime carrying this state between ticks. Only contact hits spend LiveCnt, setting isOnce
 * so that HitCheck calls Dead.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

public class MapObject_ObjectCannon : MapObject
{
    public MapObject_ObjectCannon()
    { }

    int projectileObject;

    /// <summary>
    /// Hundredths of the table values, used as the minimum and maximum target distance.
    /// </summary>
    float minPower;
    float maxPower;

    [SerializeField]
    float angle;

    /// <summary>
    /// Shots per burst; shootLeftCnt counts down from it.
    /// </summary>
    int minNum;

    Vector2 angleVector;
    /// <summary>
    /// Wait before each burst, in the same units as timer, which grows 0.04 per UpdateCannon call.
    /// </summary>
    float timeGap;
    int shootCounter;
    float timer;

    [SerializeField]
    float effectAdd;

    Character Target;

    float dmg;

    /// <summary>
    /// status_Dmg replaces the damage of Burn, Electric or Poison effects applied by
    /// CollisionCallback. A status_Id of 0 disables status effects.
    /// </summary>
    float status_Dmg = 0;
    int status_Id = 0;

    float searchTime;
    float searchTimeCool = 2.0f;

    int shootLeftCnt;
    float shootGapTime;
    float shootGapTimeCool = 0.5f;

    public override void Init()
    {
        base.Init();

        timer = 0;

        // Both teams are fixed to Ally rather than read from the table.
        activeTeam = Enums.Pirate.Team.Ally;
        damegeTeam = Enums.Pirate.Team.Ally;

        breakableObj = true;

        if (spineCharcter != null)
        {
            spineCharcter.AnimationComplete(CompleteDelegate);
        }

        radius = 1.1f;

        CalcLv(1);
    }

    public override void CalcLv(int lv)
    {
        base.CalcLv(lv);

        projectileObject = Metadata.Values[0];
        minPower = 0.01f * Metadata.Values[1];
        maxPower = 0.01f * Metadata.Values[2];

        angle = Metadata.Values[3];

        // (sin(90 - angle), cos(90 - angle)) equals (cos angle, sin angle) in degrees, so angle 30
        // gives about (0.866, 0.5).
        angleVector.x = Mathf.Sin((90 - angle) / 180 * Mathf.PI);
        angleVector.y = Mathf.Cos((90 - angle) / 180 * Mathf.PI);

        // The burst counter is refilled with the level's burst size.
        shootLeftCnt = minNum = (int)(Metadata.Values[4] + Metadata.ValuesUp[4] * (lv - 1));

        MaxLiveCnt = LiveCnt = (int)(Metadata.Values[5] + Metadata.ValuesUp[5] * (lv - 1));

        timeGap = 0.01f * (Metadata.Values[6] + Metadata.ValuesUp[6] * (lv - 1));

        // Hundredths: a table value of 250 gives a status damage of 2.5.
        status_Dmg = (Metadata.Values[7] + Metadata.ValuesUp[7] * (lv - 1)) * 0.01f;

        // The damage is truncated to a whole number before it is stored in the float.
        dmg = (int)(Metadata.Values[8] + Metadata.ValuesUp[8] * (lv - 1));

        status_Id = Metadata.Values[9];

        // The head is set to a 45-degree rotation on every CalcLv.
        spineCharcter.SetSkeletonRotation(Constants.STR_Head, -45);

        // Preloads the status effect's resources through ResourceManagerNew when one is configured
        // and found in the table.
        if (status_Id != 0)
        {
            Metadata.StatusEffect se = TableDataManager.GetMetadata<Metadata.StatusEffect>(status_Id);
            if (se != null)
                ResourceManagerNew.Instance.Load(se, true);
        }
    }

    /// <summary>
    /// Contact response: a hit spark at the midpoint, a diagonal push away of (±0.707, 0.707) with
    /// strength 0.07, and one use spent. If the effect cannot be created, all of this is skipped.
    /// </summary>
    protected override void OnEnterCharacter(Character c)
    {

        Effect.BaseEffect effect = Effect.BaseEffect.CreateEffectFromPrefab(Scene.InGameScene.EffectAssetBundles.FX_Hit01, gameObject, gameObject);

        if (effect == null)
        {
            return;
        }

        Vector2 myPos = GetWorldPos();
        Vector2 pushVec = myPos - c.GetWorldPos();
        Vector3 effectPos = myPos - pushVec * 0.5f;
        effectPos.y += 0.5f;
        effectPos.z = effectPos.z - 5.0f;

        effect.transform.position = effectPos;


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

        LiveCnt--;
        UpdateGuage();

        if (LiveCnt <= 0)
        {
            isOnce = true;
            return;
        }
    }
    /// <summary>
    /// Returns to the ready pose only after the firing animation.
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
    /// UpdateSector runs here so neighborSector is current before the scan; FixedUpdate calls
    /// UpdateSector again afterwards.
    /// </summary>
    void HitCheck()
    {
        UpdateSector();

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

                if ((GetWorldPos() - c.GetWorldPos()).magnitude < radius)
                {
                    OnEnterCharacter(c);
                    dark = true;
                }
            }
        }

        // Dead is deferred until the scan ends, even if several characters were hit.
        if (dark)
        {
            if (isOnce)
            {
                Dead();
            }
        }
    }

    /// <summary>
    /// Receives the characters a projectile hit. Each gets the status effect, and only Burn,
    /// Electric and Poison results have their damage overwritten.
    /// </summary>
    public void CollisionCallback(Bullet MyBullet, ref List<Character> list)
    {
        if (status_Id == 0)
        {
            return;
        }

        Metadata.StatusEffect se = TableDataManager.GetMetadata<Metadata.StatusEffect>(status_Id);

        if (se == null)
        {
            return;
        }

        for (int i = 0; i < list.Count; i++)
        {
            Character character = list[i];

            // AddStatusEffect may return null, in which case that character is skipped.
            StatusEffect.StatusEffect e = character.AddStatusEffect(se, null);

            if (e != null)
            {
                if (e is StatusEffect.Burn)
                {
                    StatusEffect.Burn b = e as StatusEffect.Burn;
                    if (b != null)
                    {
                        b.damage = status_Dmg;
                    }
                }
                else if (e is StatusEffect.Electric)
                {
                    StatusEffect.Electric b = e as StatusEffect.Electric;
                    if (b != null)
                    {
                        b.damage = status_Dmg;
                    }
                }
                else if (e is StatusEffect.Poison)
                {
                    StatusEffect.Poison b = e as StatusEffect.Poison;
                    if (b != null)
                    {
                        b.damage = status_Dmg;
                    }
                }
            }
        }
    }

    void UpdateCannon()
    {
        // Search branch: every searchTimeCool (2.0 by default, about 50 ticks), the nearest
        // qualifying character is picked.
        if (Target == null)
        {
            searchTime += 0.04f;
            if (searchTime > searchTimeCool)
            {
                searchTime = 0;

                float targetDecMax = 9999;
                if (curSector != null)
                {
                    List<Character> listCharacter = curSector.parentStage.charactersInNaviStage;

                    for (int i = 0; i < listCharacter.Count; i++)
                    {
                        Character character = listCharacter[i];

                        if (character == null)
                        {
                            continue;
                        }

                        // All is not handled as a special case here; the team must match
                        // damegeTeam exactly.
                        if (damegeTeam != character.GetCurTeam())
                        {
                            continue;
                        }

                        if (character.EngageDisable > 0)
                        {
                            continue;
                        }

                        if (curSector.IsCabin())
                        {
                            if (neighborSector.Contains(character.GetCurSector()) == false)
                            {
                                continue;
                            }
                        }

                        Vector2 target = (character.GetWorldPos() - GetWorldPos());


                        // The facing test compares target.x with the x scale itself. With scale 1,
                        // a target must be at least one unit ahead (x >= 1); with scale -1, it
                        // must be at x <= -1.
                        if (transform.localScale.x < 0)
                        {
                            if (target.x > transform.localScale.x)
                            {
                                continue;
                            }
                        }

                        if (transform.localScale.x > 0)
                        {
                            if (target.x < transform.localScale.x)
                            {
                                continue;
                            }
                        }

                        // The distance must lie between minPower and maxPower inclusive.
                        if (minPower > target.magnitude)
                        {
                            continue;
                        }

                        if (maxPower < target.magnitude)
                        {
                            continue;
                        }

                        if (target.magnitude < targetDecMax)
                        {
                            Target = character;
                            targetDecMax = target.magnitude;
                            // Picking a target restarts the burst wait, so the first burst comes
                            // timeGap after acquisition.
                            timer = 0;
                        }
                    }
                }
            }
        }
        else
        {
            // Tracking branch: every search filter is re-checked each tick, plus life, active
            // state and EngageDisable. Any failure drops the target so a new search runs.
            Vector2 target = (Target.GetWorldPos() - GetWorldPos());

            if (transform.localScale.x < 0)
            {
                if (target.x > transform.localScale.x)
                {
                    Target = null;
                    return;
                }
            }

            if (transform.localScale.x > 0)
            {
                if (target.x < transform.localScale.x)
                {
                    Target = null;
                    return;
                }
            }

            if (minPower > target.magnitude)
            {
                Target = null;
                return;
            }

            if (maxPower < target.magnitude)
            {
                Target = null;
                return;
            }

            if (Target.IsLive == false)
            {
                Target = null;
                return;
            }

            if (Target.gameObject.activeSelf == false)
            {
                Target = null;
                return;
            }

            if (Target.EngageDisable > 0)
            {
                Target = null;
                return;
            }

            if (curSector.IsCabin())
            {
                if (neighborSector.Contains(Target.GetCurSector()) == false)
                {
                    Target = null;
                    return;
                }
            }


            // headChange grows with distance (0.11 per unit) and divides the offset to give a
            // launch vector, and the vertical part adds (headChange + 0.04) * headChange * 12.5 to
            // lift the arc. For a target at (5, 0), headChange is 0.55 and the vector is about
            // (9.09, 7.375).
            float headChange = ((float)target.magnitude) * 0.11f;

            Vector2 newAngleVector = new Vector2();

            newAngleVector.y = (target.y + ((headChange + 0.04f) * headChange) * 12.5f) / headChange;
            newAngleVector.x = target.x / headChange;


            float fAngle = newAngleVector.magnitude;
            float fRot = Util.Math.GetAgleByPos(newAngleVector);

            float rotRet = fRot;

            // For a left-facing cannon the angle is mirrored as 180 - angle before it turns the
            // head.
            if (transform.localScale.x < 0)
            {
                rotRet = 180 - rotRet;
            }

            spineCharcter.SetSkeletonRotation(Constants.STR_Head, -rotRet);
        }

        // timer also advances while searching, but acquiring a new target zeroes it.
        timer += 0.04f;

        // No shot is fired until timeGap has elapsed and a target is held.
        if (timer < timeGap)
        {
            return;
        }

        if (Target == null)
        {
            return;
        }

        shootGapTime += 0.04f;

        // Within a burst, shots are spaced by more than shootGapTimeCool (0.5, about 13 ticks).
        if (shootGapTime > shootGapTimeCool)
        {
            spineCharcter.SetMainSkeletonAnimationSameAni(Constants.STR_2_Trap_Active, false);

            shootLeftCnt--;

            // When the burst is spent, timer restarts and the counter refills. With minNum 3 and
            // timeGap 2, the cannon fires three spaced shots, then waits timeGap again.
            if (shootLeftCnt <= 0)
            {
                timer = 0;
                shootLeftCnt = minNum;
            }

            shootGapTime = 0;

            // Both ends are raised 0.2 before the launch vector is recomputed the same way as the
            // aim.
            Vector2 cannonPos = GetWorldPos();
            cannonPos.y += 0.2f;
            Vector2 targetPos = Target.GetWorldPos();
            targetPos.y += 0.2f;

            Vector2 target = (targetPos - cannonPos);

            float headChange = target.magnitude * 0.11f;

            Vector2 newAngleVector = new Vector2();

            newAngleVector.y = (target.y + ((headChange + 0.04f) * headChange) * 12.5f) / headChange;
            newAngleVector.x = target.x / headChange;

            float fAngle = newAngleVector.magnitude;
            float fRot = Util.Math.GetAgleByPos(newAngleVector);

            Vector2 vShootVector = new Vector2();
            // (sin(90 - fRot), cos(90 - fRot)) is (cos fRot, sin fRot), scaled by fAngle to give
            // the projectile direction's length.
            vShootVector.x = Mathf.Sin((90 - fRot) / 180 * Mathf.PI);
            vShootVector.y = Mathf.Cos((90 - fRot) / 180 * Mathf.PI);

            vShootVector *= fAngle;

            float rotRet = fRot;

            if (transform.localScale.x < 0)
            {
                rotRet = 180 - rotRet;
            }

            spineCharcter.SetSkeletonRotation(Constants.STR_Head, -rotRet);

            Effect.BaseEffect e = Effect.BaseEffect.CreateEffectFromPrefab(Metadata.Effect1Prefab, gameObject, gameObject);

            Vector3 rot = transform.rotation.eulerAngles;

            // The muzzle effect is turned to the head angle plus 270 degrees.
            rot.z = rotRet + 90 + 180;

            e.transform.eulerAngles = rot;

            // The animation and burst count advance even when Effect3Prefab is unset; a projectile
            // is spawned only when it is set.
            if (Metadata.Effect3Prefab != null)
            {
                if (Metadata.Effect3Prefab != null)
                {
                    Effect.BaseEffect ef = Effect.BaseEffect.CreateEffectFromPrefab(Metadata.Effect3Prefab, gameObject, gameObject);

                    BulletAxe bullet = ef.gameObject.GetComponent<BulletAxe>();

                    // Init runs before the position and fields are assigned.
                    bullet.Init();

                    bullet.transform.position = cannonPos;

                    bullet.Caster = null;
                    bullet.Dmg = this.dmg;

                    // A damegeTeam of All maps to an Enemy projectile, and any other value to
                    // Ally.
                    if(damegeTeam == Enums.Pirate.Team.All)
                        bullet.team = Enums.Pirate.Team.Enemy;
                    else
                        bullet.team = Enums.Pirate.Team.Ally;

                    bullet.callbackFunc = CollisionCallback;
                    bullet.Direction = vShootVector;

                    // The projectile's collision sectors come from the target's sector at the
                    // moment of firing.
                    NaviSector.GetNeighborSector(Target.GetCurSector(), ref bullet.listCollisionNeighbor);
                }
            }
        }
    }

    void FixedUpdate()
    {
        if (isMaptool)
        {
            if (guage != null)
            {
                (guage).gameObject.SetActive(true);
            }

            return;
        }

        // Dead objects fade out and destroy themselves as liveTime falls by 0.4 per tick.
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

        HitCheck();

        UpdateSector();

        UpdateCannon();
    }
}
