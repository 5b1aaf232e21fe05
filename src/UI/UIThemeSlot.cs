/*
 * One mast theme entry in the map tool list. Init alone decides the display from the user's themes
 * and level, so the slot does not change afterwards unless Init runs again. Clicking applies the
 * theme to the player's ship at once and shows an OK popup.
 */
using UnityEngine;
using UnityEngine.UI;
using Metadata;
using Util;

namespace UI
{
    public class UIThemeSlot : UI
    {
        [SerializeField]
        private int tableId;
        [SerializeField]
        private Image ShipImage;

        [SerializeField]
        private UIImageText priceImageText;
        [SerializeField]
        private TableText shipName;

        [SerializeField]
        private GameObject GoldImg;
        [SerializeField]
        private GameObject CashImg;

        [SerializeField]
        private GameObject PriceTap;

        [SerializeField]
        private GameObject LvLimitTap;
        [SerializeField]
        private UIImageText LvLimitImgText;

        [SerializeField]
        private GameObject HaveTap;
        [SerializeField]
        private GameObject UseTap;

        private MastTheme metadata;

        public void Init(MastTheme meta)
        {
            metadata = meta;
            tableId = metadata.Id;

            if (UserDataManager.Instance != null)
            {
                // An owned theme shows the in-use tab when it is the ship's current theme,
                // otherwise the owned tab.
                if (UserDataManager.Instance.haveThemes.Contains(tableId))
                {
                    this.PriceTap.SetActive(false);
                    this.LvLimitTap.SetActive(false);
                    if (Scene.MapToolScene.Instance.GetMyShip().GetThemaID() == tableId)
                    {
                        this.UseTap.SetActive(true);
                        this.HaveTap.SetActive(false);
                    }
                    else
                    {
                        this.UseTap.SetActive(false);
                        this.HaveTap.SetActive(true);
                    }
                }
                else if (UserDataManager.Instance.UserLevel >= meta.OpenLv)
                {
                    this.UseTap.SetActive(false);
                    this.HaveTap.SetActive(false);

                    this.PriceTap.SetActive(true);
                    this.LvLimitTap.SetActive(false);
                    int price = metadata.Cash;
                    // Gold is shown when it is positive, otherwise cash with a magenta font. For
                    // example, Gold 200 and Cash 50 show 200 with the gold icon.
                    if (metadata.Gold > 0)
                    {
                        price = metadata.Gold;
                        this.GoldImg.SetActive(true);
                        this.CashImg.SetActive(false);
                    }
                    else
                    {
                        price = metadata.Cash;
                        this.GoldImg.SetActive(false);
                        this.CashImg.SetActive(true);
                        this.priceImageText.FontColor = new Color(1, 0, 1);
                    }
                    this.priceImageText.SetNum(price);
                }
                else
                {
                    this.UseTap.SetActive(false);
                    this.HaveTap.SetActive(false);

                    this.LvLimitTap.SetActive(true);
                    // Unlike the ship slot, a locked theme hides the price and shows only the
                    // required level.
                    this.PriceTap.SetActive(false);
                    this.LvLimitImgText.SetNum(meta.OpenLv);
                }
            }
            // The name is set whether or not user data exists.
            shipName.Init(Enums.TextCategory.Mast, tableId);
        }
       

        /// <summary>
        /// 로드 완료후 호출됨
        /// </summary>
        public void OnLoaded()
        {
        }

        public void OnClick()
        {
            ShipMap myShip = Scene.MapToolScene.Instance.GetMyShip();
            // The theme is changed before the popup appears, with no purchase or ownership check
            // in this method.
            myShip.ChangeTheme(this.tableId);

            UIPopup popup = UIManager.Instance.Create<UIPopup>();
            Popup.DefualtPopupStyle style = popup.Init(UIPopup.PopupStyle.CommonOk);
            style.SetText(0, Enums.TextCategory.System, 191);
        }
    }
}
