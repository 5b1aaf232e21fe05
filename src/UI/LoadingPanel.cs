/*
 * Keeps a loading screen on top of the UI each frame, with the FadePanel, when one is found,
 * placed directly beneath it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    [UIManager.UIAtt("LoadingPanel")]
    public class LoadingPanel : UI
    {
        private FadePanel fade;
        
        [SerializeField]
        public Text textLoadingProgress;
        
        private void Awake()
        {
            if (UIManager.Instance.TryGetPanel<FadePanel>(out fade))
            {
                // fade is non-null inside this branch, so the FadePanel is always enabled here.
                fade.enabled = fade != null;
            }
        }

        private void Update()
        { 
            if (fade != null)
            {
                //fade transform
                fade.transform.SetSiblingIndex(transform.parent.childCount - 1);
            }
            // Moved after the fade, so the loading panel ends up last and the fade second to last.
            transform.SetSiblingIndex(transform.parent.childCount);
        }
    }
}
