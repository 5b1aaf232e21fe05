/*
 * Equipment level rows are keyed by a composite of card type and level built in CustomLoad.
 * CustomLoad also records in the static MaxLvs the highest level seen for each card type.
 */
namespace Metadata
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Xml;
    using UnityEngine;

    public class EquipmentLv : Metadata
    {
        public readonly int Lv;
        [Metadata.MultiPly(0.01f)]
        public readonly float Hp;
        [Metadata.MultiPly(0.01f)]
        public readonly float Attack;
        public readonly int ScrollCount;
        public readonly int Gold;
        public readonly int Cash;
        public readonly int PER;
        [Metadata.Key]
        public readonly Key key = new Key();
        public readonly Enums.CardMeta.CardType Type = Enums.CardMeta.CardType.Unknown;
        public static SortedList<Enums.CardMeta.CardType, int> MaxLvs = new SortedList<Enums.CardMeta.CardType, int>();

        public EquipmentLv()
        {
        }

        /// <summary>
        /// Replaces the readonly key through reflection, since it cannot be assigned outside a
        /// constructor, then raises MaxLvs for this Type. Rows at Lv 1, 5 and 3 of one type leave
        /// 5. Each entry starts at 0, so negative levels never lower it.
        /// </summary>
        public override void CustomLoad(XmlAttributeCollection attributes)
        {
            base.GetType().GetField("key").SetValue(this, new Key(this.Type, this.Lv));
            if ((MaxLvs.ContainsKey(this.Type) == false))
            {
                MaxLvs.Add(this.Type, 0);
            }
            MaxLvs[this.Type] = Mathf.Max(MaxLvs[this.Type], this.Lv);
        }

        /// <summary>
        /// Composite key pairing a card type with a level; both parts are fixed at construction.
        /// </summary>
        public struct Key
        {
            public readonly Enums.CardMeta.CardType Category;
            public readonly int level;

            public Key(Enums.CardMeta.CardType category, int lv)
            {
                this.Category = category;
                this.level = lv;
            }

        }
    }
}
