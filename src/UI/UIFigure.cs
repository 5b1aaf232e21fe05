/*
 * UI element for one region enemy: Init stores the metadata record and then calls RefreshUI to
 * redraw.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI
{
    [UIManager.UIAtt("UIFigure")]
    public class UIFigure : UI
    {
        [SerializeField]
        private Text nameText;

        Metadata.RegionEnemy meta;
        
        public void Init(Metadata.RegionEnemy meta)
        {
            this.meta = meta;
            RefreshUI();
        }

        public void OnClickStartButton()
        {
        }

        public override void RefreshUI()
        {
        }
    }
}
