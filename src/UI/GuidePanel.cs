/*
 * Builds the list of guide entries in the panel by cloning a hidden template GuideInfo once for
 * each guide that passes its checks. Init hides the template and calls RefreshUI. RefreshUI
 * destroys the previous clones, offers four achievement singletons and then every Guide metadata
 * row to the AddGuide overloads, and shows the background only when at least one entry was added.
 * Hide and Show toggle mainPanel without touching the list.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using UI.PiratesManage;
using Data;
using Enums;
using static Enums.Ingame;
using Override.Achievements;

namespace UI
{
    /// <summary>
    /// 가이드 패널
    /// </summary>
    [UIManager.UIAtt("GuidePanel")]
    public class GuidePanel : UI
    {
        /// <summary>
        /// Template entry: Init deactivates it, and each clone becomes its sibling under the same
        /// parent.
        /// </summary>
        [SerializeField]
        GuideInfo Prefab;

        [SerializeField]
        GameObject mainPanel;

        [SerializeField] 
        private GameObject BG;

        /// <summary>
        /// Clones made by AddGuide; RefreshUI destroys and clears them before rebuilding, so
        /// repeated refreshes do not stack duplicates.
        /// </summary>
        List<GuideInfo> listGuide = new List<GuideInfo>();

        public void Init()
        {
            Prefab.gameObject.SetActive(false);

            //리프레쉬를 통해 각각 가이드 확인
            RefreshUI();
        }

        public void Hide()
        {
            mainPanel.SetActive(false);
        }

        public void Show()
        {
            mainPanel.SetActive(true);
        }

        /// <summary>
        /// An achievement guide is skipped once it has any completion, has no metadata, has LvLock
        /// above the user's level, or has a positive record at index 0; for example, LvLock 5 with
        /// UserLevel 3 adds nothing.
        /// </summary>
        public void AddGuide(Override.Achievements.Achievement achieve)
        {
            if (achieve.Completes.Count >= 1)
            {
                return;
            }

            if (achieve.Metadata == null)
            {
                return;
            }

            if (achieve.Metadata.LvLock > UserDataManager.Instance.UserLevel)
            {
                return;
            }
            if (achieve.GetRecord(0) > 0)
            {
                return;
            }

            GuideInfo info = Instantiate(Prefab);
            info.gameObject.SetActive(true);
            // Passing false keeps the clone's local layout values from the template instead of
            // preserving its world position.
            info.transform.SetParent(Prefab.transform.parent, false);
            info.Init(achieve.Metadata);

            listGuide.Add(info);
        }

        public void AddGuide(Metadata.Guide meta)
        {
            if (meta == null)
            {
                return;
            }

            if (meta.Openlevel > UserDataManager.Instance.UserLevel)
            {
                return;
            }

            // BuyShip is offered only while the user owns fewer than two ships and has at least
            // 500 GameMoney. Highkurd and Colosseum are never added, and all other types pass
            // straight through.
            switch (meta.Type)
            {
                case Enums.Ingame.Guide.BuyShip:
                    if (UserDataManager.Instance.haveShips.Count >= 2)
                    {
                        return;
                    }

                    if (UserDataManager.Instance.GameMoney < 500)
                    {
                        return;
                    }

                    break;

                case Enums.Ingame.Guide.Highkurd:
                    // 하이컬드!!!기능 준비중!
                    return;

                case Enums.Ingame.Guide.Colosseum:
                    return;
            }

            GuideInfo info = Instantiate(Prefab);
            info.gameObject.SetActive(true);
            info.transform.SetParent(Prefab.transform.parent, false);
            info.Init(meta);

            listGuide.Add(info);
        }

        public override void RefreshUI()
        {
            base.RefreshUI();

            // 가이드 초기화
            foreach (GuideInfo info in listGuide)
            {
                Destroy(info.gameObject);
            }
            listGuide.Clear();

            // 일단 건조 가이드
            AddGuide(Compose.Instance);

            // 술먹는 해적 가이드
            AddGuide(DrunkenPirate.Instance);

            // 아이템 장착 가이드
            AddGuide(EquipItem.Instance);

            // 진화 가이드
            AddGuide(Evolution.Instance);

            // Every Guide row in the table is tried, so a new row produces an entry once its level
            // and type checks pass.
            ArrayList metaList = TableDataManager.GetMetadatas<Metadata.Guide>();
            foreach (Metadata.Guide meta in metaList)
            {
                AddGuide(meta);
            }

            // The background is hidden when no entry passed the checks, and shown otherwise.
            if (listGuide.Count <= 0)
            {
                BG.SetActive(false);
            }
            else
            {
                BG.SetActive(true);
            }
        }
    }
}
