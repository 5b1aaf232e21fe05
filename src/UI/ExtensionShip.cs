/*
 * Drives one mission button on the extension map. Init fills its name, level and face sprite from
 * an Extension record, then compares its position with the user's ExtensionCount: later missions
 * are greyed out and their button disabled, and the mission equal to the count gets the selector.
 * OnStartMission first has CheckStarCnt count boss stars in region ExtensionRegion - 1, showing a
 * popup with the current and needed counts when there are too few. Otherwise it opens
 * BattleInfoPanel, but only for the next mission. OnStartOk sends the start message for mission
 * ExtensionCount + 1.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UI;


namespace UI
{
    public class ExtensionShip : MonoBehaviour
    {
        /// <summary>
        /// Set only by Init; OnStartMission hands it to BattleInfoPanel, so Init must run before
        /// the button is used.
        /// </summary>
        private Metadata.Extension meta;

        [SerializeField]
        protected Util.TableText DialogText;
        [SerializeField]
        private UIImageText LvNum;
        [SerializeField]
        private GameObject IconX;
        [SerializeField]
        private GameObject GageOn;
        [SerializeField]
        private GameObject Selecter;
        [SerializeField]
        private Image Face;

        /// <summary>
        /// Compared with ExtensionCount: greater means locked, equal means next to play, smaller
        /// means already passed.
        /// </summary>
        private int Number;

        // Use this for initialization
        public void Init(Metadata.Extension table, int num)
        {
            Number = num;
            meta = table;

            DialogText.Init(meta.mName);
            LvNum.SetNum(meta.Level);
            name = table.Map;

            // The bundle is loaded before FaceSpriteAsset is read on the next step.
            meta.LoadAssetBundle(true);

            Face.sprite = meta.FaceSpriteAsset;

            // With ExtensionCount 3, mission 5 is locked and greyed, mission 3 shows the selector,
            // and mission 2 gets neither.
            if (Number > UserDataManager.Instance.ExtensionCount)
            {
                // 선행미션이 클리어 안된거
                Button tmp = gameObject.GetComponentInChildren<Button>();
                // Only the first Button found on this object or its children is disabled.
                tmp.enabled = false;
                Image[] tmp2 = gameObject.GetComponentsInChildren<Image>();
                foreach (Image a in tmp2)
                {
                    // Every Image, including this object's own, is tinted to half brightness.
                    a.color = new Color(0.5f, 0.5f, 0.5f);
                }
            }
            else if (Number == UserDataManager.Instance.ExtensionCount)
            {
                // 다음에 클리어할 미션
                Selecter.SetActive(true);
            }

        }

        public void OnClear()
        {
            IconX.SetActive(true);
            // GageOn may be left unassigned; IconX is used without a check.
            if (GageOn != null)
            {
                GageOn.SetActive(true);
            }

        }

        public bool CheckStarCnt(int regionId, ref int curStar, ref int needStar)
        {
            // Ids other than 999 and 1000 to 1002 keep this RegionAll default; 999 drops the need
            // to zero.
            needStar = Config.BossStar.RegionAll;
            if (regionId == 999)    // 출발 구역(0)이면 필요한 별개수도 (0)
            {
                needStar = 0;
            }
            // 필요한 별의 개수
            if (regionId == 1000)
            {
                needStar = Config.BossStar.Region1;
            }
            else if (regionId == 1001)
            {
                needStar = Config.BossStar.Region2;
            }
            else if (regionId == 1002)
            {
                needStar = Config.BossStar.Region3;
            }

            /// 각 구역에서 보스의 클리어 했나 확인
            curStar = 0;
            // Each boss in the region adds its clear record minus one, so a record of 3 adds 2, a
            // record of 1 adds 0, and 0 adds nothing.
            ArrayList table = TableDataManager.GetMetadatas<Metadata.RegionEnemy>();
            foreach (Metadata.RegionEnemy meta in table)
            {
                if (meta.Region != regionId)
                {
                    continue;
                }
                
                int count = Override.Achievements.ClearRegion.Instance.GetRecord(meta.Id);
                if (count >= 1)
                {
                    curStar += (count-1);
                }
            }

            return curStar >= needStar;
        }

        public void OnStartMission()
        {
            int cur = 0, need = 0;
            // A failed check shows the popup even when this is the next mission, because the star
            // test runs before the position test.
            if (!CheckStarCnt(UserDataManager.Instance.ExtensionRegion - 1,ref cur, ref need))
            {
                const Enums.TextCategory category = Enums.TextCategory.System;
                const int id = 787;
                UIPopup popUp = UIManager.Instance.Create<UIPopup>();
                Popup.DefualtPopupStyle style = popUp.Init(UIPopup.PopupStyle.CommonOk);
                // Text 787 of the System category gets the current and needed star counts
                // substituted into it.
                string text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(category, id)).GetSubstituteText(cur, need);
                style.SetText(0, text);
                return;
            }

            // Passed or locked missions return here without any message.
            if (Number != UserDataManager.Instance.ExtensionCount)
            {
                return;
            }
            
            UIManager.Instance.Show<BattleInfoPanel>().Init(UserDataManager.Instance.ShipDeployData, meta);
        }

        public void OnStartOk()
        {
            // The count sent is one past the number of missions cleared, which matches the mission
            // that Init marked with the selector.
            Galrolio.Network.Write(new Message.Module.Play.RegionExtensionStart() { Count = UserDataManager.Instance.ExtensionCount + 1 }, true);
        }

        void Start()
        {
        }
        void Update()
        {

        }
    }
}
