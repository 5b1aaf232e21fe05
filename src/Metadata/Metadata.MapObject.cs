/*
 * Describes one map object row: localized name and explanation, effect and Spine asset names with
 * fields for the loaded prefabs and skeleton data, level gates, a type, and a count with its
 * growth rate. It also carries two groups of ten value columns. After the row's fields are filled,
 * CustomLoad turns the ten raw upgrade integers into the float list ValuesUp by scaling each by
 * 0.01.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Enums;
using static Enums.MapObj;
using static ResourceManagerNew;
using Spine.Unity;
using UnityEngine;

namespace Metadata
{
    public class MapObject : Metadata
    {
        [Key] public readonly int Id;

        [Text.TextTableAtt(Enums.TextCategory.MapObj, "Id")]
        public readonly Text Name;

        [Text.TextTableAtt(Enums.TextCategory.MapObjExplain, "Id")]
        public readonly Text Explain;

        public readonly string Effect1;
        public readonly string Effect2;
        public readonly string Effect3;
        public readonly string Spine;
        public readonly string Spine2;

        public readonly string UIImage;

        [ResourceManagerNew.AssetBundle("effect.unity3d", "Effect1", true, 1)]
        public GameObject Effect1Prefab;

        [ResourceManagerNew.AssetBundle("effect.unity3d", "Effect2", true, 1)]
        public GameObject Effect2Prefab;

        [ResourceManagerNew.AssetBundle("effect.unity3d", "Effect3", true, 1)]
        public GameObject Effect3Prefab;

        public SkeletonDataAsset SkeletonData;
        public SkeletonDataAsset SkeletonData2;

        /// <summary>
        /// 시설 잠그기
        /// </summary>
        public readonly int OpenLv;
        
        /// <summary>
        /// 시설
        /// </summary>
        [TypeSpace(Constants.Path.Collection.MapObj)]
        public readonly Type Type;

        public readonly int Count;
        
        [MultiPly(0.01f)]
        public readonly float CountUp;

        [List("Value1", "Value2", "Value3", "Value4", "Value5", "Value6", "Value7", "Value8", "Value9", "Value10")]
        public readonly int[] Values;

        /// <summary>
        /// Raw integer column values; ValuesUp holds the same entries scaled by 0.01, in the same
        /// order.
        /// </summary>
        [List("Value1Up", "Value2Up", "Value3Up", "Value4Up", "Value5Up", "Value6Up", "Value7Up", "Value8Up", "Value9Up", "Value10Up")]
        public readonly int[] ValuesUpTemp;

        /// <summary>
        /// Built by CustomLoad in the order of ValuesUpTemp, so a raw 150 becomes 1.5f. Each load
        /// replaces it with a new list instead of appending to the old one.
        /// </summary>
        public List<float> ValuesUp;

        public readonly string UpgradeIcon1;
        public readonly int UpgradeValue1;
        public readonly string UpgradeIcon2;
        public readonly int UpgradeValue2;


        public Sprite UIImageSprite;

        public readonly DisposeType Dispose;
        
        internal string TypeName;

        public MapObject()
        {
        }

        /// <summary>
        /// The XML attributes are not read here. ValuesUpTemp must already be filled when this
        /// runs, since the loop walks that array.
        /// </summary>
        public override void CustomLoad(XmlAttributeCollection attributes)
        {
            ValuesUp = new List<float>();
            foreach (var temp in ValuesUpTemp)
            {
                ValuesUp.Add(temp * 0.01f);
            }
        }
    }
}
