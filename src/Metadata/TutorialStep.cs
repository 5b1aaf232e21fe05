/*
 * Table row keyed by Id giving a step number and its script name.
 */
namespace Metadata
{
	public class TutorialStep : Metadata
	{
		[Key] public readonly int Id;
		public readonly int Step;
		public readonly string Script;
	}
}
