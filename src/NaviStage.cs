/*
 * Builds a navigation graph for a stage from the polylines of its registered ships and answers
 * segment queries against it. NaviStageSetting runs the build in order: Generate turns each line
 * vertex into a world-space NaviPoint and splits crossing segments at their intersections,
 * GenerateNaviSector makes one sector per linked point pair and connects sectors sharing an
 * endpoint, and CalcMinMaxPos widens the bounds. IsCollideLine and GetCurMySector then test a
 * movement segment against the collision lines or the sectors and report the nearest hit. QuadNode
 * repeats the sector query over its own subset.
 */
using UnityEngine;
using System.Collections.Generic;

public class NaviStage : MonoBehaviour
{
	/// <summary>
	/// Registered lines, the points built from them, and the sectors built from those points; each
	/// list is derived from the one before.
	/// </summary>
	private List<NaviLine> naviLines = new List<NaviLine>();
	private List<NaviPoint> naviPoints = new List<NaviPoint>();
	private List<NaviSector> naviSectors = new List<NaviSector>();
	/// <summary>
	/// Lines tested by IsCollideLine, filled through AddCollisionLine and not touched by the graph
	/// build.
	/// </summary>
	private List<NaviLine> collisionLine = new List<NaviLine>();

	Vector3 MinPos;
	Vector3 MaxPos;

	public List<ObjInterface> objectsInNaviStage = new List<ObjInterface>();
	public List<Character> charactersInNaviStage = new List<Character>();
	public List<ShipObject> shipObjectList = new List<ShipObject>();

	public Vector2 GetWorldPos()
	{
		return transform.position;
	}

	public Vector3 GetMinPos()
	{
		return MinPos;
	}

	public Vector3 GetMaxPos()
	{
		return MaxPos;
	}

	public List<NaviSector> GetNaviSectors()
	{
		return naviSectors;
	}

	/// <summary>
	/// Add methods ignore duplicates and Remove methods ignore absent items, so each list holds an
	/// item at most once.
	/// </summary>
	public void AddObjectInNaviStage(ObjInterface c)
	{
		if(true == objectsInNaviStage.Contains(c))
		{
			return;
		}
		objectsInNaviStage.Add(c);
	}

	public void RemoveObjectInNaviStage(ObjInterface c)
	{
		if(false == objectsInNaviStage.Contains(c))
		{
			return;
		}
		objectsInNaviStage.Remove(c);
	}


	public void AddCharacterInNaviStage(Character c)
	{
		if(true == charactersInNaviStage.Contains(c))
		{
			return;
		}
		charactersInNaviStage.Add(c);
	}

	public void RemoveCharacterInNaviStage(Character c)
	{
		if(false == charactersInNaviStage.Contains(c))
		{
			return;
		}
		charactersInNaviStage.Remove(c);
	}

	public void AddShipObject(ShipObject ship)
	{
		if (true == shipObjectList.Contains(ship))
		{
			return;
		}
		shipObjectList.Add(ship);
	}

	public void ClearShipObject()
	{
		shipObjectList.Clear();
	}

	public void ClearCollisionLine()
	{
		collisionLine.Clear();
	}

	public void AddCollisionLine(NaviLine line)
	{
		if( true == collisionLine.Contains(line))
		{
			return;
		}
		collisionLine.Add(line);
	}
	/// <summary>
	/// Order matters: points need the registered lines, sectors need the point links, and bounds
	/// need the points. naviLines is cleared first so only ships now in shipObjectList contribute;
	/// null entries are skipped.
	/// </summary>
	public void NaviStageSetting()
	{
		naviLines.Clear();
		for(int i=0; i<shipObjectList.Count; i++)
		{
			ShipObject so = shipObjectList[i];
			if(null == so)
			{
				continue;
			}
			RegistNaviLine(so.NaviLine, so);
		}
		Generate();
		GenerateNaviSector();	
		CalcMinMaxPos();
	}

	void CalcMinMaxPos()
	{
		for (int i = 0; i < naviPoints.Count; i++)
		{
			NaviPoint p = naviPoints[i];
			MinPos.x = Mathf.Min(p.GetPos().x, MinPos.x);
			MinPos.y = Mathf.Min(p.GetPos().y, MinPos.y);
			MaxPos.x = Mathf.Max(p.GetPos().x, MaxPos.x);
			MaxPos.y = Mathf.Max(p.GetPos().y, MaxPos.y);
		}
	}

	/// <summary>
	/// Iterates over a copy so the loop is unaffected if Destroy changes the list. Objects go back
	/// to ShipPool, and the graph and collision lines are emptied, while shipObjectList is kept.
	/// </summary>
	public void ClearAll()
	{
		foreach (Character c in charactersInNaviStage.ToArray())
		{
			if(null != c)
			{
				c.Destroy();
			}
		}
		charactersInNaviStage.Clear();

		for (int i = 0; i < objectsInNaviStage.Count; i++)
		{
			ObjInterface o = objectsInNaviStage[i];
			if (null != o)
			{
				ShipPool.Instance.Dealloc(o.gameObject);
			}
		}
		objectsInNaviStage.Clear();

		naviLines.Clear();
		naviPoints.Clear();
		naviSectors.Clear();
		collisionLine.Clear();
	}

	// 배 충돌체크 
	public bool IsCollideLine( Vector2 pos, Vector2 pos2, ref Vector2 outPos)
	{
		// Each collision line's vertices are moved to world space through its ship's transform and
		// each consecutive pair is tested against pos-pos2. Any hit makes the result true, but
		// outPos only takes the hit nearest pos that is closer than 100 units.
		bool isCollised = false;
		float minDist = 100.0f;
		Vector2 dir = pos - pos2;
		dir.Normalize();
		for (int k = 0; k < collisionLine.Count; k++)
		{
			NaviLine line = collisionLine[k];
			for (int i = 0; i < line.Navipoints.Count-1; i++)
			{
				Vector3 p1 = line.Me.transform.TransformPoint(line.Navipoints[i]);
				Vector3 p2 = line.Me.transform.TransformPoint(line.Navipoints[i + 1]);
				Vector2 intersectPos = new Vector2();
				if (Util.Math.GetIntersectPoint(p1, p2, pos, pos2, ref intersectPos))
				{
					isCollised = true;
					var v = (pos - intersectPos);
					var d = v.magnitude;
					if(minDist > d)
					{
						minDist = d;
						outPos = intersectPos;
					}
				}
			}
		}
		return isCollised;
	}

	//항해 가능한 사이안에 포문 돌면서 충돌 체크 구한다.
	public NaviSector GetCurMySector(Vector2 pos, Vector2 pos2, ref Vector2 outPos, bool upVector = false)
	{
		// Sectors almost parallel to the move direction, or to straight up when upVector is set,
		// are skipped: an absolute dot above 0.93 means within about 22 degrees. The first hit is
		// always taken; later hits replace it only when nearer pos.
		NaviSector sectorSave = null;
		float minDist = 100.0f;
		Vector2 dir = pos - pos2;
		dir.Normalize();
		Vector2 chk = dir;
		if (true == upVector)
		{
			chk = Vector2.up;
		}
		for (int i = 0; i < naviSectors.Count; i++)
		{
			NaviSector sec = naviSectors[i];
			if (null == sec)
			{
				continue;
			}
			if (null == sec.parentStage)
			{
				continue;
			}
			Vector2 minus = sec.parentStage.GetWorldPos();
			Vector2 p1 = sec.GetPoint1().GetPos() + minus;
			Vector2 p2 = sec.GetPoint2().GetPos() + minus;
			Vector2 secdir = p1 - p2;
			secdir.Normalize();
			float absdot = Vector2.Dot(secdir, chk);
			if (Mathf.Abs(absdot) > 0.93f)
			{
				continue;
			}
			Vector2 secIntersect = new Vector2();
			if(Util.Math.GetIntersectPoint(p1, p2, pos, pos2, ref secIntersect ))
			{
				if(null == sectorSave)
				{
					sectorSave = sec;
					var v = (pos - secIntersect);
					minDist = v.magnitude;
					outPos = secIntersect;
					// Climbable sectors count 0.3 farther, so a plain hit at 1.0 beats a climbable
					// one at 0.8, which scores 1.1.
					if(sec.IsClimbable())
					{
						minDist += 0.3f;
					}
				}
				else
				{
					var v = (pos - secIntersect);
					var d = v.magnitude;
					if (sec.IsClimbable())
					{
						d += 0.3f;
					}
					if (minDist > d)
					{
						minDist = d;
						sectorSave = sec;
						outPos = secIntersect;
					}
				}
			}
		}
		return sectorSave;
	}

	public void RegistNaviLine(NaviLine line, ShipObject ship)
	{
		if(true == naviLines.Contains(line))
		{
			return;
		}
		line.Me = ship;
		naviLines.Add(line);
	}


	//N^2
	NaviPoint InteractionCheck(NaviPoint p1, NaviPoint p2)
	{
		// Finds where segment p1-p2 crosses an existing link p3-p4 that shares neither endpoint,
		// keeping the crossing nearest p2. Each link is seen from both its ends, so both
		// directions are tested.
		float minDist = 1000.0f;
		NaviPoint p3Save = null, p4Save = null;
		Vector2 intersectPosSave = new Vector2();
		for (int j = 0; j < naviPoints.Count; j++)
		{
			NaviPoint p3 = naviPoints[j];
			if (object.ReferenceEquals(p1, p3) == true || object.ReferenceEquals(p2, p3) == true)
			{
				continue;
			}
			for (int k = 0; k < p3.linkPoints.Count; k++)
			{
				NaviPoint p4 = p3.linkPoints[k];
				if (object.ReferenceEquals(p1, p4) == true || object.ReferenceEquals(p2, p4) == true)
				{
					continue;
				}
				Vector2 intersectPos = new Vector2();
				if (Util.Math.GetIntersectPoint(p1.GetPos(), p2.GetPos(), p3.GetPos(), p4.GetPos(), ref intersectPos))
				{
					var v = (intersectPos - p2.GetPos());
					if (v.magnitude < minDist)
					{
						minDist = v.magnitude;
						intersectPosSave = intersectPos;
						p3Save = p3;
						p4Save = p4;
					}
				}
			}
		}

		// The crossing becomes a new point carrying the line types of both crossed lines, inserted
		// between p3 and p4 and added to naviPoints; the caller links it to p1 and p2.
		if (p3Save != null)
		{
			NaviPoint nv = new NaviPoint();
			nv.Init(intersectPosSave);
			nv.DuplicateLineType(p1);
			nv.DuplicateLineType(p3Save);
			nv.AddParentNaviLineP1P2(p1, p3Save);
			p3Save.Insert(p4Save, nv);
			naviPoints.Add(nv);
			return nv;
		}
		return null;
	}


    /// <summary>
    /// With no crossing, curP and prevP are linked both ways and curP is added to naviPoints. A
    /// crossing point is linked between them and the call repeats on curP and that point, so each
    /// further crossing is split in turn and curP is added at the innermost level. A crossing on an
    /// endpoint leaves curP unlinked and out of naviPoints.
    /// </summary>
    void Recur_InteractionPoint(ref NaviPoint curP, ref NaviPoint prevP)
    {
		bool skipRecur = false;
		if(null != prevP)
		{
			NaviPoint newPoint = InteractionCheck(curP, prevP);
			if(null == newPoint)
			{
				curP.Link(prevP);
				prevP.Link(curP);
			}
			else
			{
				if (newPoint.GetPos() == prevP.GetPos() || newPoint.GetPos() == curP.GetPos())
				{
					return;
				}
				newPoint.Link(prevP);
				prevP.Link(newPoint);
				curP.Link(newPoint);
				newPoint.Link(curP);
				skipRecur = true;
				if(skipRecur == true)
				{
					Recur_InteractionPoint(ref curP, ref newPoint);
				}
			}
		}
		if (skipRecur == false)
		{
			naviPoints.Add(curP);
		}
    }

    void GenerateNaviPointsWithLine(NaviLine line)
    {
		NaviPoint prevPoint = null;
        for (int i=0; i < line.Navipoints.Count; i++)
        {
			if (null == line.Me)
			{
				continue;
			}

            NaviPoint curPoint = new NaviPoint();
			var pos = line.Navipoints[i];
			pos = line.Me.transform.TransformPoint(pos);
            curPoint.Init(pos);
			curPoint.AddParentNaviLine(line);
            // A vertex takes the type of the segment starting at it; the last vertex has none and
            // takes the previous one, so with three vertices vertex 2 uses Linetypes[1].
            if (i == line.Navipoints.Count - 1)
            {
                curPoint.AddLineType((int)line.Linetypes[i - 1]);
            }
            else
            {
                curPoint.AddLineType((int)line.Linetypes[i]);
            }
			Recur_InteractionPoint(ref curPoint, ref prevPoint);
			prevPoint = curPoint;
        }
	}

    public void Generate()
    {
        // Rebuilt from scratch; each line is split against the points made by lines before it.
        naviPoints.Clear();
        for (int i = 0; i < naviLines.Count; i++)
        {
            GenerateNaviPointsWithLine(naviLines[i]);
        }
    }

	//sector getting
	public bool IsContainSector(NaviPoint p1, NaviPoint p2)
	{
		for (int i = 0; i < naviSectors.Count; i++)
		{
			if (naviSectors[i].IsThatSector(p1, p2))
			{
				return true;
			}
		}
		return false;
	}

	public void RemoveSector(NaviSector removeSec)
	{
		naviSectors.Remove(removeSec);
	}


	public void GenerateNaviSector()
    {
		naviSectors.Clear();
		for (int i = 0; i < naviPoints.Count; i++)
        {
			NaviPoint p1 = naviPoints[i];
			for (int j = 0; j < p1.linkPoints.Count; j++)
			{
				NaviPoint p2 = p1.linkPoints[j];
				// Every link appears from both endpoints; this check keeps one sector per pair.
				if(false == IsContainSector(p1, p2))
				{
					//좌에서 우로 설정하기위해 높은값을 우로 설정함 (오름차순 정렬)
					NaviSector ns = new NaviSector();
					NaviPoint nsp1, nsp2;
					// Comparing x times the stage's x scale keeps point1 on the left after
					// scaling, even when the scale is negative.
					if(p1.GetPos().x*transform.localScale.x < p2.GetPos().x*transform.localScale.x)
					{
						nsp1 = p1;
						nsp2 = p2;
					}
					else
					{
						nsp2 = p1;
						nsp1 = p2;
					}
					ns.CreateSector(nsp1, nsp2);
					ns.SetParentStage(this);
					naviSectors.Add(ns);
					p1.LinkSector(ns);
					p2.LinkSector(ns);
				}
			}

        }
		// Second pass connects each sector, both ways, to every sector registered at either
		// endpoint; those lists were filled in the first pass.
		for (int i = 0; i < naviSectors.Count; i++)
		{
			NaviSector ns = naviSectors[i];
			NaviPoint p = ns.GetPoint1();
			for (int j = 0; j < p.linkSectors.Count; j++)
			{
				//꼭지점 연결된 타겟 
				NaviSector targetsector = p.linkSectors[j];
				ns.LinkSector(targetsector);

				// 나(ns)와 연결된 타겟에게도 링크하기
				targetsector.LinkSector(ns); 
			}
			p = ns.GetPoint2();
			for (int j = 0; j < p.linkSectors.Count; j++)
			{
				NaviSector targetsector = p.linkSectors[j];
				ns.LinkSector(targetsector);
				targetsector.LinkSector(ns); 
			}
		}
	}	
}


/// <summary>
/// Holds a deduplicated subset of sectors and runs the same nearest-crossing query as
/// NaviStage.GetCurMySector over only that subset.
/// </summary>
public class QuadNode
{
	private Vector2 pos;
	public List<NaviSector> naviSectors = new List<NaviSector>();
	public void Init(int x, int y)
	{

	}
	public void AddSector(NaviSector sector)
	{
		if(true == naviSectors.Contains(sector))
		{
			return;
		}
		naviSectors.Add(sector);
	}
	public NaviSector GetCurMySector(Vector2 pos, Vector2 pos2, ref Vector2 outPos, bool upVector = false)
	{
		NaviSector sectorSave = null;
		float minDist = 100.0f;
		Vector2 dir = pos - pos2;
		dir.Normalize();
		Vector2 chk = dir;
		if (true == upVector)
		{
			chk = Vector2.up;
		}
		for (int i = 0; i < naviSectors.Count; i++)
		{
			NaviSector sec = naviSectors[i];
			if (null == sec)
			{
				continue;
			}
			if (null == sec.parentStage)
			{
				continue;
			}
			Vector2 minus = sec.parentStage.GetWorldPos();
			Vector2 p1 = sec.GetPoint1().GetPos() + minus;
			Vector2 p2 = sec.GetPoint2().GetPos() + minus;
			Vector2 secdir = p1 - p2;
			secdir.Normalize();
			float absdot = Vector2.Dot(secdir, chk);
			if (Mathf.Abs(absdot) > 0.93f)
			{
				continue;
			}
			Vector2 secIntersect = new Vector2();
			if (Util.Math.GetIntersectPoint(p1, p2, pos, pos2, ref secIntersect))
			{
				if (null == sectorSave)
				{
					sectorSave = sec;
					var v = (pos - secIntersect);
					minDist = v.magnitude;
					outPos = secIntersect;
					if (sec.IsClimbable())
					{
						minDist += 0.3f;
					}
				}
				else
				{
					var v = (pos - secIntersect);
					var d = v.magnitude;
					if (sec.IsClimbable())
					{
						d += 0.3f;
					}
					if (minDist > d)
					{
						minDist = d;
						sectorSave = sec;
						outPos = secIntersect;
					}
				}
			}
		}
		return sectorSave;
	}
}
