/*
 * Closes this stackable panel through a closing animation when either the escape action or the
 * close button is used; the panel is hidden only when the animation calls back.
 */
using Data;
using Enums;
using Metadata;
using UI.PiratesManage;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    [UIManager.UIAtt("PatchPanel")]
    public class PatchPanel : UI
    {
        public override bool IsStackable()
        {
            return true;
        }

        public override void OnClickEscape()
        {
            OnClickClose();
        }

        public void OnClickClose()
        {
            SyncAnimation.OnCloseAnim(gameObject, Close);
        }

        private void Close()
        {
            UIManager.Instance.Hide<PatchPanel>();
        }
    }
}
