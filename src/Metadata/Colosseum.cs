/*
 * Colosseum rows pair win and lose points and a Promotion score with five reward cards, and
 * GetGradeByScore maps a score to one row.
 */
namespace Metadata
{
    using System.Collections;

    public class Colosseum : Metadata
    {
        [Metadata.Key]
        public readonly int Id;
        public readonly int Winpoint;
        public readonly int Losepoint;
        public readonly int Promotion;
        [ResourceManagerNew.LoadResource]
        public readonly Card Reward_0;
        [ResourceManagerNew.LoadResource]
        public readonly Card Reward_1;
        [ResourceManagerNew.LoadResource]
        public readonly Card Reward_2;
        [ResourceManagerNew.LoadResource]
        public readonly Card Reward_3;
        [ResourceManagerNew.LoadResource]
        public readonly Card Reward_4;

        public Colosseum()
        {
        }

        /// <summary>
        /// Returns the last row, in table order, whose Promotion does not exceed score, stopping at
        /// the first row above it; rows are expected in ascending Promotion. With Promotion 0, 100,
        /// 300 and score 150, it returns the 100 row. A score below the first Promotion returns the
        /// first row, and an empty table returns null.
        /// </summary>
        public static Colosseum GetGradeByScore(int score)
        {
            ArrayList metadatas = TableDataManager.GetMetadatas<Colosseum>();
            Colosseum colosseum = null;
            foreach (Colosseum current in metadatas)
            {
                if ((colosseum == null))
                {
                    colosseum = current;
                }
                if ((current.Promotion > score))
                {
                    return colosseum;
                }
                colosseum = current;
            }
            return colosseum;
        }
    }
}
