/*
 * Holds one navigation polyline, stored as points relative to an optional ShipObject, and tests
 * probe segments against it. GetInteraction walks consecutive point pairs, skips segments nearly
 * parallel to the probe and, on request, bow segments, and returns the first crossing in point
 * order rather than the nearest. The two 3Line helpers run it on three vertical probes through a
 * box.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
[Serializable]
public class NaviLine
{
    //00 노말,  01 타고오를수 있는,   02선실, 03 보우, 04 배 상판, 05 안전 영역, 06 점프 영역
    public enum LineType
    {
        Normal,
        Climbable,
        Cabin,
        Bow,
        Shell,
        SafeArea,
        Jump
    }

    /// <summary>
    /// Points are in the owner's local space; Me's position is added when testing, so the line
    /// moves with its ship.
    /// </summary>
    public List<Vector3> Navipoints = new List<Vector3>();
    /// <summary>
    /// One entry per segment, with index 0 for the segment between Navipoints[0] and Navipoints[1].
    /// </summary>
    public LineType[] Linetypes;
    public ShipObject Me;

    public float MinPos = 0;
    public float MaxPos = 0;

    /// <summary>
    /// Probes the box's left edge, right edge and vertical centre line, each from max.y down to
    /// min.y; true as soon as any one of them crosses the line.
    /// </summary>
    public bool GetInteraction3Line(Vector2 min, Vector2 max)
    {
        Vector2 checkInfo = Vector2.zero;

        Vector2 v1 = new Vector2(min.x, max.y);
        Vector2 v2 = new Vector2(min.x, min.y);

        if (GetInteraction(v1, v2, ref checkInfo))
        {
            return true;
        }

        v1 = new Vector2(max.x, max.y);
        v2 = new Vector2(max.x, min.y);

        if (GetInteraction(v1, v2, ref checkInfo))
        {
            return true;
        }

        v1 = new Vector2((max.x + min.x) * 0.5f, max.y);
        v2 = new Vector2((max.x + min.x) * 0.5f, min.y);

        if (GetInteraction(v1, v2, ref checkInfo))
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Uses the same three probes but is true only when all three cross; all three are always
    /// tested.
    /// </summary>
    public bool GetInteraction3LineAll(Vector2 min, Vector2 max)
    {
        Vector2 checkInfo = Vector2.zero;

        Vector2 v1 = new Vector2(min.x, max.y);
        Vector2 v2 = new Vector2(min.x, min.y);
        bool ReturnValue = true;
        if (GetInteraction(v1, v2, ref checkInfo) == false)
        {
            ReturnValue = false;
        }

        v1 = new Vector2(max.x, max.y);
        v2 = new Vector2(max.x, min.y);

        if (GetInteraction(v1, v2, ref checkInfo) == false)
        {
            ReturnValue = false;
        }

        v1 = new Vector2((max.x + min.x) * 0.5f, max.y);
        v2 = new Vector2((max.x + min.x) * 0.5f, min.y);

        if (GetInteraction(v1, v2, ref checkInfo) == false)
        {
            ReturnValue = false;
        }

        return ReturnValue;
    }

    public bool GetInteraction(Vector2 pos, Vector2 pos2, ref Vector2 outPos, bool BowPass = false)
    {
        float radius = 100;

        var vec = (pos - pos2);
        // Only the probe's direction matters for the parallel test below.
        vec.Normalize();

        Vector3 previous = new Vector3();
        bool First = true;

        int checkLineIndex = 0;

        for (int i = 0; i < Navipoints.Count; ++i)
        {
            var checkPos = Navipoints[i];
            if (Me != null)
            {
                checkPos = checkPos + Me.transform.position;
            }

            if (First == true)
            {
                previous = checkPos;
                First = false;
            }
            else
            {
                //보우 라인이면 패스시킨다.(배에 올라탈떄 보우가 걸려버림)
                if (BowPass && Linetypes[checkLineIndex] == LineType.Bow)
                {
                    previous = checkPos;
                    checkLineIndex++;
                    continue;
                }

                // checkLineIndex advances once per segment in both branches, keeping it matched to
                // Linetypes.
                checkLineIndex++;
                {
                    Vector2 TestVec = checkPos - previous;
                    TestVec.Normalize();

                    var dot = Vector2.Dot(TestVec, vec);

                    // |dot| > 0.96 means the segment lies within about 16 degrees of the probe in
                    // either direction; such segments count as not crossed.
                    if (Mathf.Abs(dot) > 0.96f)
                    {
                        previous = checkPos;
                        continue;
                    }
                }

                Vector2 newPos = new Vector2();

                // Returns at the first crossing segment; outPos is left unchanged when none
                // crosses.
                if (Util.Math.GetIntersectPoint(checkPos, previous, pos, pos2, ref newPos) == true)
                {
                    radius = (pos - newPos).magnitude;
                    outPos = newPos;
                    return true;
                }


                previous = checkPos;
            }
        }

        return false;
    }
}
