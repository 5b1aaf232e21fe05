/*
 * Holds one platinum pack row whose Card field is declared with a load attribute that names
 * card_resource.unity3d.
 */
namespace Metadata
{
    public class PlatinumPack : Metadata
    {
        [Key] public readonly int Id;

        [ResourceManagerNew.LoadResource(ResourceManagerNew.ResourceSourceType.BundleNew, "card_resource.unity3d", "Card", -1, 3)]
        public readonly Card Card;


		public PlatinumPack()
		{
		}
    }
}
