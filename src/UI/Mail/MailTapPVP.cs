/*
 * PvP mail tab that splits one PvP mail list between an attack and a defence tab by the third pipe
 * token of each message. Remove redraws a slot instead of destroying it, and receive-all
 * candidates come from the mail list rather than the slots.
 */
using UnityEngine;
using Schema.Data;

namespace UI.Mail
{
    public class MailTapPVP : MailPanelTap
    {
        /// <summary>
        /// Only the attack and defence values filter; any other value takes every non-null mail.
        /// </summary>
        [SerializeField]
        public MailPanel.OpenType Type;

        public override void Refresh()
        {
            // Unlike the base Refresh, the empty-list label is not updated here.
            for (int i = MailList.Count - 1; i >= 0; i--)
            {
                if (MailList.Values[i] == null)
                    continue;

                MailSlot slot = null;
                if (Type == MailPanel.OpenType.WorldMapPvPAttack || Type == MailPanel.OpenType.WorldMapDefence)
                {
                    // Messages with fewer than three tokens are left out; a third token starting
                    // with "A" goes only to the attack tab, one starting with "D" only to the
                    // defence tab, and any other appears in both. Example: "x|y|A1" shows only on
                    // the attack tab.
                    string[] splitString = MailList.Values[i].Message.Split('|');

                    if (splitString == null || splitString.Length < 3)
                        continue;

                    if (splitString[2].StartsWith("A") && Type != MailPanel.OpenType.WorldMapPvPAttack)
                        continue;
                    if (splitString[2].StartsWith("D") && Type != MailPanel.OpenType.WorldMapDefence)
                        continue;
                    slot = GameObject.Instantiate(slotPrefap);
                }
                else
                {
                    slot = GameObject.Instantiate(slotPrefap);
                }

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

        public override void Remove(int uid)
        {
            if (!SlotList.ContainsKey(uid))
                return;

            // The slot is kept and redrawn from its data, which destroys it only if its mail has
            // expired.
            SlotList[uid].RefreshUI();
        }

        /// <summary>
        /// Scans from the highest key down, skipping expiring mail and mail whose Attach is 0 or
        /// below; returns 0 when none qualifies, without the tab's attack or defence filter.
        /// </summary>
        public override int GetFirstMailUID()
        {
            if (MailList.Count == 0)
                return 0;

            for (int i = MailList.Count - 1; i >= 0; i--)
            {
                if (MailList.Values[i].Expire)
                    continue;

                if (MailList.Values[i].Attach == 0 || MailList.Values[i].Attach < 0){//상자가 없으면
                    continue;
                }

                return MailList.Values[i].UID;
            }

            return 0;
        }
    }
}
