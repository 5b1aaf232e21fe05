/*
 * Logbook chapter rows share a book Id with their Logbook and are told apart by Chapter.
 * CustomLoad builds the composite (Id, Chapter) key. Each row also holds position and zoom values,
 * ship names, two missions and linked assets.
 */
namespace Metadata
{
    using System.Collections.Generic;
    using System.Reflection;
    using System.Xml;
    using UnityEngine;

    public class LogbookChapter : Metadata
    {
        /// <summary>
        /// Not unique on its own: several chapters carry the same book Id, which Logbook.PostLoad
        /// matches.
        /// </summary>
        public readonly int Id;
        public readonly int Chapter;
        public readonly string StageEvent;
        public readonly float Xpos;
        public readonly float Ypos;
        /// <summary>
        /// Zoom is scaled by 0.01 on load, while Xpos and Ypos are kept as stored.
        /// </summary>
        [Metadata.MultiPly(0.01f)]
        public readonly float Zoom;
        public readonly string Background;
        [ResourceManagerNew.AssetBundle("background_prefab.unity3d", "Background", true, 1)]
        public GameObject BackGroundPrefab;
        public readonly string PlayerShip;
        public readonly int PlayerShipStatLv;
        public readonly string EnemyShip;
        public readonly string EnemyShipHard;
        public readonly string Image;
        /// <summary>
        /// Mission1 and Mission2 each have matching Value, Text and Reward columns.
        /// </summary>
        public readonly int Mission1;
        public readonly int Mission2;
        public readonly int Mission1Value;
        public readonly int Mission2Value;
        public readonly int Mission1Text;
        public readonly int Mission2Text;
        public readonly int Mission1Reward;
        public readonly int Mission2Reward;
        [Text.TextTableAtt(Enums.TextCategory.ChapterName, "ChapterName")]
        public readonly Text Name;
        [ResourceManagerNew.AssetBundle("data_event.unity3d", "StageEvent", true, 1)]
        public TextAsset StageEventText;
        [Metadata.Key]
        public readonly KeyValuePair<int, int> key = new KeyValuePair<int, int>();
        public readonly SerialData serialData = new SerialData();

        public LogbookChapter()
        {
        }

        public override void CustomLoad(XmlAttributeCollection attributes)
        {
            // Reflection is needed because the field is readonly.
            base.GetType().GetField("key").SetValue(this, new KeyValuePair<int, int>(this.Id, this.Chapter));
        }

        /// <summary>
        /// Holds three global SerialData.Ship objects, one for each of the PlayerShip, EnemyShip
        /// and EnemyShipHard strings.
        /// </summary>
        public class SerialData
        {
            public global::SerialData.Ship PlayerShip;
            public global::SerialData.Ship EnemyShip;
            public global::SerialData.Ship EnemyShipHard;

            public SerialData()
            {
            }
        }
    }
}
