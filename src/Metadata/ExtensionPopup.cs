/*
 * Extension popup rows keyed by Id; as they load, the static MinLv and MaxLv track the lowest and
 * highest Lv seen.
 */
namespace Metadata
{
    using System;
    using System.Xml;
    using UnityEngine;

    public class ExtensionPopup : Metadata
    {
        [Metadata.Key]
        public readonly int Id;
        public readonly int Lv;
        public readonly int Text;
        [Text.TextTableAtt(Enums.TextCategory.Extension, "Text")]
        public readonly Text TextMeta;
        public readonly Enums.ExtensionPopupType Type;
        public static int MinLv = -1;
        public static int MaxLv = 0;

        public ExtensionPopup()
        {
        }

        public override void CustomLoad(XmlAttributeCollection attributes)
        {
            // -1 marks that no row has loaded yet, so the first row sets MinLv outright; rows at
            // Lv 3, 1 and 5 end with MinLv 1 and MaxLv 5.
            MinLv = ((MinLv != -1) ? Mathf.Min(MinLv, this.Lv) : this.Lv);
            MaxLv = Mathf.Max(MaxLv, this.Lv);
        }
    }
}
