/*
 * Maps one map object Id to another through the Idchange column.
 */
namespace Metadata
{
    public class MapObjectchange : Metadata
    {
        [Key] public readonly int Id;
        public readonly int Idchange;

        public MapObjectchange()
        {
        }
    }
}
