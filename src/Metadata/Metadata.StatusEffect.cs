/*
 * Describes one status effect: a type under the StatusEffect type space, a duration tagged with a
 * 0.01 factor, two effect names and an id limit count. It also holds ten values, a variation type
 * and a group list read from the single Group1 column.
 */
using Enums.Skill;
using System;
using System.Collections.Generic;

namespace Metadata
{
    public class StatusEffect : Metadata
    {
        [Key] public readonly int Id;

        [TypeSpace("StatusEffect")]
        public readonly Type Type;

		[MultiPly(0.01f)] public readonly float Duration;
		public readonly string Effect;
        public readonly string Effect2;

        public readonly int IdLimitCount;

		
		[List("Value1", "Value2", "Value3", "Value4", "Value5", "Value6", "Value7", "Value8", "Value9", "Value10")]
		public readonly int[] Values;        
        public readonly int VariationType;

		[List("Group1")]
		public readonly string[] Groups;


        public StatusEffect() { } 

        
    }
}
