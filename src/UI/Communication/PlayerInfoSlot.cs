using Message.Module.Guild;
using Util;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Communication
{
    /// <summary>
    /// List row for one player: ranking entries, friends and guild members.
    /// Clicking the row opens the player's info panel linked to this slot.
    /// </summary>
    public class PlayerInfoSlot : UI
    {
        public enum SlotType
        {
            GuildMember,        //길드맴버
            FriendList,         //친구
            ColosseumRanking,   //콜로세움 랭킹
            PlunderRanking,     //약탈전 랭킹
            WantedPointRanking, //현상금 랭킹
            ArenaRanking        //아레나 랭킹
        }

        [Header("Resource")]
        [SerializeField] private Sprite[] trophySprites;

        [Header("Prefap")]
        [SerializeField] private GameObject leftBordParent;
        [SerializeField] private UIImageText rankImageText;
        [SerializeField] private GameObject noneRankImage;
        [SerializeField] private Image mainRankImage;

        [SerializeField] private UIImageText levelImageText;
        [SerializeField] private Text nameText;

        [SerializeField] private TableText subNameNoticeTableText;
        [SerializeField] private Text subNameText;

        [SerializeField] private GameObject scoreParent;
        [SerializeField] private Text scoreText;

        [SerializeField] private Toggle warToggle;

        private SlotType slotType;
        public Data.User UserData;
        /// <summary>
        /// OnClickToggle returns while this is set, so setting warToggle.isOn inside RefreshUI is
        /// never sent to the server.
        /// </summary>
        private bool refreshing;

        public void Init(SlotType slotType, Data.User userData)
        {
            this.slotType = slotType;
            UserData = userData;
            CommunicationPanel communicationPanel;
            // Only guild member rows are tracked, and only while the CommunicationPanel is open.
            // MemberGuildTap uses this list to clear and drop rows.
            if (slotType == SlotType.GuildMember && UIManager.Instance.TryGetPanel(out communicationPanel))
            {
                communicationPanel.playerGuildMemberSlots.Add(this);
            }
            RefreshUI();
        }

        public override void RefreshUI()
        {
            refreshing = true;
            nameText.text = UserData.GetName();
            // A level of -1 hides the level text.
            levelImageText.gameObject.SetActive(UserData.Level != -1);
            levelImageText.SetNum(UserData.Level);
            warToggle.gameObject.SetActive(slotType == SlotType.GuildMember);
            // Both are switched on first and hidden again per type, so a slot re-initialised with
            // another type does not keep the old state.
            scoreParent.SetActive(true);
            leftBordParent.SetActive(true);

            switch (slotType)
            {
                case SlotType.GuildMember:
                    leftBordParent.SetActive(false);
                    scoreParent.SetActive(false);
                    subNameNoticeTableText.Init(Metadata.Text.GetEnumMetatext(UserData.GuildMemberGrade));
                    subNameText.text = string.Empty;
                    warToggle.isOn = UserData.OnOff == Schema.Enums.Toggle.Type.On;
                    // Only a guild master can change a member's war toggle; the others see it
                    // read-only.
                    warToggle.interactable = UserDataManager.Instance.GuildMemberGrade == Schema.Enums.GuildGrade.Type.Master;
                    break;
                case SlotType.FriendList:
                    leftBordParent.SetActive(false);
                    scoreParent.SetActive(false);
                    subNameText.text = UserData.GuildName;
                    break;
                case SlotType.ColosseumRanking:
                    SetRank(UserData.ColoRanking, UserData.ColoScore);
                    break;
                case SlotType.PlunderRanking:
                    SetRank(UserData.PlunderRanking, UserData.PlunderScore);
                    break;
                case SlotType.WantedPointRanking:
                    SetRank(UserData.WantedPointRanking, UserData.WantedPointScore);
                    break;
                case SlotType.ArenaRanking:
                    SetRank(UserData.ArenaRanking, UserData.ArenaScore);
                    break;
            }
            refreshing = false;
        }

        /// <summary>
        /// Rank 0 or below shows the "no rank" image, ranks 1 to 3 a trophy, the rest the number.
        /// </summary>
        void SetRank(int rank, int score)
        {
            // trophySprites needs at least three entries; rank 2, for example, uses
            // trophySprites[1].
            mainRankImage.gameObject.SetActive(rank > 0 && rank < 4);
            noneRankImage.SetActive(rank <= 0);
            rankImageText.gameObject.SetActive(rank >= 4);
            if (rank > 0 && rank < 4)
            {
                mainRankImage.sprite = trophySprites[rank - 1];
            }
            else if (rank >= 4)
            {
                rankImageText.SetNum(rank);
            }

            scoreText.text = score.ToString();
            subNameText.text = UserData.GuildName;
        }

        /// <summary>
        /// Updates for other players are ignored, so the same update can be passed to every row.
        /// </summary>
        public void RecieveToggleBtn(int idx, bool toggle)
        {
            if (UserData.Idx != idx)
            {
                return;
            }
            UserData.OnOff = toggle ? Schema.Enums.Toggle.Type.On : Schema.Enums.Toggle.Type.Off;
            RefreshUI();
        }

        public void OnClickToggle(bool isOn)
        {
            // Skips changes made during RefreshUI and changes that match the current state, so
            // only a real change by the user sends ToggleGuildWarMember. The local state only
            // changes in RecieveToggleBtn.
            if (refreshing || isOn == (UserData.OnOff == Schema.Enums.Toggle.Type.On))
            {
                return;
            }
            ToggleGuildWarMember info = new ToggleGuildWarMember();
            info.Idx = UserData.Idx;
            info.OnOff = isOn ? Schema.Enums.Toggle.Type.On : Schema.Enums.Toggle.Type.Off;
            Galrolio.Network.Write(info);
        }

        public void OnClick()
        {
            // The panel opens at once with the data this row has, and a GetUserInfo request for
            // the same player is sent after it.
            UIManager.Instance.Show<PlayerInfoPanel>().Init(UserData, this);
            Message.Module.Synchronize.GetUserInfo info = new Message.Module.Synchronize.GetUserInfo();
            info.Idx = UserData.Idx;
            Galrolio.Network.Write(info);
        }
    }
}
