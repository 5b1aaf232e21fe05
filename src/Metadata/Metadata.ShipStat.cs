/*
 * For each level, holds power, accuracy and impact values tagged with a 0.01 factor, each followed
 * by its own price.
 */
using static ResourceManagerNew;

namespace Metadata
{
	public class ShipStat : Metadata
	{
		[Key] public readonly int LV;

		[MultiPly(0.01f)] public readonly float Power;
		public readonly int PowerPrice;
		[MultiPly(0.01f)] public readonly float Accuracy;
		public readonly int AccuracyPrice;
		[MultiPly(0.01f)] public readonly float Impact;
		public readonly int ImpactPrice;

		public ShipStat() { }
	}
}
