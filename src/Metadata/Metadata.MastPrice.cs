/*
 * Holds one mast price row with its type, prefab name and level limit. A nested Resources object
 * holds three effect GameObjects.
 */
using System;
using UnityEngine;

namespace Metadata
{
    public class MastPrice : Metadata
    {
        [Key]
        public readonly int Id;
        public readonly Enums.ShipObj.MastType Type;

        public readonly string Prefab;
        public readonly int LimitLevel;

        public readonly Resources resources;		

		public MastPrice()
		{
		}

        public class Resources
        {
            public GameObject CasterEffect;
            public GameObject TargetEffect;
            public GameObject EffectPack;
        }
    }
}
