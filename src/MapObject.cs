/*
 * Holds two components for objects placed on the navigation map. ThrowingMapObject moves a thrown
 * object by a push vector on each physics step, lets it fall and bounce on the ground that
 * NaviManager reports, and keeps its owning MapObject registered in the NaviSector beneath it.
 * MapObject is the base for placed map objects. Init allocates a gauge, registers with
 * MapObjectManager and loads the Spine skeleton. Refresh, which subclasses call from their own
 * updates, tracks the sector and snaps the object to the ground, then tests characters in
 * neighbouring sectors against the trigger radius. After Dead, Refresh fades the object out, and
 * Destroy resets every field and returns the object to ShipPool for reuse.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ThrowingMapObject : ObjInterface
{
    /// <summary>
    /// Ground tolerance: the object counts as grounded when its world y is no more than 0.10 above
    /// the ground height, or is below it.
    /// </summary>
    const float fConst_GroundL = -0.10f;
    private const float Gravity = 25.0f; //초당 25미터씩 떨어짐
    /// <summary>
    /// The MapObject that is added to and removed from sectors in place of this component, and
    /// whose Dead is called when the object falls off the map.
    /// </summary>
    public MapObject Owner = null;
    protected NaviSector curSector = null;
    protected Vector2 curGroundPos = new Vector2();
    private Vector2 pushVector;

    public NaviSector GetCurSector()
    {
        return curSector;
    }

    public void SetPushVector(Vector2 push)
    {
        pushVector = push;

    }

    private void UpdateSector()
    {
        Vector2 add = Vector2.zero; // 약간 아래로 밀어서 계산한다.
        // The probe runs from 0.3 above the object to 100 units below it, so the sector found is
        // the ground under the object.
        add.y -= 100;

        NaviSector sector = GetSmartSector(add, ref curGroundPos);
        // Sector membership changes only when the sector under the object changes: the object
        // leaves the old sector, joins the new one, and is reparented under that sector's stage.
        if (curSector != sector)
        {
            if (curSector != null)
            {
                curSector.Remove(this.Owner);
            }

            curSector = sector;

            if (curSector != null)
            {
                curSector.Add(this.Owner);
                curSector.parentStage.AddObjectInNaviStage(this);
                this.transform.parent = curSector.parentStage.transform;
            }
            if (curSector == null)
            {
                // With no sector below, the ground is treated as y = -8. Once the object falls to
                // about -7.9, the landing branch in UpdateJump finds no sector and kills the
                // owner.
                curGroundPos.y = -8;
            }
        }
    }

    private void UpdateJump()
    {
        float groundDiff = curGroundPos.y - GetWorldPos().y;
        // A resting object, meaning no vertical push and on or below the ground, is left unmoved.
        if (pushVector.y == 0 && groundDiff > fConst_GroundL)
        {
            return;
        }

        // Each physics step moves 4% of the push vector; a push of (5, 10) moves the object by
        // (0.2, 0.4).
        Vector2 add = pushVector * 0.04f;
        Vector2 outGround = new Vector2();

        NaviSector outSector = GetSmartSector(add, ref outGround);
        bool oSide = false;

        // When the destination is a SIDE sector, the object snaps to the ground point found there
        // instead of translating freely.
        if (outSector != null && outSector.GetMoveType() == Enums.Navi.MoveType.SIDE)
        {
            oSide = true;
        }
        if (!oSide)
        {
            this.transform.Translate(pushVector * 0.04f);
        }
        else
        {
            curGroundPos = outGround;
            this.transform.localPosition = curGroundPos;
        }

        // Acts as gravity: vertical push drops by 1 on every step, so an upward push of 10 peaks
        // after 10 steps.
        pushVector.y -= 1;

        groundDiff = curGroundPos.y - GetWorldPos().y;

        // Landing is handled only while the object is falling, so an object launched from below
        // the ground can still rise through it.
        if (groundDiff > fConst_GroundL && pushVector.y < 0)
        {
            if (!this.Owner.IsLive)
                return;
            if (curSector == null)
            {
                this.Owner.Dead();
                pushVector = Vector3.zero;
                return;
            }

            curGroundPos.x = this.transform.localPosition.x;
            this.transform.localPosition = curGroundPos;
            // A bounce reverses the vertical push and then keeps 60% of both components; a push of
            // (4, -5) becomes (2.4, 3).
            pushVector.y = -pushVector.y;

            pushVector *= 0.6f;

            // The bounce stops once the rebound is under 0.25; a fall at -0.4 rebounds at 0.24 and
            // is zeroed.
            if (Mathf.Abs(pushVector.y) < Mathf.Abs(-0.25f))
            {
                pushVector = Vector3.zero;
            }

        }
    }

    private void UpdateInteraction()
    {
        if (curSector == null) return;
        List<NaviSector> neighbors = new List<NaviSector>();
        NaviSector.GetNeighborSector(curSector, ref neighbors);

        for (int i = 0; i < neighbors.Count; ++i)
        {
            NaviSector item = neighbors[i];

            for (int j = 0; j < item.listCharcter.Count; ++j)
            {
                if (item.listCharcter[j] == null)
                    continue;
            }
        }
    }

    /// <summary>
    /// Nothing moves while combat is stopped or in map tool mode.
    /// </summary>
    void FixedUpdate()
    {
        Boolean stopCombat = false;
        if (Scene.InGameScene.Instance != null)
        {
            stopCombat = Scene.InGameScene.Instance.StopCombat;
        }
        if (stopCombat)
        {
            return;
        }

        if (isMaptool == true)
            return;

        // The sector is updated first so that UpdateJump compares against the current ground
        // height.
        UpdateSector();
        UpdateJump();
        UpdateInteraction();
    }

    public void Init(MapObject owner, Vector2 pushVector)
    {
        Owner = owner;
        this.pushVector = pushVector;
    }
    /// <summary>
    /// The probe starts 0.3 above the transform, so an object sitting exactly on the ground still
    /// finds the sector it stands on.
    /// </summary>
    protected NaviSector GetSmartSector(Vector2 add, ref Vector2 ground)
    {
        NaviSector sector = null;
        Vector2 pos1 = (Vector2)this.transform.position;
        pos1.y += 0.3f;

        Vector2 pos2 = pos1;
        pos2 += add;

        sector = NaviManager.Instance.GetCurMySectorWorldPos(pos1, pos2, ref ground);

        return sector;
    }
}

/// <summary>
/// Base behaviour for placed map objects: team filters, a life count shown on a gauge, entry
/// detection against nearby characters, and pooled teardown.
/// </summary>
public class MapObject : ObjInterface
{
    protected bool breakableObj = false;
    [SerializeField]
    protected Enums.Pirate.Team damegeTeam = Enums.Pirate.Team.All;
    [SerializeField]
    protected Enums.Pirate.Team activeTeam = Enums.Pirate.Team.All;
    [SerializeField]
    protected float radius = 0.3f;
    [SerializeField]
    protected int LiveCnt = 1;
    protected int MaxLiveCnt = 1;
    [SerializeField]
    private int MapObjNumber;
    public Metadata.MapObject Metadata = null;
    [SerializeField]
    protected bool isOnce = false;
    /// <summary>
    /// Fade counter after death: Dead sets it to 8 and each Refresh subtracts 0.4, so the object is
    /// destroyed after 20 refreshes.
    /// </summary>
    protected float liveTime = 0;
    protected NaviSector curSector = null;
    public bool IsLive = true;
    public SpineObject spineCharcter = new SpineObject();
    protected Vector2 curGroundPos = new Vector2();
    /// <summary>
    /// Rebuilt by UpdateSector; both Refresh and subclasses scan the characters in these sectors.
    /// </summary>
    protected List<NaviSector> neighborSector = new List<NaviSector>();
    public MapObjectGuage guage;
    private bool disableGuage = false;

    public MapObject_Jump MOJ = null;

    public bool GetIsBreakable()
    {
        return breakableObj;
    }

    public Enums.MapObj.DisposeType GetDisposeType()
    {
        return disposeType;
    }

    public int GetMapObjNumber()
    {
        return MapObjNumber;
    }

    public virtual void SetMapObjNumber(int m)
    {
        MapObjNumber = m;
    }

    public float GetRadius()
    {
        return radius;
    }

    public NaviSector GetCurSector()
    {
        return curSector;
    }

    public void SetDamegeTeam(Enums.Pirate.Team damegeTeam)
    {
        this.damegeTeam = damegeTeam;
    }

    public void SetActiveTeam(Enums.Pirate.Team activeTeam)
    {
        this.activeTeam = activeTeam;
    }


    public int GetLv()
    {
        return objectLv;
    }

    public override void CalcLv(int lv)
    {
        base.CalcLv(lv);
        if (guage != null)
        {
            guage.SetLevel(lv);
        }
    }

    public void DisableGuage()
    {
        disableGuage = true;
    }

    public void UpdateGuage()
    {
        if (guage != null)
        {
            // The fill is remaining over maximum, so 3 of 4 gives 0.75; a negative count gives a
            // value that SetGuage ignores, which leaves the bar as it was.
            guage.SetGuage((float)LiveCnt / MaxLiveCnt);

            guage.gameObject.SetActive(!disableGuage);
        }
    }

    /// <summary>
    /// Needs Metadata to be set first. The gauge is created only once per object and reused when
    /// the object comes back from the pool, and it stays hidden until UpdateGuage or map tool mode
    /// shows it.
    /// </summary>
    public virtual void Init()
    {
        if (guage == null)
        {
            guage = ResourceManagerNew.Instance.AllocMapObjectGauge().GetComponent<MapObjectGuage>();
            guage.transform.parent = this.gameObject.transform;
            guage.transform.localPosition = new Vector3(0, 1.8f, 0);
        }
        guage.SetGuage(1);
        guage.gameObject.SetActive(false);
        guage.SetGuageColor(MapObjectGuage.GuageColor.Green);

        this.disposeType = this.Metadata.Dispose;
        MapObjectManager.Instance.RegisterMapObj(this);
        // The loaded skeleton data is cached on the Metadata, so objects sharing the same metadata
        // load it once.
        if (this.Metadata.SkeletonData == null)
            this.Metadata.SkeletonData = ResourceManagerNew.Instance.Load("spine.unity3d", this.Metadata.Spine) as Spine.Unity.SkeletonDataAsset;
        var animationObj = spineCharcter.SetMainSkelleton(this.Metadata.SkeletonData, this.transform);
        if (spineCharcter != null)
        {
            spineCharcter.SetMainSkeletonAnimation(Constants.STR_1_Trap_Stay, true);
        }


        // Clearing the cached position makes the next UpdateSector perform the lookup, unless the
        // object sits exactly at the world origin.
        vPrevPos = Vector3.zero;

    }
    public virtual void Clear()
    {
    }

    /// <summary>
    /// Swaps Ally and Enemy for both filters and leaves All unchanged; the gauge turns red only
    /// when the damage team becomes Ally, so the gauge must already exist.
    /// </summary>
    public void ReverseTeam()
    {
        if (activeTeam == Enums.Pirate.Team.Enemy)
        {
            activeTeam = Enums.Pirate.Team.Ally;
        }
        else if (activeTeam == Enums.Pirate.Team.Ally)
        {
            activeTeam = Enums.Pirate.Team.Enemy;
        }
        if (damegeTeam == Enums.Pirate.Team.Enemy)
        {
            damegeTeam = Enums.Pirate.Team.Ally;
            guage.SetGuageColor(MapObjectGuage.GuageColor.Red);
        }
        else if (damegeTeam == Enums.Pirate.Team.Ally)
        {
            damegeTeam = Enums.Pirate.Team.Enemy;
        }
    }

    // Use this for initialization
    void Start()
    {
        MOJ = GetComponent<MapObject_Jump>();
    }



    /// <summary>
    /// addY raises the probe origin above the usual 0.3 offset.
    /// </summary>
    protected NaviSector GetSmartSector(Vector2 add, ref Vector2 ground, float addY = 0)
    {
        NaviSector sector = null;
        Vector2 pos1 = (Vector2)this.transform.position;
        pos1.y += 0.3f + addY;

        Vector2 pos2 = pos1;
        pos2 += add;

        sector = NaviManager.Instance.GetCurMySectorWorldPos(pos1, pos2, ref ground);

        return sector;
    }

    Vector3 vPrevPos = Vector3.zero;
    protected virtual void UpdateSector()
    {
        // The sector lookup and ground snap are skipped while the object has not moved since the
        // last call.
        if (this.transform.position == vPrevPos)
            return;
        vPrevPos = this.transform.position;
        Vector2 add = Vector2.zero; // 약간 아래로 밀어서 계산한다.
        add.y -= 100;

        NaviSector sector = GetSmartSector(add, ref curGroundPos);
        if (curSector != sector)
        {
            if (curSector != null)
            {
                curSector.Remove(this);
            }

            curSector = sector;

            if (curSector != null)
            {
                curSector.Add(this);
                curSector.parentStage.AddObjectInNaviStage(this);
                this.transform.parent = curSector.parentStage.transform;
            }
            if (curSector == null)
            {
                curGroundPos.y = -8;
            }
        }

        // Every move snaps the object onto the ground point found below it; with no sector, that
        // is y = -8.
        this.transform.position = curGroundPos;

        neighborSector.Clear();
        // The neighbour list is always rebuilt after a move, even when the sector itself has not
        // changed.
        NaviSector.GetNeighborSector(curSector, ref neighborSector);
    }

    public virtual void DeadUpdate()
    {
    }

    protected virtual void Refresh()
    {
        bool stopCombat = false;
        if (Scene.InGameScene.Instance != null)
        {
            stopCombat = Scene.InGameScene.Instance.StopCombat;
        }
        if (stopCombat)
        {
            return;
        }

        // In map tool mode only the gauge visibility is kept up to date; no triggering or fading
        // happens.
        if (isMaptool == true)
        {
            if (guage != null)
                guage.gameObject.SetActive(!disableGuage);
            return;
        }

        if (!IsLive)
        {
            DeadUpdate();
            // The fade alpha is liveTime/8; after 10 refreshes liveTime is 4, so the skeleton is
            // drawn at half alpha.
            liveTime -= 0.4f;
            if (liveTime < 0)
            {
                this.Destroy();
                return;
            }

            spineCharcter.SetAlpha(liveTime / 8.0f);
            return;
        }

        UpdateSector();
        bool enter = false;
        // Every character in range is checked, so several characters can trigger OnEnterCharacter
        // in the same refresh.
        for (int i = 0; i < neighborSector.Count; ++i)
        {
            NaviSector item = neighborSector[i];
            for (int j = 0; j < item.listCharcter.Count; ++j)
            {
                // The cast assumes every sector entry here is a Character.
                Character c = (Character)item.listCharcter[j];
                if (MapObjectEnterCheck(c))
                {
                    enter = true;
                }
            }
        }
        if (enter)
        {
            // A one-shot object dies after any entry in this refresh, once all of the entry
            // callbacks have run.
            if (isOnce)
            {
                this.Dead();
            }
        }
    }

    public bool MapObjectEnterCheck(Character c)
    {
        if (c == null)
            return false;
        if (activeTeam != Enums.Pirate.Team.All &&
            activeTeam != c.GetCurTeam())
            return false;

        if (c.SuperFlying)
            return false;

        Vector2 mePos = this.GetWorldPos();
        Vector2 youPos = c.GetWorldPos();

        Vector2 dist = mePos - youPos;

        // The squared distance is compared with radius itself, not radius squared; with radius 1
        // the threshold happens to be 1 unit either way.
        if (dist.sqrMagnitude < radius)
        {
            OnEnterCharacter(c);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Marks the object dead and starts the fade; Refresh then calls DeadUpdate each step and calls
    /// Destroy when the counter goes negative.
    /// </summary>
    public virtual void Dead()
    {
        IsLive = false;
        liveTime = 8.0f;
    }

    protected virtual void OnEnterCharacter(Character c)
    {
        if (spineCharcter != null)
        {
            spineCharcter.SetMainSkeletonAnimation(Constants.STR_2_Trap_Active, false);
        }
    }

    /// <summary>
    /// Unregisters the object, returns the gauge and leaves the sector before clearing curSector.
    /// It then restores every field to its default so a pooled object starts clean on its next
    /// Init, and finally hands the GameObject back to ShipPool.
    /// </summary>
    public virtual void Destroy()
    {
        MapObjectManager.Instance.RemoveMapObj(this);
        if (guage != null)
        {
            ResourceManagerNew.Instance.DeallocMapObjectGauge(guage.gameObject, 0f);
            guage = null;
        }

        if (curSector != null)
        {
            curSector.Remove(this);
        }
        curSector = null;

        breakableObj = false;
        MapObjNumber = 0;
        this.Metadata = null;
        damegeTeam = Enums.Pirate.Team.All;
        activeTeam = Enums.Pirate.Team.All;
        isOnce = false;
        radius = 0.3f;
        LiveCnt = 1;
        MaxLiveCnt = 1;
        IsLive = true;
        liveTime = 0;
        disableGuage = false;
        this.transform.localScale = Vector3.one;
        this.transform.localPosition = Vector3.zero;
        vPrevPos = Vector3.zero;
        AddedCollider.enabled = true;
        objectLv = 1;
        disposeType = Enums.MapObj.DisposeType.Bottom;
        
        isMaptool = false;
        
        if(boxCollider_Maptool!=null)
        {
            GameObject.Destroy(boxCollider_Maptool);
            boxCollider_Maptool = null;
        }

        if (spineCharcter != null)
            spineCharcter.Clear();

        ShipPool.Instance.Dealloc(this.gameObject);
    }

    /// <summary>
    /// The count is reduced and the gauge redrawn only while life remains, but Dead is called
    /// whenever the count is at or below zero.
    /// </summary>
    public virtual void DecreaseLiveCount(int value)
    {
        if (LiveCnt > 0)
        {
            LiveCnt -= value;
            UpdateGuage();
        }

        if (LiveCnt <= 0)
        {
            this.Dead();
        }
    }
}
