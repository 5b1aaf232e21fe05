/*
 * Merge-grade picker. On Awake it builds one slot per Combine table entry under the list
 * transform, and closing plays the close animation before hiding the panel.
 */
using System.Collections;
using UnityEngine;
using static UIManager;

namespace UI
{
    [UIAtt("PirateCombineSelectPanel")]
    public class PirateCombineSelectPanel : UI
    {
        [SerializeField]
        Transform list;
        [SerializeField]
        PirateCombineSelectPanelSlot slotPrefap;

        public override bool IsStackable()
        {
            return true;
        }

        public override void OnClickEscape()
        {
            OnClickClose();
        }

        void Awake()
        {
            // Slots are built only once, in Awake, so their counts reflect the data at that
            // moment.
            ArrayList sorted = TableDataManager.GetMetadatas<Metadata.Combine>();
            foreach (Metadata.Combine combine in sorted)
            {
                PirateCombineSelectPanelSlot slot = Instantiate(slotPrefap);
                slot.transform.SetParent(list, false);
                slot.Init(combine);
                slot.gameObject.SetActive(true);
            }
        }

        public void OnClickClose()
        {
            SyncAnimation.OnCloseAnim(gameObject, Close);
        }
        void Close()
        {
            UIManager.Instance.Hide<PirateCombineSelectPanel>();
        }
    }
}
