/*
 * Base mail tab that builds one slot per mail under listParent, keyed by mail UID, and toggles an
 * empty-list label. Init stores the list and calls Refresh; subclasses override Refresh, Remove
 * and GetFirstMailUID to filter, drop or pick slots.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Schema.Data;
using Metadata;

namespace UI.Mail
{
    public class MailPanelTap : MonoBehaviour
    {
        [SerializeField]
        GameObject emptyText;

        [SerializeField]
        protected MailSlot slotPrefap;

        [SerializeField]
        protected Transform listParent;

        public SortedList<int, Schema.Data.Mail> MailList;

        /// <summary>
        /// SortedList keeps keys ascending, so Keys[0] is the lowest UID and 0 stands for no slot.
        /// </summary>
        public SortedList<int, MailSlot> SlotList = new SortedList<int, MailSlot>();

        /// <summary>
        /// A null list leaves the label shown and MailList unset, and Refresh is not run.
        /// </summary>
        public virtual void Init(SortedList<int, Schema.Data.Mail> mailList)
        {
            if(emptyText != null)
                emptyText.SetActive(true);
            if (mailList == null)
                return;
            if (emptyText != null && mailList.Count > 0)
                emptyText.SetActive(false);

            MailList = mailList;
            Refresh();
        }

        public virtual void Refresh()
        {
            if (emptyText != null)
            {
                emptyText.SetActive(true);
                if (MailList.Count > 0)
                    emptyText.SetActive(false);
            }

            // Walks from the highest key down, appending slots in descending order; a slot that
            // destroyed itself in Init, such as expired mail, is skipped. SlotList.Add throws on a
            // UID already present.
            for (int i = MailList.Count - 1; i >= 0; i--)
            {
                if (MailList.Values[i] == null)
                    continue;

                MailSlot slot = GameObject.Instantiate(slotPrefap);
                if (slot == null)
                    continue;
                slot.Init(MailList.Values[i], this);
                if (slot.Destroyed)
                    continue;
                slot.transform.SetParent(listParent, false);
                slot.gameObject.SetActive(true);

                SlotList.Add(MailList.Values[i].UID, slot);
            }
        }

        //-- 슬롯 찾기 --
        public virtual int GetFirstMailUID()
        {
            //-- 메일이 없는 경우 --
            if (SlotList.Count == 0)
                return 0;
            else
                return SlotList.Keys[0];
        }

        /**
        @fn
        @breif 메일 지우기
        */
        public virtual void Remove(int uid)
        {
        }
    }
}
