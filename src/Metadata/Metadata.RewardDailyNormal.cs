/*
 * Holds one daily reward row with seven reward cards, Reward1 to Reward7, each declared with the
 * same load attribute.
 */
namespace Metadata
{
    public class RewardDailyNormal : Metadata
    {
        [Key] public readonly int Id;

        /// <summary>
        /// All seven attributes name the same bundle, card_resource.unity3d, the same Card argument
        /// and the value 2. Unlike the pack rows, they leave out the -1 and 3 arguments.
        /// </summary>
        [ResourceManagerNew.LoadResource(ResourceManagerNew.ResourceSourceType.BundleNew, "card_resource.unity3d", "Card", 2)]
        public readonly Card Reward1;

        [ResourceManagerNew.LoadResource(ResourceManagerNew.ResourceSourceType.BundleNew, "card_resource.unity3d", "Card", 2)]
        public readonly Card Reward2;

        [ResourceManagerNew.LoadResource(ResourceManagerNew.ResourceSourceType.BundleNew, "card_resource.unity3d", "Card", 2)]
        public readonly Card Reward3;

        [ResourceManagerNew.LoadResource(ResourceManagerNew.ResourceSourceType.BundleNew, "card_resource.unity3d", "Card", 2)]
        public readonly Card Reward4;

        [ResourceManagerNew.LoadResource(ResourceManagerNew.ResourceSourceType.BundleNew, "card_resource.unity3d", "Card", 2)]
        public readonly Card Reward5;

        [ResourceManagerNew.LoadResource(ResourceManagerNew.ResourceSourceType.BundleNew, "card_resource.unity3d", "Card", 2)]
        public readonly Card Reward6;

        [ResourceManagerNew.LoadResource(ResourceManagerNew.ResourceSourceType.BundleNew, "card_resource.unity3d", "Card", 2)]
        public readonly Card Reward7;

        public RewardDailyNormal()
        {
        }
    }
}
