using Enums;
using Metadata;

namespace StageEvent
{
    /// <summary>
    /// The narrator's line in the narration panel. Params: [1] narration text id. The script goes
    /// on once the player has read it and the panel has faded away.
    /// </summary>
    public class Narr : StageEvent
    {
        UI.NarrationPanel narrPanel;
        Text metadata;

        public Narr()
        {
        }

        public override void Init(string[] paramStrins)
        {
            metadata = TableDataManager.GetMetadata<Text>(new Text.Key(TextCategory.Narr, int.Parse(paramStrins[1])));
        }

        public override void Start()
        {
            narrPanel = UIManager.Instance.Show<UI.NarrationPanel>();
            narrPanel.Init(metadata);
        }

        public override bool Check()
        {
            return narrPanel == null;
        }
    }
}
