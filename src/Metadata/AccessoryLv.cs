/*
 * Accessory level table row giving attack and hp for a stance at a level. Each loaded row builds
 * its stance-and-level key and raises the shared MaxLv.
 */
using UnityEngine;
using System;
using UI;
using static Enums.CardMeta;
using Schema.Data;
using System.Xml;


namespace Metadata
{
    public class AccessoryLv : Metadata
    {
        [Metadata.Key]
        public readonly AccessoryLv.Key key;
        public readonly Enums.CardMeta.Stance Type;
        public readonly int Lv;
        [MultiPly(0.01f)]
        public readonly float Attack;
        [MultiPly(0.01f)]
        public readonly float Hp;
        /// <summary>
        /// Largest Lv among the loaded rows, which Item.RefreshStat uses to clamp accessory levels.
        /// Starts at 0 and only grows.
        /// </summary>
        public static int MaxLv = 0;
        public override void CustomLoad(XmlAttributeCollection attributes)
        {
            // key is readonly, so it is set through reflection once Type and Lv hold their loaded
            // values.
            this.GetType().GetField("key").SetValue(this, new AccessoryLv.Key(Type, Lv));
            MaxLv = Mathf.Max(MaxLv, Lv);
        }

        public struct Key
        {
            public readonly Enums.CardMeta.Stance Type;
            public readonly int Level;

            public Key(Enums.CardMeta.Stance type, int level)
            {
                Type = type;
                Level = level;
            }
        }
    }
}
