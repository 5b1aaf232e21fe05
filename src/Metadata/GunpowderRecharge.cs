/*
 * Table row keyed by Id giving a Gold value.
 */
namespace Metadata
{
    public class GunpowderRecharge : Metadata
    {
        [Metadata.Key]
        public readonly int Id;
        public readonly int Gold;

        public GunpowderRecharge()
        {
        }
    }
}
