/*
 * Stage rows keyed by Id with a Group, a Per value and a Map name; serialData holds a Map value as
 * a global SerialData.Ship.
 */
namespace Metadata
{
    public class HgihkurdStage : Metadata
    {
        [Metadata.Key]
        public readonly int Id;
        public readonly int Group;
        public readonly int Per;
        public readonly string Map;
        public readonly SerialData serialData = new SerialData();

        public HgihkurdStage()
        {
        }

        public class SerialData
        {
            public global::SerialData.Ship Map;

            public SerialData()
            {
            }
        }
    }
}
