/*
 * Table row keyed by Id whose Reward array gathers ten columns, Reward_0 through Reward_9, in that
 * order, so Reward[i] comes from column Reward_i.
 */
namespace Metadata
{
    public class BoxItem : Metadata
    {
        [Metadata.Key]
        public readonly int Id;
        [Metadata.List(new string[] {
            "Reward_0",
            "Reward_1",
            "Reward_2",
            "Reward_3",
            "Reward_4",
            "Reward_5",
            "Reward_6",
            "Reward_7",
            "Reward_8",
            "Reward_9"})]
        public readonly int[] Reward;

        public BoxItem()
        {
        }
    }
}
