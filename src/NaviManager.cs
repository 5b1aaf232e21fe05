/*
 * Finds navigation sectors hit by a segment. Before BuildQuadTree has run, it scans every
 * registered NaviStage; afterwards it searches a grid of QuadNode cells. Each cell covers
 * NodeSizeX by NodeSizeY world units and is keyed by x + y*VALUE_Y. Every sector is added to each
 * cell its endpoints span, plus a one-cell margin. GetCurMySectorWorldPos then visits the cells
 * between the segment's endpoint cells and keeps the nearest hit.
 */
using UnityEngine;
using System.Collections.Generic;

public class NaviManager : MonoBehaviour 
{
	
	public static int NodeSizeX = 2;
	public static int NodeSizeY = 5;
	/// <summary>
	/// Row multiplier for cell keys: cell (3, 2) is stored under 3 + 2*1000 = 2003.
	/// </summary>
	public static int VALUE_Y = 1000;

	public static NaviManager Instance = null;

	public List<NaviStage> naviStages = new List<NaviStage>();

	/// <summary>
	/// Set by BuildQuadTree; once true, sector lookups use the grid instead of the stage list.
	/// </summary>
	private bool IsBuildedQuadTree = false;

	private Dictionary<int, QuadNode> QuadTree = new Dictionary<int, QuadNode>();

	public NaviManager()
	{
		Instance = this;
	}

	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () {
	}

	public void AddNaviStage(NaviStage stage)
	{
		if( naviStages.Contains( stage ) )
		{
			return;
		}
		
		naviStages.Add(stage);
	}

	/// <summary>
	/// Returns the sector hit nearest to orignpos and writes its hit point to outpos, skipping any
	/// sector belonging to passStage.
	/// </summary>
	public NaviSector GetCurMySectorWorldPos(Vector2 orignpos, Vector2 orignpos2, ref Vector2 outpos, bool upVector = false, NaviStage passStage = null)
	{
		if( IsBuildedQuadTree)
		{
			NaviSector bestNavi = null;
			float minDist = 100;
			Vector2 minHitPoint = new Vector2();
			// Casting to int truncates toward zero, so a point at (5, 12) lands in cell (2, 2),
			// and -1.5 and 1.5 both fall in column 0.
			int x = (int) (orignpos.x/NodeSizeX);
			int y = (int) (orignpos.y/NodeSizeY);
			int x2 = (int) (orignpos2.x/NodeSizeX);
			int y2 = (int) (orignpos2.y/NodeSizeY);
			int sx = 1;
			int sy = 1;
			if( x > x2 )
			{
				sx = -1;
			}
			
			if( y > y2)
			{
				sy = -1;
			}

			bool isBreak = false;

			// The end cell is included because isBreak is set on reaching it and the loop stops
			// only after that pass; x=2 and x2=4 visit 2, 3 and 4.
			for( int X = x; !isBreak; X+=sx)
			{
				if( X == x2)
					isBreak = true;

				bool isBreak2 = false;
				for( int Y = y; !isBreak2; Y+=sy)
				{
					if( Y == y2)
						isBreak2 = true;

					QuadNode curNode = GetQuadNode(X,Y);
					if( curNode == null)
						continue;

					NaviSector finder = curNode.GetCurMySector( orignpos, orignpos2, ref minHitPoint, upVector );

					if( finder != null)
					{
						if(passStage == finder.parentStage)
							continue;
						if( bestNavi == null)
						{
							bestNavi = finder;
							outpos = minHitPoint;
							float dist = (orignpos - minHitPoint).magnitude;
							// Climbable sectors carry a 0.3 distance penalty, so a climbable hit
							// at 1.0 (scored 1.3) loses to a plain sector at 1.2.
							if( finder.IsClimbable() )
							{
								dist += 0.3f;
							}
							
							minDist = dist;
						}else
						{
							
							float dist = (orignpos - minHitPoint).magnitude;
							if( finder.IsClimbable() )
							{
								dist += 0.3f;
							}
							// Strict comparison keeps the earlier cell's sector when two scores
							// tie.
							if( minDist > dist )
							{
								minDist = dist;
								bestNavi = finder;
								outpos = minHitPoint;
							}
						}
					}
				}

			}
			
			return bestNavi;
		}

		// Without the grid, the first stage in list order that reports a hit wins, whether or not
		// it is the nearest.
		for( int i = 0; i < naviStages.Count; i++)
		{
			if( passStage == naviStages[i])
				continue;

			NaviSector finder = naviStages[i].GetCurMySector(orignpos, orignpos2, ref outpos, upVector);
			
			if(finder != null)
				return finder;
		}
		
		return null;
	}

	public bool IsCollideLine(Vector2 orignpos, Vector2 orignpos2, ref Vector2 outpos, NaviStage passStage = null)
	{
		// Returns true at the first stage reporting a collision; outpos holds whatever that stage
		// wrote.
		for( int i = 0; i < naviStages.Count; i++)
		{
			if( passStage == naviStages[i])
				continue;
			
			Vector2 pos1 = orignpos;
			Vector2 pos2 = orignpos2;
			bool finder = naviStages[i].IsCollideLine(pos1, pos2, ref outpos);
			
			if(finder)
				return finder;
		}

		return false;
	}
	
	/////////////////////////////////////////
	/// 4분 트리
	public bool GetIsBuildQuadTree()
	{
		return IsBuildedQuadTree;
	}
	

	public void BuildQuadTree()
	{
		IsBuildedQuadTree = true;
		ClearQuadTree();

		for( int i = 0; i < naviStages.Count; i++)
		{
			// Sector points are relative to their stage, so the stage position is added to place
			// them in world space.
			Vector2 pivot = naviStages[i].transform.position;
			List<NaviSector> sectors = naviStages[i].GetNaviSectors();

			int count = sectors.Count;
			for( int j = 0; j < count; j++)
			{
				NaviSector curSector = sectors[j];

				Vector2 pos1 = curSector.GetPoint1().GetPos() + pivot;
				Vector2 pos2 = curSector.GetPoint2().GetPos() + pivot;
				int x = (int) (pos1.x/NodeSizeX);
				int y = (int) (pos1.y/NodeSizeY);
				int x2 = (int) (pos2.x/NodeSizeX);
				int y2 = (int) (pos2.y/NodeSizeY);

				// Swapping makes both ranges ascending, so the loops below count upward.
				if( x > x2 ) 
				{
					int t = x;
					x = x2;
					x2 = t;
				}

				if( y > y2 ) 
				{
					int t = y;
					y = y2;
					y2 = t;
				}
				
				// The one-cell margin also registers neighbouring cells. A sector from (1,1) to
				// (5,4) spans cells x 0..2 and y 0..0, so it is added to the 5 by 3 = 15 cells
				// from (-1,-1) to (3,1).
				for(int s = x - 1; s <= x2 + 1; s++)
				{
					for(int t = y - 1; t <= y2 + 1; t++)
					{
						QuadNode node = CreateQuadNode(s, t);
						if( node != null)
							node.AddSector(curSector);
					}
				}
			}
		}
	}
	
	public void ClearQuadTree()
	{
		QuadTree.Clear();
	}
	
	/// <summary>
	/// Only the x and y of the position are used, and they are truncated the same way as in the
	/// search.
	/// </summary>
	public QuadNode GetQuadNode( Vector3 pos )
	{
		int x = (int) (pos.x/NodeSizeX);
		int y = (int) (pos.y/NodeSizeY);

		return GetQuadNode(x, y);
	}
	
	public QuadNode GetQuadNode(int x, int y)
	{
		QuadNode retNode = null;
		int key = x + y*VALUE_Y;
		QuadTree.TryGetValue(key, out retNode);

		return retNode;
	}
	
	public QuadNode CreateQuadNode(int x, int y)
	{
		QuadNode retNode = null;
		int key = x + y*VALUE_Y;
		
		// Get-or-create: an existing cell is returned as is, so sectors from several stages
		// accumulate in the same node.
		if(!QuadTree.TryGetValue(key, out retNode))
		{
			retNode = new QuadNode();
			retNode.Init(x, y);
			QuadTree.Add(key, retNode);
		}
		
		return retNode;
	}
}
