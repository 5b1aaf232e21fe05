/*
 * Describes one plunder NPC: its treasure, a map name text, level and rank bonuses, and map and
 * background names. A SerialData holder keeps its ship map data. Its fields mirror Plunder but
 * have no time value and no treasure bounds.
 */
using UnityEngine;

namespace Metadata
{
    public class PlunderNpc :Metadata
	{
        [Key] public readonly int Id;

        public readonly int Treasure;

        [Text.TextTableAtt(Enums.TextCategory.RegionEnemy, "MapName")]
        public readonly Text mName;

        public readonly int LvPlus;
        public readonly int RankPlus;

        public readonly int MapObjectLv;

        public readonly int UserLv;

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
