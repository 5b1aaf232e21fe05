/*
 * Base for child panels: a wrapper that toggles the GameObject, plus empty virtual hooks that
 * subclasses override to react to the panel opening, closing, the main panel hiding and state
 * changes.
 */
using UnityEngine;
using Enums;
using Metadata;
using Scene;

namespace UI.PiratesManage
{
    public class ChildPanel : UI
    {
        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public virtual void OnPanelClosed(bool isChangeState)
        {
        }

        public virtual void OnPanelOpened()
        {

        }
        public virtual void OnMainPanelHide()
        {

        }

        public virtual void OnPreState()
        {

        }

        public virtual void OnStateChange()
        {
        }
    }
}
