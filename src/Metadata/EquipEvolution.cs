/*
 * Table row keyed by Rank giving Evolution and Gold, plus four multipliers for weapon and armor HP
 * and attack; each is scaled by 0.01 on load, so 150 becomes 1.5.
 */
namespace Metadata
{
    public class EquipEvolution : Metadata
    {
        [Metadata.Key]
        public readonly int Rank;
        public readonly int Evolution;
        public readonly int Gold;
        [Metadata.MultiPly(0.01f)]
        public readonly float WeaponHp;
        [Metadata.MultiPly(0.01f)]
        public readonly float WeaponAttack;
        [Metadata.MultiPly(0.01f)]
        public readonly float ArmorHp;
        [Metadata.MultiPly(0.01f)]
        public readonly float ArmorAttack;

        public EquipEvolution()
        {
        }
    }
}
