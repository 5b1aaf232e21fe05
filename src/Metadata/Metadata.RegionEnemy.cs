/*
 * Describes one enemy stage in a region: its main character card, localized map and region names,
 * a reward list, and its type and figure. It also holds level, gold, experience and star values,
 * per-language stage event strings, and map and background assets. The Region column feeds both
 * the Region number and the RegionName text lookup, while mName reads the MapName column.
 */
using Enums;
using Enums.Region;
using System;
using UnityEngine;

namespace Metadata
{
	/// <summary>
	/// 한 region에 여러 stage가 있을 수 있으리라는 가정을 했으므로
	/// ID, Region, mName의 스펠링을 유의해서 확인
	/// </summary>
	public class RegionEnemy : Metadata
	{
		[Key] public readonly int Id;
		public readonly int Region;
		public readonly int ExpeditionRegion;

		public readonly Card MainChar;
        [Text.TextTableAtt(Enums.TextCategory.RegionEnemy, "MapName")]public readonly Text mName;
        [Text.TextTableAtt(Enums.TextCategory.RegionName, "Region")]public readonly Text RegionName;

		public readonly RewardList RewardList;

		public readonly EnemyType Type;

		public readonly FigureType Figure;

		public readonly int Level;

		public readonly int PER;

		public readonly int Gold;

		public readonly int Reward;

		public readonly int Grade;

		public readonly int EXP;

        /// <summary>
        /// StageEvent has no language suffix, while the others end in EN, JP, CN and TW. Nothing in
        /// this class chooses among them.
        /// </summary>
        public readonly string StageEvent;
        public readonly string StageEventEN;
        public readonly string StageEventJP;
        public readonly string StageEventCN;
        public readonly string StageEventTW;

		public readonly int LvPlus;

		public readonly int RankPlus;

		public readonly int MapObjectLv;



		public readonly int Star1;
		public readonly int Star2;
		public readonly int Star3;

		public readonly string Map;

		public readonly string BackGround;

		public readonly SerialData serialData = new SerialData();

		[ResourceManagerNew.AssetBundle("background_prefab.unity3d", "BackGround", true, 1)]
		public GameObject BackGroundPrefab;

		public class SerialData
		{
			public global::SerialData.Ship Map;
		}
	}
}
