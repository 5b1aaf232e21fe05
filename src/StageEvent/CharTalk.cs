/*
 * Shows a talk panel with narration text and a face id. Completion is reported only once that
 * panel says it is done, and the panel is then hidden.
 */
using UnityEngine;
using Enums;
using Metadata;

namespace StageEvent
{
    public class CharTalk : StageEvent
    {
        UI.CharacterTalkPanel narrPanel;
        Text metadata;
        string DubFileName;
        int faceId;

        public CharTalk()
        {
        }

        public override void Init(string[] paramStrins)
        {
            int narrID = int.Parse(paramStrins[1]);

            // Text is looked up in the Narr category by the id at index 1. Index 2 is kept in
            // DubFileName and index 3 is the face id.
            metadata = TableDataManager.GetMetadata<Text>(new Text.Key((TextCategory)TextCategory.Narr, narrID));

            DubFileName = paramStrins[2];

            faceId = int.Parse(paramStrins[3]);
        }

        public override void Start()
        {
            narrPanel = UIManager.Instance.Show<UI.CharacterTalkPanel>();
            narrPanel.Init(metadata, faceId);
        }
        
        public override bool Check()
        {
            // Before Start has run, narrPanel is null, so Check hides the panel and returns true
            // at once.
            if (narrPanel != null && narrPanel.IsDone == false)
            {               
                return false;
            }

            UIManager.Instance.Hide<UI.CharacterTalkPanel>();
            return true;
        }
    }
}
