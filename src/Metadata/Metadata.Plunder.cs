/*
 * Describes one plunder stage: a starting treasure and its minimum and maximum, a time value,
 * level requirements and bonuses, and a map name text. It also holds map and background names and
 * a SerialData holder for the map's ship data. The attribute on BackGroundPrefab refers to the
 * BackGround name column.
 */
using UnityEngine;

namespace Metadata
{
    public class Plunder : Metadata
    {
        [Key] public readonly int Id;
        public readonly int StartTreasure;
        public readonly int MinTreasure;
        public readonly int MaxTreasure;
        public readonly int Time;

        public readonly int UserLv;

        [Text.TextTableAtt(Enums.TextCategory.RegionEnemy, "MapName")]public readonly Text mName;

        public readonly int LvPlus;
        public readonly int RankPlus;
        public readonly int MapObjectLv;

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
