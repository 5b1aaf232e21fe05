/*
 * Table row linking a group Name, as matched against Card.Groups, to the Text id shown for it.
 */
namespace Metadata
{
    public class CardGroupName : Metadata
    {
        [Metadata.Key]
        public readonly int Id;
        public readonly string Name;
        public readonly int Text;

        public CardGroupName()
        {
        }
    }
}
