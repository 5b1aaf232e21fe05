/*
 * Pairs two character ids, each with one talk id and one animation name, and adds a
 * RelationCharType state.
 */
using static Enums.Pirate;

namespace Metadata
{
    public class RelationChar : Metadata
    {
        [Key] public readonly int Id;

        public readonly int Char1;
        public readonly int Char2;

        public readonly int Talk1;
        public readonly int Talk2;

        public readonly string Ani1;
        public readonly string Ani2;

        public readonly RelationCharType State;

        public RelationChar() { }
    }
}
