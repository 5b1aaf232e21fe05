/*
 * Coin slot that passes its click to the combine panel set by SetPanel, and ignores clicks until
 * that panel has been assigned.
 */
using UnityEngine;

namespace UI
{
    public class PirateCombineSlot_New : UICoinSlot
    {       
        private PirateCombinePanel_New panel;

        public void SetPanel(PirateCombinePanel_New panel)
        {
            this.panel = panel;
        }

        public void OnClickSlot()
        {
            if(panel == null)
            {
                return;
            }

            panel.OnSelectCoin(this);
        }
    }
}
