/*
 * Table row describing an NPC appearance: which NPC_ID appears, its level range, AI type and rate,
 * keyed by ID.
 */
using UnityEngine;
using UI;
using static Enums.CardMeta;


namespace Metadata
{
    public class AppearNPC : Metadata
    {
        [Key]
        public readonly int ID;
        public readonly int NPC_ID;
        public readonly int Appear_MinLV;
        public readonly int Appear_MaxLV;
        public readonly int Appear_dummy;
        public readonly Enums.CardMeta.AI AI_Type;
        public readonly int Rate;
    }
}
