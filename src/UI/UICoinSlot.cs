/*
 * Holds one UICoin2D for a card, created under the pivot or the slot itself on the first Init and
 * reused after that, and offers a comparer that sorts slots by power.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

namespace UI
{
    [UIManager.UIAtt("UICoinSlot")]
    public class UICoinSlot : UI
    {
        public UICoin2D Coin;

        [SerializeField]
        protected Transform pivot;

        public Data.Card Data;

        public class PowerComparer : IComparer<UICoinSlot>
        {
            public int Compare(UICoinSlot pA, UICoinSlot pB)
            {

                // Sorts descending by displayed attack plus HP: B is compared with A, so a slot
                // totaling 500 comes before one totaling 300.
                return ((pB.Data.GetDisplayAttack() + pB.Data.GetDisplayHP()).CompareTo(pA.Data.GetDisplayAttack() + pA.Data.GetDisplayHP())); 
            }
        }

        public static PowerComparer PowerCompare = new PowerComparer();

        public virtual void Init(Data.Card data)
        {
            // This overload always marks the art as loaded.
            this.Init(data, true);
        }

        public void Init(Data.Card data, bool isLoaded)
        {
            Transform pivot = this.pivot;
            if (pivot == null)
            {
                pivot = this.transform;
            }


            if (this.Coin == null)
            {
                this.Coin = UIManager.Instance.Create<UICoin2D>(pivot);
            }

            this.Data = data;
            this.Coin.Init(data, isLoaded);

            this.gameObject.SetActive(true);
        }

        public override void RefreshUI()
        {
            if (this.Coin == null)
            {
                return;
            }

            this.Coin.RefreshUI();
        }
    }
}
