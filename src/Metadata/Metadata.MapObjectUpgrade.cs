/*
 * Holds one upgrade step for a map object. As each row loads, it is filed into a static map keyed
 * by ObjectId, so all steps of one object can be found together. ClearMapObjUpgrade empties that
 * map.
 */
using System.Collections.Generic;
using System.Xml;

namespace Metadata
{
    public class MapObjectUpgrade : Metadata
    {
        [Key] public readonly int Id;

        public readonly int ObjectId;
        public readonly int Lv;
        public readonly int OpenLv;

        public readonly int Text;
        public readonly int Gold;
        public readonly int MagicBeer;
        public readonly int CoolTime;

        public MapObjectUpgrade()
        {
        }

        public static Dictionary<int, List<MapObjectUpgrade>> MapObjUpgrades = new Dictionary<int, List<MapObjectUpgrade>>();

        /// <summary>
        /// The first row for an ObjectId creates its list, and later rows append in load order.
        /// Loading the same table again without calling ClearMapObjUpgrade adds every row a second
        /// time.
        /// </summary>
        public override void CustomLoad(XmlAttributeCollection attributes)
        {
            List<MapObjectUpgrade> pList;
            if (MapObjUpgrades.TryGetValue(this.ObjectId, out pList) == false)
            {
                pList = new List<MapObjectUpgrade>();
                MapObjUpgrades.Add(this.ObjectId, pList);
            }
            pList.Add(this);
        }



        public static void ClearMapObjUpgrade()
        {
            MapObjUpgrades.Clear();
        }
    }
}
