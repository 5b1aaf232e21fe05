using System;
using System.Collections.Generic;

namespace Util.AStar
{
	/// <summary>
	/// A reusable path-finding buffer, handed out and taken back by AStarManager: the open and
	/// closed sectors, the cost to reach each sector and the sector it was reached from.
	/// </summary>
	[Serializable]
	public class SAStarData
	{
		public List<NaviSector> Open = new List<NaviSector>();
		public List<NaviSector> Closed = new List<NaviSector>();
		public Dictionary<NaviSector, float> Cost = new Dictionary<NaviSector, float>();
		public Dictionary<NaviSector, NaviSector> Parent = new Dictionary<NaviSector, NaviSector>();

		public void Clear()
		{
			Open.Clear();
			Closed.Clear();
			Cost.Clear();
			Parent.Clear();
		}
	}
}
