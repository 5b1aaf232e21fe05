/*
 * Holds one pirate coin shop row that lists five boost ids in separate columns, keyed by ID.
 */
namespace Metadata
{
    public class PirateCoinShop : Metadata
    {
        [Key]
        public readonly int ID;
        public readonly int BoostID1;
        public readonly int BoostID2;
        public readonly int BoostID3;
        public readonly int BoostID4;
        public readonly int BoostID5;

        public PirateCoinShop()
        {
        }
    }
}
