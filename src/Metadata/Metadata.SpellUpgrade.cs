/*
 * Holds one spell upgrade step and, as each row loads, appends it to a static list keyed by the
 * Spell column. ClearSpellUpgrade empties that map.
 */
using System.Collections.Generic;

namespace Metadata
{
    public class SpellUpgrade : Metadata
    {
        [Key] public readonly int Id;
        public readonly int Spell;
        public readonly int Lv;

        public readonly int Text;
        public readonly int Gold;
        public readonly int MagicBeer;
        public readonly int CoolTime;
        public readonly int OpenLv;

        public SpellUpgrade()
        {
        }

        public static Dictionary<int, List<SpellUpgrade>> SpellUpgrades = new Dictionary<int, List<SpellUpgrade>>();

        
        /// <summary>
        /// Rows keep their load order within each spell's list, and loading again without clearing
        /// adds every row a second time.
        /// </summary>
        public override void CustomLoad(System.Xml.XmlAttributeCollection attributes)
        {
            List<SpellUpgrade> pList;
            if (SpellUpgrades.TryGetValue(this.Spell, out pList) == false)
            {
                pList = new List<SpellUpgrade>();
                SpellUpgrades.Add(this.Spell, pList);
            }
            pList.Add(this);
        }


        public static void ClearSpellUpgrade()
        {
            SpellUpgrades.Clear();
        }
    }
}
