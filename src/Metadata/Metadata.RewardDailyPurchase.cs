/*
 * Holds the reward card for one purchase day, keyed by Day and declared with a load attribute that
 * names card_resource.unity3d.
 */
using static ResourceManagerNew;

namespace Metadata
{
    public class RewardDailyPurchase : Metadata
    {
        [Key] public readonly int Day;
        [LoadResource(ResourceSourceType.BundleNew, "card_resource.unity3d", "Card", 2)]
        public readonly Card Reward;

		public RewardDailyPurchase()
		{
		}
    }
}
