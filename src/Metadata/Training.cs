/*
 * Describes one training option; after loading, ExpPerSecnd is Point divided by Duration as
 * floats, so 600 and 300 give 2.0.
 */
using System.Xml;

namespace Metadata
{
	public class Training : Metadata
	{
		[Key] public readonly int Id;
		public readonly int Point;
		public readonly int Duration;
		public readonly Enums.Common.Currency Currency;
		public readonly int Price;

		public float ExpPerSecnd;

		public override void PostLoad(XmlAttributeCollection attributes)
		{
			ExpPerSecnd = (float)Point / (float)Duration;
		}
	}
}
