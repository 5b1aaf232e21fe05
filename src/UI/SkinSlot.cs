/*
 * One selectable skin icon inside SkinListPanel. It holds a coin view of the skin card and a
 * highlight object that both the panel and the slot's own click toggle.
 */
using UnityEngine;

namespace UI
{
    public class SkinSlot : UI
    {
        [SerializeField]
        UnityEngine.UI.ScrollRect scrollRect;

        SkinListPanel skinlistPanel;

        public RectTransform rectTransform;
        public UICoin2D coin;

        public SkinListPanel skinListParent;

        [SerializeField]
        GameObject selectedPrefap;
        GameObject selected;

        public void SetSelectActive(bool act)
        {
            selected.SetActive(act);
        }
        void Awake()
        {
            
            // The highlight is built once per instance and placed first among the children, so it
            // renders beneath the coin. SetSelectActive needs this to have run, which Unity does
            // once the instance is active; SkinListPanel activates each slot before selecting it.
            selected = Object.Instantiate(selectedPrefap);
            selected.transform.SetParent(this.transform, false);
            selected.transform.SetSiblingIndex(0);
            selected.SetActive(false);
        }
        public void Init(SkinListPanel panel, Data.Card data, bool hasSkin)
        {
            rectTransform = this.transform as RectTransform;
            skinlistPanel = panel;
            if (coin == null)
            {
                coin = UIManager.Instance.Create<UICoin2D>(rectTransform);
            }

            coin.Init(data, true);
            // Clicks on the coin reach OnClickSkin through a Button added at runtime.
            UnityEngine.UI.Button btn = coin.gameObject.AddComponent<UnityEngine.UI.Button>();
            btn.onClick.AddListener(OnClickSkin);

            if (!hasSkin) coin.UIOff(); 
        }

        public void OnClickSkin()
        {
            if (skinListParent == null)
                return;

            skinListParent.OnSkinClick(coin.Data.metadata);
            SetSelectActive(true);
        }       
    }

}
