/*
 * Holds one mast configuration row: its prefab name, MastType and a count, keyed by Id.
 */
using static Enums.ShipObj;
using System;
using UnityEngine;

namespace Metadata
{
    public class MastConfig : Metadata
    {
        [Key] public readonly int Id;
        public readonly string Prefab;
        public readonly MastType Type;
        public readonly int Count;

        public MastConfig()
        {
        }
    }
}
