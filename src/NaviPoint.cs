/*
 * A node of the navigation graph: a position plus neighbour points, adjacent sectors, the lines it
 * lies on and integer line-type tags. Every Add and Link method ignores duplicates. Links are
 * one-way per call, so a two-way edge needs Link on both points, as Insert does.
 */
using UnityEngine;
using System.Collections.Generic;

public class NaviPoint
{
    private Vector3 position;
    public List<NaviLine> parentNaviLines = new List<NaviLine>();
    public List<NaviPoint> linkPoints = new List<NaviPoint>();
    public List<NaviSector> linkSectors = new List<NaviSector>();
    public List<int> lineType = new List<int>();

    public void AddParentNaviLine(NaviLine parent)
    {
        if (parentNaviLines.Contains(parent))
            return;

        parentNaviLines.Add(parent);
    }

    /// <summary>
    /// Gives a point placed between p1 and p2 only the lines both endpoints share.
    /// </summary>
    public void AddParentNaviLineP1P2(NaviPoint p1, NaviPoint p2)
    {
        for (int index = 0; index < p1.parentNaviLines.Count; index++)
        {
            var naviLine = p1.parentNaviLines[index];
            if (p2.parentNaviLines.Contains(naviLine))
            {
                AddParentNaviLine(naviLine);
            }
        }
    }

    /// <summary>
    /// Tag values follow NaviLine.LineType's order; NaviSector reads 1 as climbable, 2 as cabin, 5
    /// as safe area and 6 as jump.
    /// </summary>
    public void AddLineType(int e)
    {
        if (lineType.Contains(e))
            return;

        lineType.Add(e);
    }

    public void DuplicateLineType(NaviPoint p)
    {
        for (int index = 0; index < p.lineType.Count; index++)
        {
            AddLineType(p.lineType[index]);
        }
    }

    public bool ContainLineType(int e)
    {
        return lineType.Contains(e);
    }

    public Vector2 GetPos()
    {
        Vector2 pos = position;
        return pos;
    }

    public void Init(Vector2 pos)
    {
        position = pos;
    }

    public void LinkSector(NaviSector p)
    {
        if (linkSectors.Contains(p))
            return;

        linkSectors.Add(p);
    }

    public void Link(NaviPoint p)
    {
        if (linkPoints.Contains(p))
            return;

        linkPoints.Add(p);
    }

    public void UnLink(NaviPoint p)
    {
        linkPoints.Remove(p);
    }

    /// <summary>
    /// Splices insert into the edge between this and via: the direct link is removed both ways and
    /// insert is linked two-way to each. Nothing changes if this is not already linked to via.
    /// </summary>
    public void Insert(NaviPoint via, NaviPoint insert)
    {
        if (linkPoints.Contains(via) == false)
            return;

        UnLink(via);
        via.UnLink(this);

        insert.Link(this);
        insert.Link(via);

        via.Link(insert);
        Link(insert);
    }

    /// <summary>
    /// position has z 0 because it is set from a Vector2, so a non-zero targetPos.z adds to the
    /// length.
    /// </summary>
    public float GetLength(Vector3 targetPos)
    {
        return (position - targetPos).magnitude;
    }
}
