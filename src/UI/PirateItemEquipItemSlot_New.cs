/*
 * Item slot that passes its click to the equip panel set by SetPanel, and ignores clicks until
 * that panel has been assigned.
 */
using UnityEngine;

namespace UI
{
    public class PirateItemEquipItemSlot_New : UICoinItemSlot
    {
        private PirateItemEquipPanel_New panel;

        public void SetPanel(PirateItemEquipPanel_New panel)
        {
            this.panel = panel;
        }

        public void OnClickSlot()
        {
            if (panel == null)
            {
                return;
            }

            panel.OnSelectCoin(this);
        }
    }
}
