/*
 * Table row keyed by Id giving a Charge amount for an in-game Situation.
 */
namespace Metadata
{
    public class Gunpowder : Metadata
    {
        [Metadata.Key]
        public readonly int Id;
        public readonly Enums.Ingame.Situation Situation;
        public readonly int Charge;

        public Gunpowder()
        {
        }
    }
}
