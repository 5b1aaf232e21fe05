/*
 * Trap that, once recharged, reacts to OnEnterCharacter by playing its active animation and
 * dropping a first projectile one unit below itself. When that projectile collides, its callback
 * spawns two more projectiles from the collision point, one heading left and one right, each
 * carrying Dmg. The recharge counter T advances in UpdateSector and resets only when the trap
 * fires.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class MapObject_Lightning : MapObject
{
    public MapObject_Lightning()
    { }

    [SerializeField]
    float Dmg;

    float T;

    float ReOpenTime;

    enum StoneState
    {
        Stay,
        Lightning,
        Charging
    };

    SpineObject StoneSpine = new SpineObject();

    public override void Init()
    {
        base.Init();

        disposeType = Enums.MapObj.DisposeType.Top;

        if (spineCharcter != null)
        {
            spineCharcter.AnimationComplete(CompleteDelegate);
        }

        if (Metadata.Values[0] == 0)
        {
            activeTeam = Enums.Pirate.Team.All;
        }
        else
        {
            if (Metadata.Values[0] == 1)
            {
                activeTeam = Enums.Pirate.Team.Ally;
            }
            else
            {
                if (Metadata.Values[0] == 2)
                {
                    activeTeam = Enums.Pirate.Team.Enemy;
                }
            }
        }

        if (Metadata.Values[1] == 0)
        {
            damegeTeam = Enums.Pirate.Team.All;
        }
        else
        {
            if (Metadata.Values[1] == 1)
            {
                damegeTeam = Enums.Pirate.Team.Ally;
            }
            else
            {
                if (Metadata.Values[1] == 2)
                {
                    damegeTeam = Enums.Pirate.Team.Enemy;
                }
            }
        }
        Dmg = Metadata.Values[3];

        T = 0;
        radius = 1;
        // Four units at 0.04 per UpdateSector call means 100 calls between strikes, including
        // before the first strike after Init.
        ReOpenTime = 4;

        spineCharcter.SetMainSkeletonAnimation(Constants.STR_1_Trap_Stay, true);
        CalcLv(1);
    }

    public override void CalcLv(int lv)
    {
        // Only the damage scales with level.
        Dmg = Metadata.Values[3] + Metadata.ValuesUp[3] * (lv - 1);
    }

    void FixedUpdate()
    {
        Refresh();
    }

    protected override void UpdateSector()
    {
        base.UpdateSector();

        T += 0.04f;
    }

    protected override void OnEnterCharacter(Character c)
    {
        if (T < ReOpenTime)
        {
            return;
        }
        T = 0;

        spineCharcter.SetMainSkeletonAnimation(Constants.STR_2_Trap_Active, false);

        Vector3 pos = GetWorldPos();
        // The first projectile starts one unit below the trap.
        pos.y--;


        Effect.BaseEffect e = Effect.BaseEffect.CreateEffectFromPrefab(Metadata.Effect1Prefab, pos);

        Bullet b = e.GetComponent<Bullet>();
        if (b != null)
        {
            b.Init();
            // The callback is attached after Init and triggers the split in CollisionCallback.
            b.callbackFunc = CollisionCallback;

        }
    }


    /// <summary>
    /// The hit list is not used. Both projectiles start at the first projectile's position with
    /// equal and opposite x directions.
    /// </summary>
    public void CollisionCallback(Bullet MyBullet, ref List<Character> list)
    {
        Vector2 myPos = MyBullet.GetWorldPos();

        Effect.BaseEffect e = Effect.BaseEffect.CreateEffectFromPrefab(Metadata.Effect2Prefab, myPos);

        Bullet b = e.GetComponent<Bullet>();
        if (b != null)
        {
            b.Direction = new Vector2(-0.5f, 0);
            b.Init();
            // Dmg is assigned after Init.
            b.Dmg = Dmg;
        }

        myPos = MyBullet.GetWorldPos();

        e = Effect.BaseEffect.CreateEffectFromPrefab(Metadata.Effect2Prefab, myPos);

        b = e.GetComponent<Bullet>();
        if (b != null)
        {
            b.Direction = new Vector2(0.5f, 0);
            b.Init();
            b.Dmg = Dmg;
        }
    }

    /// <summary>
    /// After the active animation ends, the trap returns to looping stay; other animations are
    /// ignored.
    /// </summary>
    void CompleteDelegate(Spine.TrackEntry te)
    {
        if (spineCharcter.MainSkeleton.AnimationName.CompareTo(Constants.STR_2_Trap_Active) != 0)
        {
            return;
        }

        spineCharcter.SetMainSkeletonAnimation(Constants.STR_1_Trap_Stay, true);

        return;
    }
}
