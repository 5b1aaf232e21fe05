/*
 * One ship entry in the map tool ship list, built from a Ship metadata row. RefreshUI chooses an
 * owned, buyable or level-locked display from the user's ship list and level, then fills in the
 * boarding and trap limits, the name and the illustration. Clicking opens the ship info panel and
 * closes the list. Two static comparers sort slots by unlock level.
 */
using System.Collections.Generic;
using Enums;
using Metadata;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace UI
{
    public class UIShipSlot : UI
    {
        /// <summary>
        /// Serialized, but Init overwrites it with the metadata id.
        /// </summary>
        [SerializeField]
        private int                 tableId;
        [SerializeField]
        private Image               ShipImage;

        [SerializeField]
        private UIImageText         boardCountImageText;
        [SerializeField]
        private UIImageText         MapObjCountImageText;
        [SerializeField]
        private UIImageText         priceImageText;
        [SerializeField]
        private TableText           shipName;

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


        private Ship metadata;
        
        public void Init(Ship meta)
        {
            this.metadata = meta;
            this.tableId = this.metadata.Id;
            this.ShipImage.sprite = ResourceManagerNew.Instance.Load<Sprite>("coin_illust.unity3d", this.metadata.Illust);
            // Init must run before RefreshUI, which reads metadata without a null check and loads
            // the same illustration again.
            this.RefreshUI();
        }

        public int GetTableId()
        {
            return this.tableId;
        }

        public override void RefreshUI()
        {
            base.RefreshUI();

            // Without a user data instance none of the tabs are touched, but the counts, name and
            // image below are still set.
            if (UserDataManager.Instance != null)
            {
                if (UserDataManager.Instance.haveShips.Contains(this.tableId))
                {
                    this.PriceTap.SetActive(false);
                    this.LvLimitTap.SetActive(false);
                    // An owned ship shows the in-use tab when it is the base ship of the player's
                    // current ship, otherwise the owned tab.
                    if (Scene.MapToolScene.Instance.GetMyShip().GetBaseShipTable() == this.tableId)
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
                else
                {
                    if (UserDataManager.Instance.UserLevel >= this.metadata.OpenLv)
                    {
                        this.UseTap.SetActive(false);
                        this.HaveTap.SetActive(false);

                        this.PriceTap.SetActive(true);
                        this.LvLimitTap.SetActive(false);
                        // Gold wins whenever it is positive; otherwise the cash price is shown
                        // with a magenta font. For example, Gold 0 and Cash 300 show the cash icon
                        // and 300 in magenta.
                        int price = this.metadata.Cash;
                        if (this.metadata.Gold > 0)
                        {
                            price = this.metadata.Gold;
                            this.GoldImg.SetActive(true);
                            this.CashImg.SetActive(false);
                        }
                        else
                        {
                            price = this.metadata.Cash;
                            this.GoldImg.SetActive(false);
                            this.CashImg.SetActive(true);
                            // Only the cash branch sets the font colour; the gold branch leaves
                            // whatever colour the text already has.
                            this.priceImageText.FontColor = new Color(1, 0, 1);
                        }
                        this.priceImageText.SetNum(price);
                    }
                    else
                    {
                        this.UseTap.SetActive(false);
                        this.HaveTap.SetActive(false);

                        // A locked ship shows both the level limit (its OpenLv) and the price tab,
                        // with the same price choice as the buyable case.
                        this.LvLimitTap.SetActive(true);
                        this.PriceTap.SetActive(true);
                        this.LvLimitImgText.SetNum(this.metadata.OpenLv);


                        int price = this.metadata.Cash;
                        if (this.metadata.Gold > 0)
                        {
                            price = this.metadata.Gold;
                            this.GoldImg.SetActive(true);
                            this.CashImg.SetActive(false);
                        }
                        else
                        {
                            price = this.metadata.Cash;
                            this.GoldImg.SetActive(false);
                            this.CashImg.SetActive(true);
                            this.priceImageText.FontColor = new Color(1, 0, 1);
                        }
                        this.priceImageText.SetNum(price);
                    }
                }
            }


            this.boardCountImageText.SetNum(this.metadata.PiratesLimit);
            this.MapObjCountImageText.SetNum(this.metadata.TrapLimit);
            this.shipName.Init(TextCategory.Ship, this.tableId);
            this.ShipImage.sprite = ResourceManagerNew.Instance.Load<Sprite>("coin_illust.unity3d", this.metadata.Illust);
        }
        /// <summary>
        /// 로드 완료후 호출됨
        /// </summary>
        public void OnLoaded()
        {
        }

        public void OnCulling(bool b)
        {
        }

        public void OnClick()
        {
            // Shows the info panel for this ship's metadata, then closes the ship list panel.
            MapToolShipInfoPanel panel = UIManager.Instance.Show<MapToolShipInfoPanel>();
            panel.Init(this.metadata);
            MapToolShipPanel maptoolPanle = UIManager.Instance.Get<MapToolShipPanel>();
            maptoolPanle.Close();
            
        }

        public class LvCompareUp : IComparer<UIShipSlot>
        {
            public int Compare(UIShipSlot pA, UIShipSlot pB)
            {
                // Compares B to A, so sorting puts higher unlock levels first: OpenLv 10 comes
                // before 5.
                return (pB.metadata.OpenLv.CompareTo(pA.metadata.OpenLv));
            }
        }

        public class LvCompareDn : IComparer<UIShipSlot>
        {
            public int Compare(UIShipSlot pA, UIShipSlot pB)
            {
                // Compares A to B, so lower unlock levels come first.
                return (pA.metadata.OpenLv.CompareTo(pB.metadata.OpenLv));
            }
        }
        static public LvCompareUp lvCompareUp = new LvCompareUp();
        static public LvCompareDn lvCompareDn = new LvCompareDn();
    }
}
