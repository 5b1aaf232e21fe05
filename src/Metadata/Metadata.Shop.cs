/*
 * Holds one shop item: shop type, currency, amount, price and a card id, keyed by Id.
 */
using static Enums.Common;
using System;

namespace Metadata
{
	public class Shop : Metadata
	{
		[Key] public readonly int Id;
		public readonly Enums.Common.Shop Type;
		public readonly Currency Currency;
		public readonly int Amount;
		public readonly int Price;
		public readonly int CardID;

		public Shop() { }
	}
}
