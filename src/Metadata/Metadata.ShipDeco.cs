/*
 * Describes one ship decoration: prefab name, whether it can be bought, unlock level, dispose
 * type, currency, price and a maximum. Name has an internal setter, so other code in the assembly
 * fills it.
 */
using static Enums.Common;
using static Enums.MapObj;
using UnityEngine;

namespace Metadata
{ 
    public class ShipDeco : Metadata
    {
        [Key] public readonly int Id;
        public string Name
        {
            get; internal set;
        }

        public readonly string Prefab;
        public readonly bool Buy;
        public readonly int OpenLv;

        public readonly DisposeType Dispose;

        public readonly Currency Currency;
        public readonly int Price;
        public readonly int Max;
    }
}
