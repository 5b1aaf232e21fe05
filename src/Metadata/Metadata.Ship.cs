/*
 * Describes one ship: localized name and explanation, pirate and trap limits and counts, unlock
 * level, grade, and prices. It also holds three stats tagged with a 0.01 factor, a prefab name,
 * spell and skill id lists, and mana. LoadAssetbundle loads the prefab from ship_prefab.unity3d by
 * name and registers it with ShipPool for the given size.
 */
using Enums;
using System.Collections.Generic;
using UnityEngine;

namespace Metadata
{
    public class Ship : Metadata
    {
        [Key] public readonly int Id;
		[Text.TextTableAtt(Enums.TextCategory.Ship, "Id")]public readonly Text Name;
		[Text.TextTableAtt(Enums.TextCategory.ShipExplain, "Id")]public readonly Text Explain;

        public readonly int PiratesLimit;
        public readonly int TrapLimit;

        public readonly int OpenLv;
        public readonly int Grade;
        public readonly int LimitLevel;
		public readonly int Pirates;
		public readonly int Trap;
        public readonly int Gold;
        public readonly int Cash;


        [MultiPly(0.01f)] public readonly float Power;
        [MultiPly(0.01f)] public readonly float Accuracy;
        [MultiPly(0.01f)] public readonly float Impact;

        public readonly int Theme;

        public readonly string Prefab;
        public readonly string Illust;

        public GameObject PrefabShip;

        [List("Spell1", "Spell2", "Spell3")]
        public readonly int[] Spells;
        public readonly int Mana;
        [List("Skill1", "Skill2", "Skill3")]
        public readonly int[] Skills;

        /// <summary>
        /// Prefab must be filled before this runs. The loaded object is kept in PrefabShip, and
        /// size is passed straight to ShipPool.Instance.Add together with false.
        /// </summary>
        internal void LoadAssetbundle(int size)
        {
            PrefabShip = ResourceManagerNew.Instance.Load("ship_prefab.unity3d", Prefab) as GameObject;
            ShipPool.Instance.Add(PrefabShip, size, false);
        }
    }
}
