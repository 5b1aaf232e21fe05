/*
 * Holds one package row with its name and the Begin and End DateTime values that bound it, keyed
 * by Id.
 */
using static Enums.Common;
using System;
using UnityEngine;

namespace Metadata
{
    public class PackageReward : Metadata
    {
        [Key] public readonly int Id;       
        
        public readonly string PackageName;
        
        public readonly DateTime Begin;
        
        public readonly DateTime End;

        public PackageReward()
		{

		}   
    }
}
