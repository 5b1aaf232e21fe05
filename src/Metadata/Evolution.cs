/*
 * Table row keyed by Rank giving Material and Gold integer values.
 */
namespace Metadata
{
    public class Evolution : Metadata
    {
        [Metadata.Key]
        public readonly int Rank;
        public readonly int Material;
        public readonly int Gold;

        public Evolution()
        {
        }
    }
}
