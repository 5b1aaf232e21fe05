/*
 * Region screen whose close-button handler shows the free-mode in-game panel, hides this panel and
 * shows the resource bar with all normal resources.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    [UIManager.UIAtt("RegionPanel")]
    public class RegionPanel : MonoBehaviour
    {
        [SerializeField]
        int displayedFigureNum;

        [SerializeField]
        Transform[] figureParents;

        public void Start()
        {
        }

        public void OnCloadButtonClick()
        {
            UIManager.Instance.Show<InGameFreeModePanel>();
            UIManager.Instance.Hide<RegionPanel>();

            ResourcePanel resourcePanel = UIManager.Instance.Show<ResourcePanel>();
            resourcePanel.AddResourcePanel(ResourcePanel.ResourceType.AllNomals);
            resourcePanel.RefreshUI();
        }
    }
}
