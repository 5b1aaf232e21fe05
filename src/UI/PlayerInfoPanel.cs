/*
 * Shows a player profile popup and offers guild and friend actions on that player. Init stores the
 * User record and, if given, the list slot that opened the panel; Refresh then redraws that slot
 * and every section. Refresh skips fields holding -1 and picks which action buttons to show from
 * both players' guild numbers and grades. Each click handler sends one guild message, some after a
 * confirm popup. The static OnRecieveMsg applies an incoming UpdateMemberGrade or Mandate to the
 * open panel's Data and then redraws it.
 */
using UnityEngine;
using UnityEngine.UI;
using Data;
using Message.Module.Guild;
using System;

namespace UI
{
    [UIManager.UIAtt("PlayerInfoPanel")]
    public class PlayerInfoPanel : UI
    {
        [SerializeField] [Header("Resource")]
        private Sprite[] coloGradeBordSprites;
        [SerializeField] private Sprite[] coloGradeDecoSprites;
        [SerializeField] private Sprite[] coloGradeSprites;

        [SerializeField] [Header("Prefap")]
        private Image[] coloGradeBordImages;
        [SerializeField] private Image coloGradeDecoImage;
        [SerializeField] private Image coloGradeImage;
        [SerializeField] private Transform CaptinPirateCoinPos;
        [SerializeField] private UIImageText levelImageText;
        [SerializeField] private Text userNameText;
        [SerializeField] private GameObject guildParent;
        [SerializeField] private Text guildNameText;
        [SerializeField] private Text guildGradeText;
        [SerializeField] private Transform mainPirateCoinPos;
        [SerializeField] private Text coloWinCountText;
        [SerializeField] private Text coloScoreText;
        [SerializeField] private Text plunderScoreText;


        [SerializeField] private Text lastdateText;
        
        [SerializeField] private GameObject inviteButton;
        [SerializeField] private GameObject amityButton;

        [SerializeField] private GameObject guildGradeUpButton;
        [SerializeField] private GameObject guildGradeDownButton;
        
        [SerializeField] private GameObject memberDropButton;
        
        
        public Data.User Data;

        UICoin2D coin;

        /// <summary>
        /// The list slot that opened the panel; it is redrawn whenever the panel refreshes so both
        /// show the same grade.
        /// </summary>
        private global::UI.Communication.PlayerInfoSlot connectedSlot;


        public override bool IsStackable()
        {
            return true;
        }

        /// <summary>
        /// Escape goes through the animated close, not an immediate hide.
        /// </summary>
        public override void OnClickEscape()
        {
            OnClickClose();
        }

        public void Init(Data.User data, global::UI.Communication.PlayerInfoSlot createSlot = null)
        {
            Data = data;
            // A later Init without a slot keeps the slot from the earlier call.
            if (createSlot != null)
            {
                connectedSlot = createSlot;
            }
            Refresh();
        }

        /// <summary>
        /// Fields holding -1 are treated as not supplied and keep whatever they showed before.
        /// </summary>
        public void Refresh()
        {
            if (connectedSlot != null)
            {
                connectedSlot.RefreshUI();
            }

            ResourceManagerNew.Instance.Load(this.Data, true);

            if (this.Data.Level != -1)
            {
                this.levelImageText.SetNum(this.Data.Level);
            }
            this.userNameText.text = this.Data.GetName();

            // The guild line shows only for a known, non-zero guild number and a grade other than
            // Master; in every other case it is hidden.
            if (this.Data.GuildNo != -1 && this.Data.GuildMemberGrade != Schema.Enums.GuildGrade.Type.Master)
            {
                if (this.Data.GuildNo == 0)
                {
                    guildParent.SetActive(false);
                }
                else
                {
                    guildParent.SetActive(true);
                    guildNameText.text = this.Data.GuildName;
                    guildGradeText.text = Metadata.Text.GetEnumMetatext(this.Data.GuildMemberGrade).GetText();
                }

            }
            else
            {
                guildParent.SetActive(false);
            }


            if (this.Data.LastConnect != 0)
            {
                // LastConnect is passed to the DateTime(long) constructor, so it is read as ticks.
                lastdateText.text = Metadata.Text.GetLastTimeString(new DateTime(Data.LastConnect));
            }

            if (this.Data.CaptinPirateData != null)
            {
                // The coin view is created once under CaptinPirateCoinPos and reused on later
                // refreshes.
                if(coin == null)
                    coin = UIManager.Instance.Create<UICoin2D>(CaptinPirateCoinPos);
                coin.Init(this.Data.CaptinPirateData, true);
            }

            if(this.Data.ColoWin != -1)
            {
                coloWinCountText.text = this.Data.ColoWin.ToString();
            }
            if (this.Data.ColoScore != -1)
            {
                this.coloScoreText.text = this.Data.ColoScore.ToString();

                
                // The grade's Id indexes all three grade sprite arrays, so each needs an entry for
                // every grade Id.
                Metadata.Colosseum colo = Metadata.Colosseum.GetGradeByScore(Data.ColoScore);

                for (int i = 0; i < coloGradeBordImages.Length; i++)
                {
                    coloGradeBordImages[i].sprite = coloGradeBordSprites[colo.Id];
                }

                coloGradeDecoImage.sprite = coloGradeDecoSprites[colo.Id];
                coloGradeImage.sprite = coloGradeSprites[colo.Id];

            }
            if (this.Data.PlunderScore != -1)
            {
                this.plunderScoreText.text = this.Data.PlunderScore.ToString();
            }

            if (Data.GuildNo == -1)
            {
                inviteButton.SetActive(false);
            }
            else
            {
                // Invite appears only when the target has no guild (0), the local guild data has
                // arrived, and the local user belongs to a guild.
                inviteButton.SetActive(Data.GuildNo == 0 && UserDataManager.Instance.IsGuildDataReceived && UserDataManager.Instance.GuildData.No != 0);
            }

            // The friend button is hidden for an unknown player (-1) and for the local user's own
            // profile.
            if (Data.Idx == -1)
                amityButton.SetActive(false);
            else
                amityButton.SetActive(Data.Idx != UserDataManager.Instance.UserIdx);

            // The management buttons start hidden, so the early return below leaves them off for
            // players outside the local user's guild.
            guildGradeUpButton.SetActive(false);
            guildGradeDownButton.SetActive(false);
            memberDropButton.SetActive(false);

            if ( ! UserDataManager.Instance.IsGuildDataReceived || UserDataManager.Instance.GuildData.No == 0 || UserDataManager.Instance.GuildData.No != Data.GuildNo)
            {
                return;
            }

            //계약 권한이 있으면서, 나보다 높은 사람인 경우 True
            if ( (int)UserDataManager.Instance.GuildMemberGrade <= 2 && (int)UserDataManager.Instance.GuildMemberGrade < (int)Data.GuildMemberGrade)
            {
                // Lower grade numbers rank higher. Promotion is offered to a Master, or when the
                // target is at least two steps below. For example, with a local grade of 1, a
                // target of 3 can be promoted (1 < 2), but a target of 2 cannot.
                if(UserDataManager.Instance.GuildMemberGrade == Schema.Enums.GuildGrade.Type.Master ||  (int)UserDataManager.Instance.GuildMemberGrade < (int)Data.GuildMemberGrade - 1)
                {
                    guildGradeUpButton.SetActive(true);
                }
                // Targets below grade 4 can be demoted; from grade 4 on, the member can be removed
                // instead.
                if((int)Data.GuildMemberGrade < 4)
                {
                    guildGradeDownButton.SetActive(true);
                }
                else
                {
                    memberDropButton.SetActive(true);
                }
            }
        }

        public void OnClickInviteGuild()
        {
            RequestInvite info = new RequestInvite();
            info.Target = Data.Idx;
            Galrolio.Network.Write(info);
        }

        public void OnClickAmity()
        {
            GlobalSave.Instance.friendExhibitionName = userNameText.text;
            UIManager.Instance.Show<FriendlyPanel>().Init(Data.Idx);
        }

        public void OnClickGuildGradeUp()
        {
            // Promoting an Employee goes through a confirm popup and sends Mandate on OK instead
            // of a grade update.
            if (Data.GuildMemberGrade == Schema.Enums.GuildGrade.Type.Employee)
            {
                Popup.DefualtPopupStyle popup = UIManager.Instance.Create<UIPopup>().Init(UIPopup.PopupStyle.CommonOkCancel);
                popup.SetText((int)UIPopup.TEXT_POS.MainText, Enums.TextCategory.System, 494);
                popup.AddButtonEvent(0, new UIPopup.EventDelegate(SendMandateMsg));
                return;
            }

            UpdateMemberGrade info = new UpdateMemberGrade();
            info.Target = Data.Idx;
            if (Data.GuildMemberGrade == Schema.Enums.GuildGrade.Type.Member)
            {
                // A Member moves up two enum steps, any other grade moves up one.
                info.Type = Data.GuildMemberGrade - 2;
            }
            else
            {
                info.Type = Data.GuildMemberGrade - 1;
            }
            Galrolio.Network.Write(info);
        }

        void SendMandateMsg()
        {
            Mandate info = new Mandate();
            info.MemberIdx = Data.Idx;
            Galrolio.Network.Write(info);
        }

        public void OnClickGuildGradeDown()
        {
            UpdateMemberGrade info = new UpdateMemberGrade();
            info.Target = Data.Idx;
            // Demotion always moves the grade one enum step down the rank order.
            info.Type = Data.GuildMemberGrade + 1;
            Galrolio.Network.Write(info);
        }

        public void OnClickMemberDropButton()
        {
            // Removal is sent only from the popup's first button, through SendMemberDropMsg.
            Popup.DefualtPopupStyle popup = UIManager.Instance.Create<UIPopup>().Init(UIPopup.PopupStyle.CommonOkCancel);
            popup.SetText((int)UIPopup.TEXT_POS.MainText, Enums.TextCategory.System, 495);
            popup.AddButtonEvent(0, new UIPopup.EventDelegate(SendMemberDropMsg));
        }

        public void SendMemberDropMsg()
        {
            DropMember info = new DropMember();
            info.DropMemberIdx = Data.Idx;
            Galrolio.Network.Write(info);
        }

        /// <summary>
        /// Does nothing unless a PlayerInfoPanel is open; the update goes to that panel's Data.
        /// </summary>
        public static void OnRecieveMsg(object msgObject)
        {
            PlayerInfoPanel panel; 
            if(UIManager.Instance.TryGetPanel(out panel) == false)
            {
                return;
            }
            if(msgObject is UpdateMemberGrade)
            {
                // The new grade from the message replaces the cached one before the confirmation
                // popup and the redraw.
                panel.Data.GuildMemberGrade = (msgObject as UpdateMemberGrade).Type;

                UIManager.Instance.Create<UIPopup>().Init(UIPopup.PopupStyle.CommonOk).SetText((int)UIPopup.TEXT_POS.MainText, Enums.TextCategory.System, 567);
            }
            if(msgObject is Mandate)
            {
                panel.Data.GuildMemberGrade = Schema.Enums.GuildGrade.Type.Master;
            }
            if(panel.connectedSlot != null)
                 panel.connectedSlot.RefreshUI();

            panel.Refresh();
        }


        void StartAmity()
        {
        }

        #region close
        
        public void OnClickClose()
        {
            // Hiding is passed to the close animation as a callback, so the panel disappears only
            // after the animation.
            SyncAnimation.OnCloseAnim(this.gameObject, Close);
        }

        void Close()
        {
            UIManager.Instance.Hide<PlayerInfoPanel>();
        }
        
        #endregion
    }
}
