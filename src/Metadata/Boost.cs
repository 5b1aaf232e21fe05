/*
 * Table row keyed by Id holding four plain integer values: Gold, Cash, Amount and Honor.
 */
namespace Metadata
{
    public class Boost : Metadata
    {
        [Metadata.Key]
        public readonly int Id;
        public readonly int Gold;
        public readonly int Cash;
        public readonly int Amount;
        public readonly int Honor;

        public Boost()
        {
        }
    }
}
