/*
 * Represents one edge of a NaviStage's navigation graph between two NaviPoints, in stage-local
 * coordinates, and records which characters and map objects currently occupy it. CreateSector
 * fixes its endpoints, length, centre and whether it is a SIDE or a near-vertical CROSS edge.
 * Shared endpoints tie sectors together: GetNextPoint and GetContactPoint rely on them, and the
 * static neighbour search floods through linkedSectors over SIDE sectors only. Type queries read
 * endpoint tags and parent lines, and CollisionCheck tests a world-space probe against the edge.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Enums;
using Enums.Navi;
public class NaviSector
{
    public NaviStage parentStage = null;

    /// <summary>
    /// Occupancy lists; Add ignores duplicates and Remove ignores entries that are absent.
    /// </summary>
    public ArrayList listCharcter = new ArrayList();
    public ArrayList listMapObj = new ArrayList();
    /// <summary>
    /// CreateSector sets this to the edge length, but CollisionCheck overwrites it with the probe
    /// distance to its last hit.
    /// </summary>
    public float length = 0;
    private NaviPoint point1;
    private NaviPoint point2;
    private Vector2 centerPos = new Vector2();
    private MoveType moveType = MoveType.SIDE;

    public List<NaviSector> linkedSectors = new List<NaviSector>();

    public bool DebugAstar = false;

    public void SetParentStage(NaviStage stage)
    {
        this.parentStage = stage;
    }

    public void Add(Character c)
    {
        if (listCharcter.Contains(c))
            return;

        listCharcter.Add(c);
    }
    public void Remove(Character c)
    {
        if (listCharcter.Contains(c))
        {
            listCharcter.Remove(c);
            return;
        }
    }
    public void Add(MapObject c)
    {
        if (listMapObj.Contains(c))
            return;

        listMapObj.Add(c);
    }
    public void Remove(MapObject c)
    {
        if (listMapObj.Contains(c))
        {
            listMapObj.Remove(c);
            return;
        }
    }



    public NaviPoint GetPoint1()
    {
        return point1;
    }

    public NaviPoint GetPoint2()
    {
        return point2;
    }

    public Vector2 GetCenterPos()
    {
        return centerPos;
    }

    /// <summary>
    /// Needs parentStage to be set, since centrePos is stage-local.
    /// </summary>
    public Vector2 GetCenterWorldPos()
    {
        return centerPos + parentStage.GetWorldPos();
    }

    public MoveType GetMoveType()
    {
        return moveType;
    }

    public void CreateSector(NaviPoint p1, NaviPoint p2)
    {
        point1 = p1;
        point2 = p2;
        Vector2 lenVec = p1.GetPos() - p2.GetPos();
        this.length = lenVec.magnitude;

        this.centerPos = p1.GetPos() + p2.GetPos();
        this.centerPos = this.centerPos * 0.5f;

        this.moveType = MoveType.SIDE;
        lenVec.Normalize();

        // Edges within about 16 degrees of vertical (|dot with up| > 0.96) become CROSS, and all
        // others SIDE.
        float x = Vector2.Dot(lenVec, Vector2.up);
        if (Mathf.Abs(x) > 0.96f)
        {
            this.moveType = MoveType.CROSS;
        }
    }

    public void LinkSector(NaviSector sector)
    {
        if (sector == this)
            return;

        if (linkedSectors.Contains(sector))
            return;

        linkedSectors.Add(sector);
    }

    /// <summary>
    /// For a sector sharing an endpoint with this one, returns that sector's other endpoint, which
    /// is where moving through it leads; returns null when no endpoint is shared. A match on point1
    /// is checked first.
    /// </summary>
    public NaviPoint GetNextPoint(NaviSector sector)
    {
        if (sector == null)
            return null;

        if (sector.GetPoint1() == GetPoint1())
            return sector.GetPoint2();

        if (sector.GetPoint2() == GetPoint1())
            return sector.GetPoint1();

        if (sector.GetPoint1() == GetPoint2())
            return sector.GetPoint2();

        if (sector.GetPoint2() == GetPoint2())
            return sector.GetPoint1();

        return null;
    }

    /// <summary>
    /// Returns the endpoint both sectors share, or null if there is none.
    /// </summary>
    public NaviPoint GetContactPoint(NaviSector sector)
    {
        if (sector == null)
            return null;

        if (sector.GetPoint1() == GetPoint1())
            return GetPoint1();

        if (sector.GetPoint2() == GetPoint1())
            return GetPoint1();

        if (sector.GetPoint1() == GetPoint2())
            return GetPoint2();

        if (sector.GetPoint2() == GetPoint2())
            return GetPoint2();

        return null;
    }

    public bool IsThatSector(NaviPoint p1, NaviPoint p2)
    {
        if (this.point1 == p1 && this.point2 == p2)
            return true;

        if (this.point1 == p2 && this.point2 == p1)
            return true;

        return false;
    }

    public bool IntersectPoint(Vector2 localPos1, Vector2 localPos2, ref Vector2 outPos)
    {
        if (Util.Math.GetIntersectPoint(GetPoint1().GetPos(), GetPoint2().GetPos(), localPos1, localPos2, ref outPos))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// True when targetSector can be reached from checkSector through linked SIDE sectors;
    /// checkSector counts as its own neighbour even if it is CROSS.
    /// </summary>
    public static bool IsNeighborSector(NaviSector checkSector, NaviSector targetSector)
    {

        if (checkSector == null)
            return false;

        List<NaviSector> opend = new List<NaviSector>();

        GetNeighborSector(checkSector, ref opend);

        return opend.Contains(targetSector);
    }

    /// <summary>
    /// Depth-first flood fill in which opend is both the visited set and the result, so cycles end.
    /// CROSS sectors are never entered, so they bound the region.
    /// </summary>
    public static void GetNeighborSector(NaviSector checkSector, ref List<NaviSector> opend)
    {
        if (checkSector == null)
            return;

        if (!opend.Contains(checkSector))
            opend.Add(checkSector);
        else
            return;

        for (int i = 0; i < checkSector.linkedSectors.Count; ++i)
        {
            var linkedSector = checkSector.linkedSectors[i];
            if (opend.Contains(linkedSector))
                continue;

            if (linkedSector.GetMoveType() != MoveType.SIDE)
                continue;

            GetNeighborSector(linkedSector, ref opend);
            
        }
    }


    /// <summary>
    /// The cabin, safe-area and jump checks read only point1's tags, while IsClimbable needs tag 1
    /// on both endpoints.
    /// </summary>
    public bool IsCabin()
    {
        if (point1.ContainLineType(2) == true)
            return true;

        return false;
    }

    public bool IsSafeArea()
    {
        if (point1.ContainLineType(5) == true)
            return true;

        return false;
    }

    public bool IsJump()
    {
        if (point1.ContainLineType(6) == true)
            return true;

        return false;
    }


    public bool IsClimbable()
    {
        if (point1.ContainLineType(1) == false)
            return false;

        if (point2.ContainLineType(1) == false)
            return false;

        
        return true;
    }


    /// <summary>
    /// Counts ship-owned parent lines across both endpoints, counting a line on both twice, and
    /// compares the yard-mast lines with half the total rounded down: 3 lines with 2 yards gives 1
    /// &lt; 2, true; 4 lines with 2 yards gives 2 &lt; 2, false.
    /// </summary>
    public bool IsYard()
    {
        int findCountAll = 0;
        int findYardMastCount = 0;


        for (int index = 0; index < this.point1.parentNaviLines.Count; index++)
        {
            var naviLine = this.point1.parentNaviLines[index];
            if (naviLine.Me == null)
                continue;
            

            findCountAll++;
            if (naviLine.Me.yardMastType == ShipObj.MastType.Yard)
            {
                findYardMastCount++;
            }
        }


        for (int index = 0; index < this.point2.parentNaviLines.Count; index++)
        {
            var naviLine = this.point2.parentNaviLines[index];
            if(naviLine.Me == null)
                continue;

            findCountAll++;
            if (naviLine.Me.yardMastType == ShipObj.MastType.Yard)
            {
                findYardMastCount++;
            }
        }

        //절반보다 더 일치하면 Yard 이다.
        var findCountAllHalf = findCountAll >> 1;
        if(findCountAllHalf < findYardMastCount)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Destroys each distinct yard-mast ShipObject that owns a line at either endpoint; in Unity,
    /// Object.Destroy takes effect at the end of the frame.
    /// </summary>
    public void DestroyMyYardObject()
    {
        List<ShipObject> checkList = new List<ShipObject>();
        for (int index = 0; index < this.point1.parentNaviLines.Count; index++)
        {
            var naviLine = this.point1.parentNaviLines[index];
            if (naviLine.Me == null)
                continue;

            if (naviLine.Me.yardMastType == ShipObj.MastType.Yard)
            {
                if (checkList.Contains(naviLine.Me) == false)
                    checkList.Add(naviLine.Me);
            }
        }

        for (int index = 0; index < this.point2.parentNaviLines.Count; index++)
        {
            var naviLine = this.point2.parentNaviLines[index];
            if (naviLine.Me == null)
                continue;

            if (naviLine.Me.yardMastType == ShipObj.MastType.Yard)
            {
                if (checkList.Contains(naviLine.Me) == false)
                    checkList.Add(naviLine.Me);
            }
        }

        for (int index = 0; index < checkList.Count; index++)
        {
            Object.Destroy(checkList[index].gameObject);
        }
    }


    /// <summary>
    /// Works in world space by adding the stage position to the endpoints, so pos and pos2 must be
    /// world positions too.
    /// </summary>
    public bool CollisionCheck(Vector2 pos, Vector2 pos2, ref Vector2 outPos, bool upVector = false)
    {

        var vec = (pos - pos2);
        vec.Normalize();

        var correctVec = vec;

        // With upVector the parallel test compares against vertical instead of the probe, so
        // near-vertical edges are skipped whatever the probe's direction.
        if (upVector)
            correctVec = Vector2.up;

        var stagePos = this.parentStage.GetWorldPos();
        var tPos1 = this.GetPoint1().GetPos() + stagePos;
        var tPos2 = this.GetPoint2().GetPos() + stagePos;

        var checkVector = tPos1 - tPos2;
        checkVector.Normalize();
        var lenVec = Vector2.Dot(checkVector, correctVec);
        // |dot| > 0.93, about 22 degrees, counts as parallel and never collides.
        if (Mathf.Abs(lenVec) > 0.93f)
            return false;


        Vector2 newPos = new Vector2();

        // On a hit, outPos gets the crossing point and length the distance from pos to it; on a
        // miss outPos is left untouched.
        if (Util.Math.GetIntersectPoint(tPos1, tPos2, pos, pos2, ref newPos) == true)
        {
            var lenVector = pos - newPos;
            length = lenVector.magnitude;

            outPos = newPos;
            return true;
        }

        return false;
    }
}
