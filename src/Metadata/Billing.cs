/*
 * Table row for a purchasable product keyed by Id: its product type, one string per store, Reward,
 * Amount, a Limit, and USD and KRW prices kept as strings rather than numbers.
 */
namespace Metadata
{
    using System;

    public class Billing : Metadata
    {
        [Metadata.Key]
        public readonly int Id;
        public readonly Schema.Enums.Product.Type Type;
        public readonly string AppStore;
        public readonly string GooglePlay;
        public readonly string ONEstore;
        public readonly string Stove;
        public readonly int Reward;
        public readonly int Amount;
        public readonly string USD;
        public readonly string KRW;
        public readonly int Limit;

        public Billing()
        {
        }
    }
}
