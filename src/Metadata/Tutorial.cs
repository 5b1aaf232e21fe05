/*
 * Table row keyed by Id that pairs a scene name with a script name.
 */
namespace Metadata
{
	public class Tutorial : Metadata
	{
		[Key] public readonly int Id;
		public readonly string Scene;
		public readonly string Script;
	}
}
