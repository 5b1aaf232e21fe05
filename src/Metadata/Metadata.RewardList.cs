/*
 * Holds three reward cards, each with its own level column, keyed by Id.
 */
using Enums;

namespace Metadata
{
	public class RewardList : Metadata
	{
        [Key] public readonly int Id;

        public readonly Card Reward1;
        public readonly Card Reward2;
        public readonly Card Reward3;

		public readonly int Reward1Lv;
		public readonly int Reward2Lv;
		public readonly int Reward3Lv;

		public RewardList()
		{
		}
	}
}
