/*
 * Holds one UICoinItem under a pivot transform, creating it on the first Init and reusing it
 * later, then passes the item to it and shows the slot.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    [UIManager.UIAtt("UICoinItemSlot")]
    public class UICoinItemSlot : UI
    {
        public UICoinItem Coin;

        [SerializeField]
        protected Transform pivot;

        public Data.Item Data;

        public virtual void Init(Data.Item data, bool isLoaded = true)
        {
            // With no pivot assigned, the coin is parented to the slot itself.
            Transform pivot = this.pivot;
            if (pivot == null)
            {
                pivot = this.transform;
            }

            if(Coin == null)
            {
                Coin = UIManager.Instance.Create<UICoinItem>(pivot);
            }

            this.Data = data;

            this.Coin.Init(data, isLoaded);

            this.gameObject.SetActive(true);
        }

        public override void RefreshUI()
        {
            this.Coin.RefreshUI();
        }

        public void SetPanel(global::UI.ItemEvolutionPanel ItemEvolutionPanel)
        {
        }
    }
}
