/*
 * Describes one spell level with an icon, three effects with prefab fields, an unlock level, mana,
 * a type, ten values and ten upgrade values. CustomLoad scales the upgrade values into ValuesUp
 * and registers each row in a static map from spell type to level. GetMetadata reads that map and
 * Clear empties it.
 */
using System;
using System.Collections.Generic;
using static ResourceManagerNew;
using UnityEngine;

namespace Metadata
{
	public class Spell : Metadata
	{
		[Key] public readonly int Id;

		public readonly int Lv;

		public readonly string Icon;
		
		[ResourceManagerNew.AssetBundle("coin_illust.unity3d", "Icon", true, 1)]
		public UnityEngine.Sprite IconImgSprite;

		public readonly string Effect1;
		public readonly string Effect2;
		public readonly string Effect3;

		public readonly int OpenLv;

		public readonly int Mana;
		public readonly global::Spell.Type Type;

		[ResourceManagerNew.AssetBundle("effect.unity3d", "Effect1", true, 3)]
		public GameObject Effect1Prefab;

		[ResourceManagerNew.AssetBundle("effect.unity3d", "Effect2", true, 3)]
		public GameObject Effect2Prefab;

		[ResourceManagerNew.AssetBundle("effect.unity3d", "Effect3", true, 3)]
		public GameObject Effect3Prefab;

		[List("Value1", "Value2", "Value3", "Value4", "Value5", "Value6", "Value7", "Value8", "Value9", "Value10")]
		public readonly int[] Values;
		[List("Value1Up", "Value2Up", "Value3Up", "Value4Up", "Value5Up", "Value6Up", "Value7Up", "Value8Up", "Value9Up", "Value10Up")]
		public readonly int[] ValuesUpTemp;

		public List<float> ValuesUp;

		public readonly string UpgradeIcon1;
		public readonly int UpgradeValue1;
		public readonly string UpgradeIcon2;
		public readonly int UpgradeValue2;

		public Spell() { }

		/// <summary>
		/// Shared by all rows. Rows enter only through CustomLoad, though GetMetadata may add empty
		/// maps for new types.
		/// </summary>
		private static Dictionary<global::Spell.Type, Dictionary<int, Spell>> spells = new Dictionary<global::Spell.Type, Dictionary<int, Spell>>();

		public static void Clear()
		{
			spells.Clear();
		}

		public override void CustomLoad(System.Xml.XmlAttributeCollection attributes)
		{
			ValuesUp = new List<float>();
			foreach (var temp in ValuesUpTemp)
			{
				ValuesUp.Add(temp * 0.01f);
			}
            Dictionary<int, Spell> pMap = null;
            if (spells.TryGetValue(Type, out pMap) == false)
            {
                pMap = new Dictionary<int, Spell>();
                spells.Add(Type, pMap);
            }
            // Removing first lets a later row with the same type and level replace the earlier
            // one, instead of making Add throw.
            pMap.Remove(Lv);
            pMap.Add(Lv, this);
		}

		/// <summary>
		/// Returns null when no row matches. A type not yet seen also gets an empty map added,
		/// which later CustomLoad calls for that type reuse. Example: after type A levels 1 and 2
		/// are loaded, asking for A level 3 returns null.
		/// </summary>
		public static Spell GetMetadata(global::Spell.Type type, int lv)
		{
			Spell pSpell = null;
			Dictionary<int, Spell> pMap = null;
			if (spells.TryGetValue(type, out pMap) == false)
			{
				pMap = new Dictionary<int, Spell>();
				spells.Add(type, pMap);
			}
			if (pMap.TryGetValue(lv, out pSpell) == false)
				return null;
			return pSpell;
		}
	}
}
