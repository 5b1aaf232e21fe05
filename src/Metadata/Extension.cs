/*
 * Extension rows are grouped by Region. CustomLoad appends each loaded row to the static
 * Extensions list for its Region, and ClearExtenstion empties that index. LoadAssetBundle fetches
 * the face sprite and background prefab on demand and caches them in public fields.
 */
namespace Metadata
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using UnityEngine;

    public class Extension : Metadata
    {
        [Metadata.Key]
        public readonly int Id;
        public readonly int Region;
        public readonly int Num;
        public readonly string StageEvent;
        public readonly string StageEventEN;
        public readonly string StageEventJP;
        public readonly string StageEventCN;
        public readonly string StageEventTW;
        public readonly Card Face;
        [Text.TextTableAtt(Enums.TextCategory.RegionEnemy, "MapName")]
        public readonly Text mName;
        public readonly Enums.Region.EnemyType Type;
        public readonly int Grade;
        public readonly int Level;
        public readonly int Gold;
        public readonly int EXP;
        public readonly Card Reward;
        public readonly int LvPlus;
        public readonly int RankPlus;
        public readonly string FaceSprite;
        public readonly int MapObjectLv;
        public Sprite FaceSpriteAsset;
        public readonly string Map;
        public readonly string BackGround;
        public UnityEngine.GameObject BackGroundPrefab;
        public readonly SerialData serialData = new SerialData();
        /// <summary>
        /// Maps a Region to its rows in load order. Rows are appended without a duplicate check, so
        /// loading twice without ClearExtenstion lists each row twice.
        /// </summary>
        public static Dictionary<int, List<Extension>> Extensions = new Dictionary<int, List<Extension>>();

        public Extension()
        {
        }

        public override void CustomLoad(XmlAttributeCollection attributes)
        {
            List<Extension> list;
            if (!Extensions.TryGetValue(this.Region, out list))
            {
                list = new List<Extension>();
                Extensions.Add(this.Region, list);
            }
            list.Add(this);
        }

        public static void ClearExtenstion()
        {
            Extensions.Clear();
        }

        /// <summary>
        /// Loads FaceSprite from coin_illust.unity3d and, unless onlyFace is true, the BackGround
        /// prefab from background_prefab.unity3d. Each is loaded only while its field is null, so a
        /// failed load is tried again on the next call. Passing onlyFace leaves the prefab
        /// untouched.
        /// </summary>
        internal void LoadAssetBundle(bool onlyFace = false)
        {
            if ((FaceSpriteAsset == null))
            {
                FaceSpriteAsset = ResourceManagerNew.Instance.Load<Sprite>(("coin_illust.unity3d"), (this.FaceSprite));
            }
            if (onlyFace)
            {
                return;
            }
            if ((BackGroundPrefab == null))
            {
                BackGroundPrefab = (ResourceManagerNew.Instance.Load("background_prefab.unity3d", this.BackGround)) as GameObject;
            }
        }

        /// <summary>
        /// Holds Map as a global SerialData.Ship, kept apart from the row's Map string.
        /// </summary>
        public class SerialData
        {
            public global::SerialData.Ship Map;

            public SerialData()
            {
            }
        }
    }
}
