/*
 * Keeps this panel layered directly above a named sibling. Init stores the sibling's name, Update
 * moves the panel just after that sibling each frame, and RefreshUI clears the name so the
 * tracking stops.
 */
using UnityEngine;

namespace UI
{
    [UIManager.UIAtt("ButtonBlockPanel")]
    public class ButtonBlockPanel : UI
    {
        private string targetName;

        public void Init(string targetName)
        {
            this.targetName = targetName;
        }

        public override void RefreshUI()
        {
            base.RefreshUI();
            this.transform.SetSiblingIndex(this.transform.parent.childCount);
            targetName = string.Empty;;
        }

        public void Update()
        {
            if (string.IsNullOrEmpty(targetName))
            {
                return;
            }
            var targetObject = transform.parent.FindChild(targetName);
            if (targetObject == null)
            {
                return;
            }

            // Index + 1 puts the panel right after the target, so it draws above the target but
            // below any later siblings.
            this.transform.SetSiblingIndex(targetObject.transform.GetSiblingIndex() + 1);
        }
    }
}
