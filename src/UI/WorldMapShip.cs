/*
 * Labels one ship on the world map. Each Init variant binds the label to the ship object through
 * SyncPosition and places it just before the WorldMapPanel among its siblings. It then fills the
 * name, level and icons from a single data source: a region enemy row, a plunder treasure row, a
 * PvP opponent or a plunder search result. OnClear marks the ship as beaten.
 */
using static Message.Module.Plunder.Search;
using UI.Popup;
using UnityEngine;

namespace UI {
    using Schema.Data;
    using UnityEngine.UI;
    using Region = Enums.Region;
    using TextCategory = Enums.TextCategory;

    [UIManager.UIAtt("WorldMapShip")]
    public class WorldMapShip : UI {
        [SerializeField]
        protected Util.TableText DialogText;

        private GameObject ship;
        /// <summary>
        /// Set only by Init; the other Init variants leave it unchanged.
        /// </summary>
        private Metadata.RegionEnemy meta;

        [SerializeField]
        private UIImageText LvNum;

        [SerializeField]
        private GameObject IconX;

        /// <summary>
        /// Name plate variants by source: 0 for normal enemies and treasure, 1 for PvP and plunder
        /// players, 2 for special enemies, 3 for bosses.
        /// </summary>
        [SerializeField]
        private GameObject[] nameTap;

        [SerializeField]
        private GameObject[] Special_Icon;

        [SerializeField]
        private GameObject starList; //찢어진 보물지도 등급

        [SerializeField]
        private GameObject[] starCnt; //찢어진 보물지도 등급

        [SerializeField]
        private GameObject Jewelry;

        [SerializeField]
        private Text JewelryCount;

        [SerializeField]
        private GameObject lvPos;

        [SerializeField]
        private Image Wanted_Icon;

        [SerializeField]
        private UIImageText WantedNum;

        bool isClear = false;

        /// <summary>
        /// A boss type or a boss figure takes precedence over the special type, so a special enemy
        /// with a boss figure gets the boss plate and no special icon.
        /// </summary>
        public void Init(GameObject ship, Metadata.RegionEnemy table) {
            this.ship = ship;
            base.GetComponent<Util.SyncPosition>().Init(ship);

            meta = table;

            WorldMapPanel panel;

            // Takes the sibling index one below the panel, which puts the label earlier in the
            // hierarchy so the panel draws over it.
            if(UIManager.Instance.TryGetPanel<WorldMapPanel>(out panel))     {
                transform.SetSiblingIndex(panel.transform.GetSiblingIndex() - 1);
            }

            DialogText.Init(meta.mName);
            LvNum.SetNum(meta.Level);

            if(meta.Type == Region.EnemyType.Boss ||
               meta.Figure == Region.FigureType.Boss) {
                nameTap[3].SetActive(true);
            } else if(meta.Type == Region.EnemyType.Special) {
                nameTap[2].SetActive(true);

                switch(meta.Figure) {
                    case Region.FigureType.Coin:
                        Special_Icon[2].SetActive(true);
                        break;

                    case Region.FigureType.Golden:
                        Special_Icon[3].SetActive(true);
                        break;

                    case Region.FigureType.Merchant:
                        Special_Icon[1].SetActive(true);
                        break;

                    case Region.FigureType.Weapon:
                        Special_Icon[4].SetActive(true);
                        break;

                    case Region.FigureType.Armor:
                        Special_Icon[5].SetActive(true);
                        break;

                    case Region.FigureType.MagicBeer:
                        Special_Icon[0].SetActive(true);
                        break;
                    // Figures not listed here fall back to the same icon as MagicBeer.
                    default:
                        Special_Icon[0].SetActive(true);
                        break;
                }
            } else {
                nameTap[0].SetActive(true);
            }

            int planetStarCnt = Override.Achievements.ClearRegion.Instance.GetRecord(table.Id);

            // Coin figures show no stars. For other figures every star is cleared, then the record
            // minus one is lit: a record of 3 lights two stars, and 0 or 1 lights none.
            if(meta.Figure != Region.FigureType.Coin) {
                starList.SetActive(true);

                foreach(GameObject star in starCnt) {
                    star.SetActive(false);
                }

                // replay 가 clear 포함 한 값이므로 -1
                for(int i = 0; i < planetStarCnt - 1; i++) {
                    starCnt[i].SetActive(true);
                }
            }
        }

        public void InitPlunderTreasure(GameObject ship, Metadata.Plunder table) {
            this.ship = ship;
            base.GetComponent<Util.SyncPosition>().Init(ship);

            WorldMapPanel panel;

            if(UIManager.Instance.TryGetPanel<WorldMapPanel>(out panel)) {
                transform.SetSiblingIndex(panel.transform.GetSiblingIndex() - 1);
            }

            DialogText.Init(table.mName);
            LvNum.SetNum(table.UserLv);

            nameTap[0].SetActive(true);

            Jewelry.SetActive(true);
            JewelryCount.text = table.StartTreasure.ToString();
        }

        /// <summary>
        /// An empty name falls back to system text 321. The level box is moved to x = 23 for player
        /// entries, and the wanted icon is set only when a rank row matches the wanted value.
        /// </summary>
        public void InitPvp(GameObject ship, Schema.Data.WorldPvP.Info info) {
            this.ship = ship;
            base.GetComponent<Util.SyncPosition>().Init(ship);

            WorldMapPanel panel;

            if(UIManager.Instance.TryGetPanel<WorldMapPanel>(out panel)) {
                transform.SetSiblingIndex(panel.transform.GetSiblingIndex() - 1);
            }

            if(string.IsNullOrEmpty(info.Name)) {
                DialogText.Init(TextCategory.System, 321);
            } else {
                DialogText.GetTextComponent().text = info.Name;
            }

            LvNum.SetNum(info.Level);

            nameTap[1].SetActive(true);

            Vector3 v3 = lvPos.transform.localPosition;
            v3.x = 23f;
            lvPos.transform.localPosition = v3;

            Metadata.WantedRank meta = Metadata.WantedRank.CurWantedRank((int)info.Wanted);

            if(meta != null) {
                Wanted_Icon.sprite = meta.IconAsset;
            }

            WantedNum.SetNum((int)info.Wanted);
        }

        /// <summary>
        /// Same layout as InitPvp, with the name-text fallback and level box shift, but it also
        /// shows the treasure count and has no wanted icon.
        /// </summary>
        public void InitPlunder(GameObject ship, Message.Module.Plunder.Search.Info info) {
            this.ship = ship;
            base.GetComponent<Util.SyncPosition>().Init(ship);

            WorldMapPanel panel;

            if(UIManager.Instance.TryGetPanel<WorldMapPanel>(out panel)) {
                transform.SetSiblingIndex(panel.transform.GetSiblingIndex() - 1);
            }

            if(string.IsNullOrEmpty(info.Name)) {
                DialogText.Init(TextCategory.System, 321);
            } else {
                DialogText.GetTextComponent().text = info.Name;
            }

            LvNum.SetNum(info.UserLevel);

            nameTap[1].SetActive(true);

            Jewelry.SetActive(true);

            JewelryCount.text = info.Treasure.ToString();

            Vector3 v3 = lvPos.transform.localPosition;
            v3.x = 23f;
            lvPos.transform.localPosition = v3;
        }

        /// <summary>
        /// Sets isClear and shows the X mark over the ship.
        /// </summary>
        public void OnClear() {
            isClear = true;
            IconX.SetActive(true);
        }
    }
}
