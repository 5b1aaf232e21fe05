/*
 * Holds one NPC talk line: the NPC id, a PER value, a text id with its localized text, a talk type
 * and the MinLV to MaxLV level range.
 */
using Enums;
using static Enums.Pirate;
using System;

namespace Metadata
{
    public class TalkNPC : Metadata
    {
        [Key] public readonly int ID;
        public readonly int NPC_ID;
        public readonly int PER;
        public readonly int TextID;
        [Text.TextTableAtt(Enums.TextCategory.NPC, "TextID")]
        public readonly Text Text;
        public readonly NPCTalkType Type;
        public readonly int MinLV;
        public readonly int MaxLV;

        public TalkNPC() { }
    }
}
