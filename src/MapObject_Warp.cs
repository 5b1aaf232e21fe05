/*
 * Pairs entry and exit portals. An entry portal (Metadata.Values[0] == 1) is hidden, and on every
 * physics step it teleports each eligible character within its radius to a random exit portal
 * (Values[0] == 0) of the same portalColor. Exit portals run no checks of their own and only serve
 * as destinations. Init reads the role, colour and radius from Metadata, so it must run before
 * FixedUpdate.
 */
using UnityEngine;
using Util;
using System.Collections.Generic;

public class MapObject_Warp : MapObject
{
    public int IsEnter = 0;
    public int portalColor = 0;
    Effect.BaseEffect effect = null;

    public override void Init()
    {
        base.Init();

        // Whenever an animation completes, the idle animation restarts looping.
        if (spineCharcter != null)
            spineCharcter.AnimationComplete(CompleteDelegate);

        if (Metadata.Effect1Prefab != null)
        {
            effect = Effect.BaseEffect.CreateEffectFromPrefab(Metadata.Effect1Prefab, gameObject, gameObject);
            effect.transform.parent = gameObject.transform;
        }

        IsEnter = Metadata.Values[0];
        portalColor = Metadata.Values[1];

        // Values[2] is in tenths: 15 gives a trigger radius of 1.5.
        radius = Metadata.Values[2] * 0.1f;

        // Entry portals are invisible and placed on the sky layer; exit portals keep their
        // skeleton slightly back at z 0.1.
        if (IsEnter == 1)
        {
            disposeType = Enums.MapObj.DisposeType.Sky;
            spineCharcter.SetAlpha(0);
        }
        else
        {
            spineCharcter.MainSkeleton.transform.localPosition = new Vector3(0, 0, 0.1f);
        }
    }

    private void CompleteDelegate(Spine.TrackEntry te)
    {
        spineCharcter.SetMainSkeletonAnimation(Constants.STR_1_Trap_Stay, true);
    }
    protected override void OnEnterCharacter(Character c)
    {
    }

    void Warp(Character c)
    {
        // 카메라를 흔든다
        CameraManager.Instance.CameraShake(1, 0.5f);
        
        // Candidates are all other map objects with a MapObject_Warp component that are exit
        // portals of the same colour; the camera has already shaken even if none qualify.
        List<MapObject_Warp> warpList = new List<MapObject_Warp>();

        for (int index = 0; index < MapObjectManager.Instance.mapObjList.Count; index++)
        {
            var obj = MapObjectManager.Instance.mapObjList[index];
            if (obj == null)
                continue;

            if (obj == this)
                continue;

            var warp = obj.GetComponent<MapObject_Warp>();
            if (warp == null)
                continue;

            if (warp.IsEnter != 0)
                continue;

            if (warp.portalColor != this.portalColor)
                continue;

            warpList.Add(warp);
        }


        if (warpList.Count <= 0)
            return;


        // One candidate is picked at random; with no candidates the method has already returned
        // and the character stays put.
        int finalIndex = Util.Random.IRange(0, warpList.Count);


        float z1 = gameObject.transform.localRotation.eulerAngles.z;
        float z2 = warpList[finalIndex].gameObject.transform.localRotation.eulerAngles.z + 180;

        // Push is zeroed so the character does not carry its momentum through the teleport.
        Vector2 tmpVec = Vector2.zero;
        c.SetPushVector(tmpVec);

        Effect.BaseEffect.CreateEffectFromPrefab(Metadata.Effect3Prefab, c.GetWorldPos());

        Vector2 warpPos = warpList[finalIndex].GetWorldPos();
        // The character arrives 0.3 above the exit portal, with Effect3Prefab played at departure
        // and Effect2Prefab at arrival.
        warpPos.y += 0.3f;

        c.SetWorldPos(warpPos);

        Effect.BaseEffect.CreateEffectFromPrefab(Metadata.Effect2Prefab, c.GetWorldPos());
    }

    void FixedUpdate()
    {
        // Nothing happens while combat is paused, in the map tool, or on exit portals.
        bool StopCombat = false;
        if (Scene.InGameScene.Instance != null)
            StopCombat = Scene.InGameScene.Instance.StopCombat;

        if (StopCombat)
            return;

        if (isMaptool)
            return;


        if (IsEnter == 0)
            return;

        for (int index = 0; index < CharacterManager.Instance.CharacterList.Count; index++)
        {
            var c = CharacterManager.Instance.CharacterList[index];
            if (c == null)
                continue;

            //맵오브젝트의 팀과 충돌한 캐릭터의 팀이 다를경우 Enter 수행을 하지 않는다.
            if ((activeTeam != Enums.Pirate.Team.All) && activeTeam != c.GetCurTeam())
                continue;

            if (c.EngageDisable > 0)
                continue;

            Vector2 tmpPos = c.GetWorldPos();

            // Characters are tested again on every step, so one that ends up back inside this
            // radius warps again.
            if ((tmpPos - GetWorldPos()).magnitude < this.radius)
            {
                Warp(c);
            }
        }

    }
}
