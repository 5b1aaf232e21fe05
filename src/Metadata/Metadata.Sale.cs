/*
 * Holds the gold price of a sale for one inventory type and rank. The row is keyed by a compound
 * Key struct that CustomLoad builds from those two fields once they are loaded.
 */
using System.Reflection;
using System.Xml;

namespace Metadata
{
    public class Sale : Metadata
    {
        [Metadata.Key]
        public readonly Key key;

        public readonly Enums.CardMeta.InventoryType Type;
        public readonly int Rank;
        public readonly int Gold;        

        public Sale()
        {

        }

        public override void CustomLoad(XmlAttributeCollection attributes)
        {
            // A readonly field can otherwise only be set in a constructor, so reflection writes it
            // after Type and Rank are filled. GetType returns the runtime type, which here is
            // Sale, and GetField("key") finds the public field.
            base.GetType().GetField("key").SetValue(this, new Key(this.Type, this.Rank));            
        }

        public struct Key
        {
            public readonly Enums.CardMeta.InventoryType Type;
            public readonly int Rank;

            public Key(Enums.CardMeta.InventoryType type, int rank)
            {
                Type = type;
                Rank = rank;
            }
        }
    }
}
