/*
 * Table row keyed by Id tying a level and wanted point value to an event string.
 */
namespace Metadata
{
	public class WantedEvent : Metadata
	{
		[Key] public readonly int Id;
		public readonly int Lv;
		public readonly int WantedPoint;
		public readonly string Event;
	}
}
