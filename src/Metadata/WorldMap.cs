/*
 * Table row for one world map area keyed by Num; RegionName is filled while loading from the
 * Region column, and BundleSeaPrefab starts null.
 */
using UnityEngine;

namespace Metadata
{
	public class WorldMap : Metadata
	{
		public readonly int Region;
		[Key] public readonly int Num;
		public readonly int BattleBackGroundID;
		public readonly int WorldmapBackGround;
		public readonly int EnemyMinLv;
		public readonly int EnemyMaxLv;
		public readonly string SeaPrefab;
		public readonly Text mName;
		[Text.TextTableAtt(Enums.TextCategory.RegionName, "Region")]
		public readonly Text RegionName;
		public GameObject BundleSeaPrefab = null;
	}
}
