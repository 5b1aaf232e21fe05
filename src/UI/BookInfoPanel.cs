/*
 * Shows a logbook's name and explanation: Init passes both metadata strings of the given logbook
 * to their TableText fields, and RefreshUI adds nothing to the base refresh.
 */
using UnityEngine;
using Util;
using UnityEngine.UI;
using Scene;

namespace UI
{
    public class BookInfoPanel : UI
    {      
        [SerializeField]
        private TableText logbookNameText;

        [SerializeField]
        private TableText logbookExplainText;

        public void Init(Data.Logbook logbookData)
        {
            logbookNameText.Init(logbookData.Metadata.Name);
            logbookExplainText.Init(logbookData.Metadata.Explain);
        }

        public override void RefreshUI()
        {
            base.RefreshUI();
        }
    }
}
