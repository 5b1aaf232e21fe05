/*
 * Ad reward table row mapping a key Id to a Reward value.
 */
using UnityEngine;

namespace Metadata
{
    public class AdReward : Metadata
    {
        [Key]
        public readonly int Id;
        public readonly int Reward;
    }
}
