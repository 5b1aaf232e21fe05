/*
 * Draws one guild row in a list and turns clicks on it into guild network requests. Init stores
 * the row kind and the guild record, adds the row to an open CommunicationPanel and calls
 * RefreshUI. RefreshUI sets the shared parts (flag, border colours, name, level) and then passes
 * control to one Init* method per SlotType, which toggles widgets and fills labels. OnClickButton
 * sends the row's numbered buttons through the same SlotType to a handler that builds and sends
 * one message. OnClick handles a tap on the row itself and either opens guild details or, for
 * colony rankings, picks the guild as a war target.
 */
using Schema.Enums;
using System;
using Data;
using Message.Module.Guild;
using Util;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Communication
{
    public class GuildInfoSlot : UI
    {
        /// <summary>
        /// Set in Init and read by RefreshUI and OnClickButton; the three ranking kinds have no
        /// case in OnClickButton, so their buttons do nothing there.
        /// </summary>
        public enum SlotType
        {
            Join,            //가입
            WaitJoin,        //가입 대기
            Invite,          //초대
            GulidMember,     //길드맴버
            ColosseumRanking,//콜로세움 랭킹
            PlunderRanking,  //약탈전 랭킹
            ColonyRanking    //콜로니 랭킹
        }
    
        #region  Resource

        [Header("Resource")]
        [SerializeField] private Sprite onesMainBorderSprite;
        [SerializeField] private Sprite onesSubBorderSprite;
        [SerializeField] private Sprite otherMainBorderSprite;
        [SerializeField] private Sprite otherSubBorderSprite;
        [SerializeField] private Sprite selectMainBorderSprite;
        [SerializeField] private Sprite selectSubBorderSprite;
        /// <summary>
        /// This array and trophySprites are indexed by rank minus one for ranks 1 to 3 in the
        /// ranking views, so each needs at least three entries.
        /// </summary>
        [SerializeField] private Sprite[] rankerSubBorderSprites;
        [SerializeField] private Sprite[] trophySprites;
        #endregion

        #region Prefap

        [Header("Prefap")]
        [SerializeField] private Image mainBorderImage;
        [SerializeField] private Image subBorderImage;
        [SerializeField] private GameObject leftBordParent;

        [SerializeField] private UIImageText rankImageText;
        [SerializeField] private GameObject noneRankImage;
        [SerializeField] private Image mainRankImage;

        [SerializeField] private UIImageText guildLevelImageText;
        [SerializeField] private Text guildNameText;

        //sub title
        [SerializeField] private TableText subNameNoticeTableText;
        [SerializeField] private Text subNameText;

        //right text
        [SerializeField] private GameObject rightTextSetParent;
        [SerializeField] private TableText rightSubstringText;
        [SerializeField] private Text rightText;

        //buttons
        [SerializeField] private GameObject oneButtonsParent;
        [SerializeField] private TableText oneButtonTableText;

        [SerializeField] private GameObject towButtonsParent;
        [SerializeField] private TableText[] towButtonTableTexts;

        [SerializeField] private GameObject scoreParent;
        [SerializeField] private Text scoreText;

         [SerializeField]
        private Image guildIcon;

        #endregion

        private SlotType slotType;
        /// <summary>
        /// Every Init* and button handler reads this record, so it must be set by Init before
        /// RefreshUI or any click handler runs.
        /// </summary>
        public Data.Guild GuildData;

        [SerializeField] private GameObject Colony;
        [SerializeField] private Text ColonyScoreText;
        [SerializeField] private Text ColonyScoreRateText;
        /// <summary>
        /// Attack markers for the colony view; InitColonyRanking tints the ones from a computed
        /// index to the end black.
        /// </summary>
        [SerializeField] private Image[] ColonyAttacks;


        /// <summary>
        /// Stores the row kind and guild before anything else, because RefreshUI and the click
        /// handlers read both fields.
        /// </summary>
        public void Init(SlotType slotType, Data.Guild guildData)
        {
            this.slotType = slotType;
            GuildData = guildData;
            if (UserDataManager.Instance.GuildData != null && UserDataManager.Instance.GuildData.No == guildData.No)
            {

            }
            CommunicationPanel communicationPanel;
            // The row is added to playerGuildSlots only while a CommunicationPanel is open; a row
            // built without one is not registered.
            if(UIManager.Instance.TryGetPanel(out communicationPanel))
            {
                communicationPanel.playerGuildSlots.Add(this);
            }
            RefreshUI();
        }

        /// <summary>
        /// Can run again at any time; it sets the border back to the own-guild or other-guild
        /// sprites, so a selection look set by OnClick lasts only until the next refresh.
        /// </summary>
        public override void RefreshUI()
        {
            // Random.Range with int bounds excludes the upper bound, so the flag index is 0 to 10.
            guildIcon.sprite = ResourceManagerNew.Instance.Load<Sprite>("guild_icon.unity3d","Flags_"+UnityEngine.Random.Range(0,11).ToString());
            //main color
            if (UserDataManager.Instance.GuildData != null && UserDataManager.Instance.GuildData.No == GuildData.No)
            {
                // The local user's own guild gets the "ones" border sprites; the ranking views may
                // still replace the sub border for ranks 1 to 3.
                mainBorderImage.sprite = onesMainBorderSprite;
                subBorderImage.sprite = onesSubBorderSprite;
            }
            else
            {
                mainBorderImage.sprite = otherMainBorderSprite;
                subBorderImage.sprite = otherSubBorderSprite;
            }

            //common text
            guildNameText.text = GuildData.Name;
            guildLevelImageText.SetNum(GuildData.Level);

            // There is no default case, so a value outside the enum leaves only the shared parts
            // filled.
            switch (slotType)
            {
                case SlotType.Join:
                    InitJoin();
                    break;
                case SlotType.WaitJoin:
                    InitWaitJoin();
                    break;
                case SlotType.Invite:
                    InitInvite();
                    break;
                case SlotType.GulidMember:
                    InitGulidMember();
                    break;
                case SlotType.ColosseumRanking:
                    InitColosseumRanking();
                    break;
                case SlotType.PlunderRanking:
                    InitPlunderRanking();
                    break;
                case SlotType.ColonyRanking:
                    InitColonyRanking();
                    break;
            }

        }

        /// <summary>
        /// Fills a colony ranking row: rank badge, guild master name, colony score and rate, and
        /// the attack markers. It also selects the row once when the world map scene asks for this
        /// guild.
        /// </summary>
        void InitColonyRanking()
        {
            // 랭킹에 따른 이미지 변경
            leftBordParent.SetActive(true);
            // 오른쪽 부분 안 보이게
            rightTextSetParent.SetActive(false);
            scoreParent.SetActive(false);

            // 랭킹
            if (GuildData.ColoRanking <= 0)
            {
                // A rank of zero or below counts as unranked and shows only the placeholder image.
                mainRankImage.gameObject.SetActive(false);
                noneRankImage.SetActive(true);
                rankImageText.gameObject.SetActive(false);
            }
            else if (GuildData.ColoRanking < 4)
            {
                mainRankImage.gameObject.SetActive(true);
                noneRankImage.SetActive(false);
                rankImageText.gameObject.SetActive(false);

                // Ranks 1 to 3 get a trophy and a ranker sub border. For example, rank 2 reads
                // trophySprites[1] and rankerSubBorderSprites[1], replacing the border RefreshUI
                // just set.
                mainRankImage.sprite = trophySprites[GuildData.ColoRanking - 1];
                subBorderImage.sprite =
                    rankerSubBorderSprites[GuildData.ColoRanking - 1];
            }
            else
            {
                mainRankImage.gameObject.SetActive(false);
                noneRankImage.SetActive(false);
                rankImageText.gameObject.SetActive(true);
                // From rank 4 upward the number itself is drawn.
                rankImageText.SetNum((GuildData.ColoRanking));
            }
   
            //sub
            subNameNoticeTableText.Init(Enums.TextCategory.System, 366); //길드마스터 
            subNameText.text = GuildData.GetMasterName();

            // ColonyScore
            Colony.SetActive(true);
            ColonyScoreText.text = GuildData.ColoScore.ToString();
            // The rate is shown in brackets after the score, for example a ColonyRate of 45 gives
            // "(45%)".
            ColonyScoreRateText.text = "(" + GuildData.ColonyRate.ToString() + "%)";
            
            // Markers below index max stay as they are and the rest go black. For example, with
            // three markers and GuildAtkCnt 1, max is 1, so markers 2 and 1 are blackened and
            // marker 0 is left. The clamp keeps max from passing the array length.
            int max = 2 - GuildData.GuildAtkCnt;
            if ( max > ColonyAttacks.Length)
            {
                max = ColonyAttacks.Length;
            }

            if(UserDataManager.Instance.GuildData != null && GuildData.No == UserDataManager.Instance.GuildData.No)
            {
                // For the local user's own guild max becomes 0, so every marker is blackened.
                max = 0;
            }

            // Counts down from the last marker, so the blackened ones are always at the end of the
            // array.
            for (int i = ColonyAttacks.Length - 1; i >= max; i--)
            {
                ColonyAttacks[i].color = Color.black;
            }


            if (Scene.WorldmapScene.SceneOption != null && Scene.WorldmapScene.SceneOption.Colony_TargetGuildNo == GuildData.No  )
            {
                // The target is cleared before OnClick so that later refreshes of this row do not
                // select it again.
                Scene.WorldmapScene.SceneOption.Colony_TargetGuildNo = 0;
                OnClick();
            }
        }

        #region 정보들 갱신

        /// <summary>
        /// A guild-member row shows one info button, no rank badge and no join condition, only the
        /// guild master line.
        /// </summary>
        void InitGulidMember()
        {
            //buttons
            leftBordParent.SetActive(false);
            oneButtonsParent.SetActive(true);
            oneButtonTableText.Init(Enums.TextCategory.System, 357); // 정보

            // 資格
            mainRankImage.gameObject.SetActive(false);
            noneRankImage.SetActive(false);
            rankImageText.gameObject.SetActive(false);

            // 가입조건
            rightTextSetParent.SetActive(false);




            //sub
            subNameNoticeTableText.Init(Enums.TextCategory.System, 366); //길드마스터 
            subNameText.text = GuildData.GetMasterName();
        }

        /// <summary>
        /// Button 1 opens GuildInfoPanel with the current record and also requests fresh guild
        /// information by number; button 2 does nothing.
        /// </summary>
        void InitGulidMemberButton(int buttonNum)
        {
            switch (buttonNum)
            {
                case 1:
                        GuildInfoPanel guildInfo = UIManager.Instance.Show<GuildInfoPanel>();
                        guildInfo.Init(GuildData);
                GuildInfomation info = new GuildInfomation();
                info.GuildNo = GuildData.No;
                Galrolio.Network.Write(info);
                    break;

                case 2:
                    break;
            }
        }

        /// <summary>
        /// A join row shows the required level. It shows the single button only when the local user
        /// meets that level.
        /// </summary>
        private void InitJoin()
        {
            leftBordParent.SetActive(false);

            // 資格
            mainRankImage.gameObject.SetActive(false);
            noneRankImage.SetActive(false);
            rankImageText.gameObject.SetActive(false);

            // 가입조건
            rightTextSetParent.SetActive(true);
            // The condition is drawn red when the user is below JoinLevel. For example, a level 9
            // user and JoinLevel 10 gives red text and no button.
            if (UserDataManager.Instance.UserLevel < GuildData.JoinLevel)
            {
                rightSubstringText.Text.color = Color.red;
                rightText.color = Color.red;
            }
            else
            {
                // Both the label and the level value get the same light-blue tone when the level
                // is met.
                rightSubstringText.Text.color = new Color(0, 0.835f, 1);
                rightText.color = new Color(0, 0.835f, 1);
            }
            rightSubstringText.Init(Enums.TextCategory.System, 382);
            rightText.text = GuildData.JoinLevel.ToString() + " Lv";

            //sub
            subNameNoticeTableText.Init(Enums.TextCategory.System, 366); //길드마스터 
            subNameText.text = GuildData.GetMasterName();

            //buttons
            if (UserDataManager.Instance.UserLevel < GuildData.JoinLevel)
            {
                //buttons 
                oneButtonsParent.SetActive(false);
            }
            else
            {
                // The label depends on IsPublic, but JoinButton sends the same RequestJoin in both
                // cases.
                oneButtonsParent.SetActive(true);
                if (GuildData.IsPublic)
                {
                    oneButtonTableText.Init(Enums.TextCategory.System, 598); //즉시가입
                }
                else
                {
                    oneButtonTableText.Init(Enums.TextCategory.System, 368); //신청하기
                }
            }

        }

        /// <summary>
        /// Button 1 asks to join this guild by number; button 2 does nothing.
        /// </summary>
        void JoinButton(int buttonNum)
        {
            switch (buttonNum)
            {
                case 1:
                    RequestJoin requestJoin = new RequestJoin();
                    requestJoin.GuildNo = GuildData.No;
                    Galrolio.Network.Write(requestJoin);
                    break;

                case 2:
                    break;
            }
        }

        /// <summary>
        /// A pending-application row shows one cancel button and the guild master line, with no
        /// join condition.
        /// </summary>
        private void InitWaitJoin()
        {
            leftBordParent.SetActive(false);

            //buttons 
            oneButtonsParent.SetActive(true);
           
            // 資格
            mainRankImage.gameObject.SetActive(false);
            noneRankImage.SetActive(false);
            rankImageText.gameObject.SetActive(false);

            // 가입조건
            rightTextSetParent.SetActive(false);

            //buttons 
            oneButtonTableText.Init(Enums.TextCategory.System, 371); //가입 취소

            //sub
            subNameNoticeTableText.Init(Enums.TextCategory.System, 366); //길드마스터 
            subNameText.text = GuildData.GetMasterName();
        }

        /// <summary>
        /// Button 1 withdraws the pending application for this guild; button 2 does nothing.
        /// </summary>
        void WaitJoinButton(int buttonNum)
        {
            switch (buttonNum)
            {
                case 1:
                    CancelJoinGuild cancelJoin = new CancelJoinGuild();
                    cancelJoin.GuildNo = GuildData.No;
                    Galrolio.Network.Write(cancelJoin);
                    break;

                case 2:
                    break;
            }
        }

        /// <summary>
        /// An invite row uses the two-button set (accept, reject) and names the inviter instead of
        /// the guild master, so towButtonTableTexts needs at least two entries.
        /// </summary>
        private void InitInvite()
        {
            leftBordParent.SetActive(false);
            
            //buttons
            towButtonsParent.SetActive(true);

            // 資格
            mainRankImage.gameObject.SetActive(false);
            noneRankImage.SetActive(false);
            rankImageText.gameObject.SetActive(false);

            // 가입조건
            rightSubstringText.Init(Enums.TextCategory.System, 382);
            // The level label is filled here, but the parent that shows it is not switched on in
            // this method.
            rightText.text =  GuildData.JoinLevel.ToString() + " Lv";

            //sub
            subNameNoticeTableText.Init(Enums.TextCategory.System, 370); //초대 길드 마스터
            subNameText.text = GuildData.GetInviterName();

            // The accept button reads as immediate join when the guild is public or the inviter is
            // Master or Employee; otherwise it reads as an application.
            if (GuildData.IsPublic || GuildData.InviterGade == GuildGrade.Type.Master ||
                GuildData.InviterGade == GuildGrade.Type.Employee)
            {
                towButtonTableTexts[0].Init(Enums.TextCategory.System, 598); //즉시가입
            }
            else
            {
                towButtonTableTexts[0].Init(Enums.TextCategory.System, 368); //신청하기
            }

            towButtonTableTexts[1].Init(Enums.TextCategory.System, 374); //거절하기
        }

        /// <summary>
        /// Button 1 accepts the invite, button 2 rejects it; both send only the guild number.
        /// </summary>
        void InviteButton(int buttonNum)
        {
            switch (buttonNum)
            {
                case 1:
                    AcceptInvite acceptInvite = new AcceptInvite();
                    acceptInvite.GuildNo = GuildData.No;
                    // The local guild record takes the inviting guild's name before the accept
                    // message is sent.
                    UserDataManager.Instance.GuildData.Name =  GuildData.Name;
                    Galrolio.Network.Write(acceptInvite);
                    break;

                case 2:
                    RejectInvite rejectInvite = new RejectInvite();
                    rejectInvite.GuildNo = GuildData.No;
                    Galrolio.Network.Write(rejectInvite);
                    break;
            }

        }

        #endregion

        /// <summary>
        /// Shows the same rank badge rules as the colony view, using ColoRanking. It shows the
        /// score box with ColoScore and does not touch the colony block.
        /// </summary>
        void InitColosseumRanking()
        {

            // 랭킹에 따른 이미지 변경
            leftBordParent.SetActive(true);

            // 오른쪽 부분 안 보이게
            rightTextSetParent.SetActive(false);

            scoreParent.SetActive(true);

            // 랭킹
            if (GuildData.ColoRanking <= 0)
            {
                mainRankImage.gameObject.SetActive(false);
                noneRankImage.SetActive(true);
                rankImageText.gameObject.SetActive(false);
            }
            else if (GuildData.ColoRanking < 4)
            {
                mainRankImage.gameObject.SetActive(true);
                noneRankImage.SetActive(false);
                rankImageText.gameObject.SetActive(false);

                mainRankImage.sprite = trophySprites[GuildData.ColoRanking - 1];
                subBorderImage.sprite =
                    rankerSubBorderSprites[GuildData.ColoRanking - 1];
            }
            else
            {
                mainRankImage.gameObject.SetActive(false);
                noneRankImage.SetActive(false);
                rankImageText.gameObject.SetActive(true);
                rankImageText.SetNum((GuildData.ColoRanking));
            }

            scoreText.text = GuildData.ColoScore.ToString();

            //sub
            subNameNoticeTableText.Init(Enums.TextCategory.System, 366); //길드마스터 
            subNameText.text = GuildData.GetMasterName();
        }

        /// <summary>
        /// Uses the same badge rules with PlunderRanking and shows PlunderScore in the score box.
        /// </summary>
        void InitPlunderRanking()
        {
            // 랭킹에 따른 이미지 변경
            leftBordParent.SetActive(true);

            // 오른쪽 부분 안 보이게
            rightTextSetParent.SetActive(false);

            scoreParent.SetActive(true);

            // 랭킹
            if (GuildData.PlunderRanking <= 0)
            {
                mainRankImage.gameObject.SetActive(false);
                noneRankImage.SetActive(true);
                rankImageText.gameObject.SetActive(false);
            }
            else if (GuildData.PlunderRanking < 4)
            {
                mainRankImage.gameObject.SetActive(true);
                noneRankImage.SetActive(false);
                rankImageText.gameObject.SetActive(false);

                mainRankImage.sprite = trophySprites[GuildData.PlunderRanking - 1];
                subBorderImage.sprite =
                    rankerSubBorderSprites[GuildData.PlunderRanking - 1];
            }
            else
            {
                mainRankImage.gameObject.SetActive(false);
                noneRankImage.SetActive(false);
                rankImageText.gameObject.SetActive(true);
                rankImageText.SetNum((GuildData.PlunderRanking));
            }

            scoreText.text = GuildData.PlunderScore.ToString();

            //sub
            subNameNoticeTableText.Init(Enums.TextCategory.System, 366); //길드마스터 
            subNameText.text = GuildData.GetMasterName();
        }

        /// <summary>
        /// Button numbers come from the row's buttons; row kinds without a case here, the rankings,
        /// ignore them.
        /// </summary>
        public void OnClickButton(int buttonNum)
        {
            switch (slotType)
            {
                case SlotType.Join:
                    JoinButton(buttonNum);
                    break;
                case SlotType.GulidMember:
                    InitGulidMemberButton(buttonNum);
                    break;
                case SlotType.Invite:
                    InviteButton(buttonNum);
                    break;
                case SlotType.WaitJoin:
                    WaitJoinButton(buttonNum);
                    break;
            }
        }

        /// <summary>
        /// A tap on a colony ranking row picks the guild as a target; any other row opens the guild
        /// information panel.
        /// </summary>
        public void OnClick()
        {
            if (slotType == SlotType.ColonyRanking)
            {
                // A user without a guild (no record or number 0) only gets the info panel and a
                // GuildInfomation request, and the target logic below is skipped.
                if(UserDataManager.Instance.GuildData == null || UserDataManager.Instance.GuildData.No == 0)
                {
                    GuildInfoPanel panel =  UIManager.Instance.Show<GuildInfoPanel>();
                    GuildInfomation info = new GuildInfomation();
                    info.GuildNo = GuildData.No;
                    Galrolio.Network.Write(info);
                    return;
                }

                ColonyPanel panel2;
                if (UIManager.Instance.TryGetPanel(out panel2))
                {
                    // The war member list is asked for as an attack on the zone the ColonyPanel
                    // currently shows.
                    GetGuildWarsMemberList info = new GetGuildWarsMemberList();
                    info.GuildNo = GuildData.No;
                    info.Attack = true;
                    info.Zone = panel2.GetZoneNumber();
                    Galrolio.Network.Write(info);
                    panel2.SettingGuildName(GuildData);
                }

                CommunicationPanel communicationPanel;
                if(UIManager.Instance.TryGetPanel(out communicationPanel))
                {
                    communicationPanel.RefreshGuildSlot();
                    // The selection sprites are set after RefreshGuildSlot, so that call cannot
                    // undo them for this row.
                    mainBorderImage.sprite = selectMainBorderSprite;
                    subBorderImage.sprite = selectSubBorderSprite;
                }
                
            }
            else
            {
                 // Opens the panel with the cached record first, then requests fresh guild
                 // information by number.
                 GuildInfoPanel guildInfo = UIManager.Instance.Show<GuildInfoPanel>();
                  guildInfo.Init(GuildData);
                  GuildInfomation info = new GuildInfomation();
                  info.GuildNo = GuildData.No;
                  Galrolio.Network.Write(info);
            }
        }
    }
}
