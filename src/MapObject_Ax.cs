/*
 * A map object whose second skeleton, StoneSpine, swings on a rope around the object's origin.
 * While ActiveOn is set, each refresh advances the angle and places the stone and the rope bone.
 * Characters of damegeTeam within 1 unit of the stone take damage and an upward push, at most once
 * per 100 steps each. Every hit uses up one life and refreshes the gauge. While inactive, the
 * object switches on when an eligible character comes within activeLength. Its stats come from
 * Metadata Values plus ValuesUp scaled by level.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MapObject_Ax : MapObject
{
    [SerializeField]
    private float ScaleRate = 0.31f;
    [SerializeField]
    private float defaultY = -1.2f;
    [SerializeField]
    private float Dmg;
    [SerializeField]
    private bool ActiveOn;
    [SerializeField]
    private float rotation = 180;
    [SerializeField]
    private float rotSpeed = 10;
    [SerializeField]
    private float activeLength = 4;

    /// <summary>
    /// Parallel lists: listDmgCharTime[i] counts the steps since listDmgChar[i] was hit, so both
    /// must always be added to and removed from together.
    /// </summary>
    List<Character> listDmgChar;
    List<int> listDmgCharTime;

    SpineObject StoneSpine = new SpineObject();
    public override void Destroy()
    {
        base.Destroy();
        listDmgChar.Clear();
        listDmgCharTime.Clear();
        StoneSpine.Clear();

        ScaleRate = 0.31f;
        defaultY = -1.2f;
        ActiveOn = false;
        rotation = 180;
        rotSpeed = 10;
        activeLength = 4;
    }

    public override void Init()
    {
        base.Init();
        this.disposeType = Enums.MapObj.DisposeType.Top;

        ActiveOn = true;
        // Values[0] selects the trigger team: 0 for All, 1 for Ally, 2 for Enemy; any other value
        // leaves the current team unchanged. Values[1] selects the damage team in the same way.
        if (this.Metadata.Values[0] == 0)
        {
            activeTeam = Enums.Pirate.Team.All;
        }
        else if (this.Metadata.Values[0] == 1)
        {
            activeTeam = Enums.Pirate.Team.Ally;
        }
        else if (this.Metadata.Values[0] == 2)
        {
            activeTeam = Enums.Pirate.Team.Enemy;
        }

        if (this.Metadata.Values[1] == 0)
        {
            damegeTeam = Enums.Pirate.Team.All;
        }
        else if (this.Metadata.Values[1] == 1)
        {
            damegeTeam = Enums.Pirate.Team.Ally;
        }
        else if (this.Metadata.Values[1] == 2)
        {
            damegeTeam = Enums.Pirate.Team.Enemy;
        }
        breakableObj = true;

        if (this.Metadata.SkeletonData2 == null)
            this.Metadata.SkeletonData2 = ResourceManagerNew.Instance.Load("spine.unity3d", this.Metadata.Spine2) as Spine.Unity.SkeletonDataAsset;
        var animationObj = StoneSpine.SetMainSkelleton(this.Metadata.SkeletonData2, this.transform);
        if (spineCharcter != null)
        {
            StoneSpine.SetMainSkeletonAnimation(Constants.STR_1_Trap_Stay, true);
        }

        // With the squared comparison in MapObjectEnterCheck, a radius of 1 means an entry within
        // 1 unit.
        radius = 1;

        // CalcLv overwrites life, damage and the swing values from the metadata, so it has to run
        // before UpdateRope uses defaultY.
        CalcLv(1);

        UpdateRope();

        listDmgChar = new List<Character>();
        listDmgCharTime = new List<int>();
    }


    public override void CalcLv(int lv)
    {
        base.CalcLv(lv);
        // Stats grow linearly with level: base + up × (lv − 1). Values[2] of 10 with ValuesUp[2]
        // of 2 gives 14 lives at level 3, truncated to an integer.
        MaxLiveCnt = LiveCnt = (int)(this.Metadata.Values[2] + this.Metadata.ValuesUp[2] * (lv - 1));
        Dmg = this.Metadata.Values[3] + this.Metadata.ValuesUp[3] * (lv - 1);
        // Values[4] is given in hundredths, so 120 becomes a swing radius of 1.2.
        defaultY = (this.Metadata.Values[4] + this.Metadata.ValuesUp[4] * (lv - 1)) * 0.01f;


        rotSpeed = this.Metadata.Values[5] + this.Metadata.ValuesUp[5] * (lv - 1);

        activeLength = this.Metadata.Values[6] + this.Metadata.ValuesUp[6] * (lv - 1);

    }

    /// <summary>
    /// Refresh calls UpdateSector only while the object is alive and combat is running, so the
    /// swing pauses during those times.
    /// </summary>
    void FixedUpdate()
    {
        Refresh();
    }
    protected override void UpdateSector()
    {
        base.UpdateSector();
        // The base method can return early when the object has not moved, but this part still
        // runs, so the swing advances on every refresh.
        if (ActiveOn)
        {
            // The swing direction follows facing: a negative x scale swings one way and a positive
            // scale swings the other.
            if (this.transform.localScale.x < 0)
            {
                rotation += rotSpeed;
            }
            else
            {
                rotation -= rotSpeed;
            }

            UpdateRope();
            UpdateCollision();
        }
        else
        {
            // Squared distances are compared, so an activeLength of 4 gives a threshold of 16.
            float dist = activeLength * activeLength;
            for (int i = 0; i < neighborSector.Count; ++i)
            {
                NaviSector item = neighborSector[i];
                for (int j = 0; j < item.listCharcter.Count; ++j)
                {
                    Character c = (Character)item.listCharcter[j];
                    if (c == null)
                        continue;
                    if (c.GetIsFiring())
                        continue;
                    if (activeTeam != Enums.Pirate.Team.All &&
                        activeTeam != c.GetCurTeam())
                        continue;
                    Vector2 d = c.GetWorldPos() - this.GetWorldPos();
                    if (d.sqrMagnitude > dist)
                        continue;
                    ActiveOn = true;
                }
            }
        }
    }

    private void UpdateCollision()
    {
        if (curSector == null) return;

        //clear list
        for (int i = 0; i < listDmgCharTime.Count; ++i)
        {
            // Each entry ages by one step; once past 100, it is removed so the same character can
            // be hit again.
            ++listDmgCharTime[i];
            if (listDmgCharTime[i] > 100)
            {
                listDmgCharTime.RemoveAt(i);
                listDmgChar.RemoveAt(i);
            }
        }

        float celSize = 1;
        // Hits are measured from the stone's world position to a point 0.5 above each character's
        // feet, within a distance of celSize.
        Vector2 Origin = StoneSpine.MainSkeleton.transform.position;

        // Scans every character in the stage, not only those in neighbouring sectors.
        for (int i = 0; i < curSector.parentStage.charactersInNaviStage.Count; ++i)
        {
            Character item = curSector.parentStage.charactersInNaviStage[i];
            if (item == null)
                continue;
            if (damegeTeam != Enums.Pirate.Team.All &&
                damegeTeam != item.GetCurTeam())
                continue;
            if (item.EngageDisable > 0)
                continue;

            Vector2 targetPos = item.GetWorldPos();
            targetPos.y += 0.5f;
            Vector2 dist = targetPos - Origin;
            if (dist.magnitude > celSize)
                continue;
            if (listDmgChar.Contains(item))
                continue;

            //atk

            Vector2 pushVector = item.GetPushVector();
            // The push is the character's current push plus 1 upward, and it is applied as the
            // final push instead of being computed by the character.
            pushVector.y += 1;

            // The damage event is configured before Process runs, so the push settings take
            // effect.
            Character.HPEvent hp = item.DecHP(this, Dmg);
            hp.FinPushVector = pushVector;
            hp.IsPushCalcByCharacter = false;
            hp.IsPushCanceld = false;

            hp.Process();

            Effect.BaseEffect effect1 = Effect.BaseEffect.CreateEffectFromPrefab(
                this.Metadata.Effect1Prefab, item.gameObject, item.gameObject);

            listDmgChar.Add(item);

            listDmgCharTime.Add(0);

            // Each hit costs one life; the object dies when life reaches zero, and the gauge then
            // shows the new fill.
            LiveCnt--;
            if(LiveCnt <= 0)
            {
                Dead();
            }
            UpdateGuage();

        }

    }

    private void UpdateRope()
    {
        Vector3 pos = Vector3.zero;
        // Places the stone on a circle of radius defaultY; rotation 90 with defaultY -1.2 gives x
        // = -1.2 and y ≈ 0.
        pos.x = Mathf.Sin(rotation / 180 * (float)Math.PI) * defaultY;
        pos.y = Mathf.Cos(rotation / 180 * (float)Math.PI) * defaultY;

        StoneSpine.MainSkeleton.transform.localPosition = pos;
        // Turns the stone to match its angle; at rotation 180 the z rotation is 0.
        StoneSpine.MainSkeleton.transform.localRotation = Quaternion.Euler(0, 0, -rotation + 180);

        spineCharcter.SetSkeletonScale("Rope", new Vector2(1, defaultY * ScaleRate));
        spineCharcter.SetSkeletonRotation("Rope", -rotation + 180);
    }

    /// <summary>
    /// Replaces the base entry animation: an entering character plays Effect2 on this object and
    /// kills it at once.
    /// </summary>
    protected override void OnEnterCharacter(Character c)
    {
        Effect.BaseEffect effect = Effect.BaseEffect.CreateEffectFromPrefab(this.Metadata.Effect2Prefab, this.gameObject, this.gameObject);

        this.Dead();
    }

    /// <summary>
    /// Fades the stone skeleton in step with the main skeleton, which the base Refresh fades.
    /// </summary>
    public override void DeadUpdate()
    {
        StoneSpine.SetAlpha(liveTime / 8.0f);
    }
}
