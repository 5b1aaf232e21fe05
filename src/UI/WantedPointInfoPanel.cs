/*
 * Shows the player's wanted-point record and the rank table alongside a communication panel. Init
 * sets the season countdown, builds one slot per WantedRank entry in reverse order, and opens the
 * CommunicationPanel with this panel's close handler, moving the season countdown under it.
 * RefreshWantedPointInfoUI runs every frame and from the static ReciveMessege. While
 * UpdateWantedPointTime lies in the future it shows the countdown, wins, losses and score; once
 * that time has passed it shows placeholders.
 */
using System;
using Schema.Enums;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    [UIManager.UIAtt("WantedPointInfoPanel")]
    public class WantedPointInfoPanel : UI
    {
        [SerializeField]
        private Text winText;

        [SerializeField]
        private Text loseText;

        [SerializeField]
        private Text scoreText;

        [SerializeField]
        private Text dDayText;

        [SerializeField]
        private WantedPointInfoPanelSlot slotPrefap;

        [SerializeField]
        private Transform listParent;

        [SerializeField]
        private Transform seasonDdayParent;

        [SerializeField]
        private Text seasonDdayText;

        /// <summary>
        /// Static so message handling can refresh the panel without holding a reference; does
        /// nothing when the panel is not open.
        /// </summary>
        public static void ReciveMessege()
        {
            WantedPointInfoPanel wantPointInfo;
            if (UIManager.Instance.TryGetPanel<WantedPointInfoPanel>(out wantPointInfo) == false)
                return;
            wantPointInfo.RefreshWantedPointInfoUI();
        }

        public void Init()
        {
            //시즌 종료 시간까지 
            seasonDdayText.text = Metadata.Text.GetDDayString(UserDataManager.Instance.wantedPointFinishTime, Enums.TimeTextType.D_H_M_S);
            
            // The season countdown is written only in Init, while the update countdown is
            // refreshed every frame.
            RefreshWantedPointInfoUI();

            //랭크 리스트 갱신
            var wantedRankList = TableDataManager.GetMetadatas<Metadata.WantedRank>();
            //역 순으로 그리기
            for (int i = wantedRankList.Count - 1; i >= 0; --i)
            {
                // Each clone is activated explicitly, then initialized from its rank entry; the
                // last table entry becomes the first child.
                WantedPointInfoPanelSlot wantedRankSlot = Instantiate(slotPrefap);
                wantedRankSlot.transform.SetParent(listParent, false);
                wantedRankSlot.gameObject.SetActive(true);
                wantedRankSlot.Init(wantedRankList[i] as Metadata.WantedRank);
            }
            RefreshUI();

            //커뮤니케이션 판넬 띄우기
            Communication.CommunicationPanel communication = UIManager.Instance.Show<Communication.CommunicationPanel>();
            communication.Init(Communication.CommunicationPanel.Initer.WantedPoint, OnClickCloseButton);
            // Moves the season countdown into the communication panel's hierarchy, so it shows
            // with that panel.
            seasonDdayParent.SetParent(communication.transform);
        }

        private void Update()
        {
            // Runs every frame so the countdown keeps ticking.
            RefreshWantedPointInfoUI();
        }

        public void RefreshWantedPointInfoUI()
        {
            // Once the update time is not in the future, placeholders are shown and the stat texts
            // are skipped.
            if (UserDataManager.Instance.UpdateWantedPointTime > DateTime.UtcNow)
            {
                dDayText.text = Metadata.Text.GetDDayString(UserDataManager.Instance.UpdateWantedPointTime, Enums.TimeTextType.D_H_M_S);
            }
            else
            {
                dDayText.text = "---";
                winText.text = "0";
                loseText.text = "0";
                scoreText.text = "0";
                return;
            }

            //승리 횟수
            winText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 672)).
                GetSubstituteText(UserDataManager.Instance.UpdateWantedPointWin);

            //패배 횟수
            loseText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 672)).
                GetSubstituteText(UserDataManager.Instance.UpdateWantedPointLose);

            //랭킹 점수
            string wantedPoint = Util.String.SeparatComma(UserDataManager.Instance.UpdateWantedPointScore, true);
            // The score is comma-grouped first and then substituted into text 675; wins and losses
            // share text 672.
            scoreText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 675)).GetSubstituteText(wantedPoint);
        }

        public void OnClickCloseButton()
        {
            // Hides both panels, matching the pair that Init opened.
            UIManager.Instance.Hide<WantedPointInfoPanel>();
            UIManager.Instance.Hide<global::UI.Communication.CommunicationPanel>();
        }

        public void OnClickSeasonReward()
        {
            UIManager.Instance.Show<WantedRewardPanel>().Init();
        }

        public void OnClickWatedPointShop()
        {
            UIManager.Instance.Show<PirateCoinShopPanel>().InitNormalShop(0, 0);
        }
    }
}
