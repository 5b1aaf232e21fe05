/*
 * Text table whose TXT entries are checked against input. IsFiltedText returns false and shows a
 * warning popup when the text contains any entry as a case-sensitive substring, and returns true
 * otherwise.
 */
using System;
using System.Linq;

namespace Metadata
{
    using UnityEngine;
    using UI;
    public class Akarolls : Metadata
    {
        
        [Key]
        public readonly int ID;
        public readonly string TXT;

        public static bool IsFiltedText(string text)
        { 
            var metas = TableDataManager.GetMetadatas<Akarolls>();
            for (int i = 0; i < metas.Count; i++)
            {
                if(text.Contains((metas[i] as Akarolls).TXT ) == true)
                {
                    var popup = UIManager.Instance.Create<UIPopup>().Init(UIPopup.PopupStyle.CommonOk);
                    popup.SetText(0, Enums.TextCategory.System, UIText.KeyType.WarningNotAllow);
                    // Stops at the first match, so only one popup appears.
                    return false;
                }
            }
            return true;
        }
    }
}
