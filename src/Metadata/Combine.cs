/*
 * Table row keyed by Rank giving Material, Gold and NextRankPER integer values.
 */
namespace Metadata
{
    public class Combine : Metadata
    {
        [Metadata.Key]
        public readonly int Rank;
        public readonly int Material;
        public readonly int Gold;
        public readonly int NextRankPER;

        public Combine()
        {
        }
    }
}
