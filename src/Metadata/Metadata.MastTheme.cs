/*
 * Describes one mast theme. It names the mast, yard and flag yard pieces in short, middle and
 * large sizes, plus a watch tower mast. It also holds an unlock level and gold and cash prices.
 */
using UnityEngine;

namespace Metadata
{
    public class MastTheme : Metadata
    {
        [Key] public readonly int Id;
        public readonly string Mast_Short;
        public readonly string Mast_Middle;
        public readonly string Mast_Large;
        public readonly string Mast_WatchTower;

        public readonly string Yard_Short;
        public readonly string Yard_Middle;
        public readonly string Yard_Large;

        public readonly string FlagYard_Short;
        public readonly string FlagYard_Middle;
        public readonly string FlagYard_Large;

        public readonly int OpenLv;
        public readonly int Gold;
        public readonly int Cash;

        /// <summary>
        /// Each prefab field pairs with the string field of the same name without the Prefab
        /// suffix. Nothing in this class fills these fields.
        /// </summary>
        public GameObject Mast_ShortPrefab;
        public GameObject Mast_MiddlePrefab;
        public GameObject Mast_LargePrefab;
        public GameObject Mast_WatchTowerPrefab;

        public GameObject Yard_ShortPrefab;
        public GameObject Yard_MiddlePrefab;
        public GameObject Yard_LargePrefab;

        public GameObject FlagYard_ShortPrefab;
        public GameObject FlagYard_MiddlePrefab;
        public GameObject FlagYard_LargePrefab;
    }
}
