using System;

namespace Util.AStar
{
	/// <summary>
	/// A reusable path-finding buffer, handed out and taken back by AStarManager.
	/// </summary>
	[Serializable]
	public class SAStarData
	{
	}
}
