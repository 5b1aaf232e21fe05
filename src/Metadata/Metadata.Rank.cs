/*
 * Holds per-grade Hp and Attack values, both tagged with a 0.01 MultiPly factor.
 */
using Enums;

namespace Metadata
{
	public class Rank : Metadata
	{
        [Key] public readonly int Grade;
        [MultiPly(0.01f)]public readonly float Hp;
        [MultiPly(0.01f)]public readonly float Attack;

		public  Rank(){}
	}
}
