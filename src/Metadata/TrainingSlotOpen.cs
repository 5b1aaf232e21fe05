/*
 * Table row keyed by Id holding the currency, price and VIP values for a training slot.
 */
namespace Metadata
{
	public class TrainingSlotOpen : Metadata
	{
		[Key] public readonly int Id;
		public readonly Enums.Common.Currency Currency;
		public readonly int Price;
		public readonly int VIP;
	}
}
