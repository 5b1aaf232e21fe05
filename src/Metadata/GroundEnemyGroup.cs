/*
 * Ground enemy group rows keyed by Id, each with eight enemy ids, eight matching weapon ids, phase
 * bounds and two bonuses.
 */
namespace Metadata
{
    public class GroundEnemyGroup : Metadata
    {
        [Metadata.Key]
        public readonly int Id;
        /// <summary>
        /// Enemies[0] comes from Enemy01 and pairs with EnemyWeapons[0] from Enemy01Weapon. All
        /// eight columns of each list must be present, because List reads every one.
        /// </summary>
        [Metadata.List(new string[] {
            "Enemy01",
            "Enemy02",
            "Enemy03",
            "Enemy04",
            "Enemy05",
            "Enemy06",
            "Enemy07",
            "Enemy08"})]
        public readonly int[] Enemies;
        [Metadata.List(new string[] {
            "Enemy01Weapon",
            "Enemy02Weapon",
            "Enemy03Weapon",
            "Enemy04Weapon",
            "Enemy05Weapon",
            "Enemy06Weapon",
            "Enemy07Weapon",
            "Enemy08Weapon"})]
        public readonly int[] EnemyWeapons;
        public readonly int MinPhase;
        public readonly int MaxPhase;
        public readonly int ClearBonus;
        public readonly int DamageBonus;

        public GroundEnemyGroup()
        {
        }
    }
}
