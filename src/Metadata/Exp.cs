/*
 * Table row keyed by Lv giving Total and Point integer values.
 */
namespace Metadata
{
    public class Exp : Metadata
    {
        [Metadata.Key]
        public readonly int Lv;
        public readonly int Total;
        public readonly int Point;

        public Exp()
        {
        }
    }
}
