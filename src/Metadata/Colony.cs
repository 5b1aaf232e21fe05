/*
 * Table row keyed by Id with three integer columns: Region, ColonyGroup and RegionName.
 */
namespace Metadata
{
    public class Colony : Metadata
    {
        [Metadata.Key]
        public readonly int Id;
        public readonly int Region;
        public readonly int ColonyGroup;
        public readonly int RegionName;

        public Colony()
        {
        }
    }
}
