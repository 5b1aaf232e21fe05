/*
 * Moves same-team summon bullets toward each other and, once enough have gathered, spawns a
 * character and removes the bullets. On each FixedUpdate, a bullet without a target looks for a
 * same-team BulletSummon earlier in BulletManager's list; until it finds one, it steers to
 * TargetPos. With a target, it steers to that bullet and, on arrival, CheckSummon counts the
 * summon bullets nearby. When the count reaches needCount, DoSummon places the character and every
 * same-team summon bullet is told to die.
 */
using UnityEngine;
using System;

public class BulletSummon : Bullet
{

    public int summonId;
    public int summonLv;

    /// <summary>
    /// Only assigned by the search in FixedUpdate, and never cleared in this class.
    /// </summary>
    Bullet TargetBullet = null;

    public int needCount = 3;
    public float AccSpeed = 0.3f;
    public float CloseSpeed = 1.0f;
    public float rotFriction = 1.0f;

    private int AverageLv = 1;

    public BulletSummon()
    {
    }

    void DoSummon()
    {
        if (CollisionEffect != null)
        {
            var SpawnedEffect = Effect.BaseEffect.CreateEffectFromPrefab(CollisionEffect, gameObject, gameObject);
            Vector3 pos = GetWorldPos();
            pos.z -= 10;
            SpawnedEffect.transform.position = pos;
        }

        // A null result skips placing the character, but FixedUpdate still removes the bullets
        // afterwards.
        var character = CharacterManager.Instance.AddCharacter(summonId, summonLv, 0);

        if (character == null)
            return;
        character.SetWorldPos(GetWorldPos());
        character.SetCurTeam(team);

        character.SetCurAi(Enums.CardMeta.AI.Search);
    }

    /// <summary>
    /// Counts same-team summon bullets whose squared distance to this one is below Radius,
    /// including this bullet itself at distance zero. AverageLv starts at 1 and adds each level,
    /// then integer-divides by the count: levels 2, 3 and 4 give (1+2+3+4)/3 = 3.
    /// </summary>
    bool CheckSummon()
    {
        int cntSummon = 0;
        AverageLv = 1;
        for (int i = 0; i < BulletManager.Instance.BulletList.Count; ++i)
        {
            var b = BulletManager.Instance.BulletList[i];
            if (b == null)
                continue;

            if (b.team != team)
                continue;

            BulletSummon sb = b.GetComponent<BulletSummon>();
            if (sb == null)
                continue;

            if ((b.GetWorldPos() - GetWorldPos()).sqrMagnitude < Radius)
            {
                ++cntSummon;
                AverageLv += sb.summonLv;
            }
        }

        if (cntSummon >= needCount)
        {
            AverageLv = AverageLv / cntSummon;
            return true;
        }
        return false;
    }

    void FixedUpdate()
    {
        if (TargetBullet != null)
        {
            Vector2 direction = TargetBullet.GetWorldPos() - GetWorldPos();
            if (direction.sqrMagnitude < Radius)
            {
                if (CheckSummon())
                {
                    DoSummon();
                    
                    // Removes every same-team summon bullet in the list, not only the ones counted
                    // in range.
                    for (int i = 0; i < BulletManager.Instance.BulletList.Count; ++i)
                    {
                        var b = BulletManager.Instance.BulletList[i];
                        if (b == null)
                            continue;

                        if (b.team != team)
                            continue;

                        BulletSummon sb = b.GetComponent<BulletSummon>();
                        if (sb == null)
                            continue;
                        b.ReadyToDie(false);                        
                    }
                    return;
                }
            }

            direction.Normalize();
            Direction += direction * CloseSpeed * 2;
        }
        else
        {
            if (BulletManager.Instance != null)
            {
                for (int i = 0; i < BulletManager.Instance.BulletList.Count; ++i)
                {
                    var b = BulletManager.Instance.BulletList[i];
                    if (b == null)
                        continue;

                    if (b.team != team)
                        continue;

                    // Stopping at this bullet means only bullets later in the list find a target.
                    // The first same-team summon bullet keeps heading to TargetPos and the others
                    // close in on it.
                    if (b == this)
                        break;

                    BulletSummon sb = b.GetComponent<BulletSummon>();
                    if (sb == null)
                        continue;
                    TargetBullet = sb;
                    break;
                }
            }
            Vector2 direction = TargetPos - GetWorldPos();
            direction.Normalize();
            Direction += direction * CloseSpeed * 2;
        }

        Direction *= rotFriction;

        // The push grows each step: with CloseSpeed 1 and AccSpeed 0.3, CloseSpeed goes 1, 1.6,
        // 2.2, and each push toward the goal is twice that.
        CloseSpeed += AccSpeed * 2;
        if (CloseSpeed > 100000)
            CloseSpeed = 100000;

        UpdateMove();
    }
}
