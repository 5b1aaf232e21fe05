/*
 * Shows a guild's details from a Data.Guild and the actions the current user may take on it. Init
 * stores the data and calls RefreshUI. RefreshUI writes a field only when it is set: -1, null or
 * IsPublicSeted false leave the earlier text in place, so partial data can be shown. Button
 * visibility depends on whether the user has no guild, belongs to this guild, or belongs to
 * another. Leave and join send network messages, option changes open ChangeGuildOptionPanel, and
 * OnRecieveChangeGuildSettingMsg applies incoming setting changes to the displayed data.
 */
using Galrolio;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	[UIManager.UIAtt("GuildInfoPanel")]
	public class GuildInfoPanel : UI
	{
		//===== Delegate & Event =====//

		//===== Inspector =====//

		[SerializeField]
		private UIImageText guildLevelImageText;
		[SerializeField]
		private Text guildNameText;
		[SerializeField]
		private Text guildMasterNameText;
		[SerializeField]
		private Text memberCountText;
		[SerializeField]
		private Util.TableText securityTypeTableText;
		[SerializeField]
		private Text levelLimitText;
		[SerializeField]
		private Text colosseumScoreText;
		[SerializeField]
		private Text plunderScoreText;
		[SerializeField]
		private Text guildExpText;
		[SerializeField]
		private Text guildNextLevelExpText;
		[SerializeField]
		private Image guildExpGuageImage;
		[SerializeField]
		private Text guildNoticeText ;

		[SerializeField]
		private GameObject changeOptionButton;
		[SerializeField]
		private GameObject leaveButton;
		[SerializeField]
		private GameObject inviteButton;

		//===== Public Variable =====//

		public Data.Guild Data;

		//===== Private Variable =====//

		//===== unity Event =====//

		//===== Event =====//

		//===== Public Method =====//

		public override bool IsStackable()
		{
			return true;
		}

		public override void OnClickEscape()
		{
			OnClickClose();
		}

		public void Init(Data.Guild guildData)
		{
			this.Data = guildData;

			RefreshUI();
		}

		public override void RefreshUI()
		{
			// Level is written unconditionally; the other fields below are guarded.
			guildLevelImageText.SetNum((int)this.Data.Level);

			if (this.Data.Name != null)
			{
				guildNameText.text = this.Data.Name;
			}

			if (this.Data.MasterName != null)
			{
				guildMasterNameText.text = this.Data.GetMasterName();
			}

			if(this.Data.MemberNum != -1)
			{
				// Example: MemberNum 12 with a member limit of 30 shows "12 / 30".
				memberCountText.text = this.Data.MemberNum.ToString()+ " / "+Config.Guild.MemberLimit.ToString();
			}

			if(this.Data.IsPublicSeted)
			{
				securityTypeTableText.Init(Enums.TextCategory.System, this.Data.IsPublic ? 386 : 387);
			}

			if(this.Data.JoinLevel != -1)
			{
				levelLimitText.text = this.Data.JoinLevel.ToString()+ "Lv";
			}

			if (this.Data.ColoScore != -1)
			{
				colosseumScoreText.text =this.Data.ColoScore.ToString();
			}

			if(this.Data.PlunderScore != -1)
			{
				plunderScoreText.text = this.Data.PlunderScore.ToString();
			}

			if(this.Data.Exp != -1f)
			{
				guildExpText.text = this.Data.Exp.ToString();
			}

			if (this.Data.Exp != -1f)
			{
				guildNextLevelExpText.text = this.Data.Exp.ToString();
			}

			// The gauge is set full regardless of Exp.
			guildExpGuageImage.fillAmount = 1;

			if (this.Data.Notice != null)
			{
				guildNoticeText.text = this.Data.Notice;
			}

			// User without a guild (number 0): only the invite button can show, and only when the
			// user's level reaches JoinLevel.
			if (UserDataManager.Instance.GuildData.No == 0)
			{
				changeOptionButton.SetActive(false);
				leaveButton.SetActive(false);
				inviteButton.SetActive(UserDataManager.Instance.UserLevel >= this.Data.JoinLevel);
			}
			else if (UserDataManager.Instance.GuildData.No == this.Data.No)
			{
				// Member of this guild: master and submaster see the option button; the leave
				// button shows for any non-master, or for a master who is the sole member
				// (MemberNum 1).
				changeOptionButton.SetActive(UserDataManager.Instance.GuildMemberGrade == Schema.Enums.GuildGrade.Type.MASTER
					|| UserDataManager.Instance.GuildMemberGrade == Schema.Enums.GuildGrade.Type.SUBMASTER);

				leaveButton.SetActive(UserDataManager.Instance.GuildMemberGrade != Schema.Enums.GuildGrade.Type.MASTER
					|| this.Data.MemberNum == 1);

				inviteButton.SetActive(false);
			}
			else
			{
				// Member of a different guild: every action button is hidden.
				changeOptionButton.SetActive(false);
				leaveButton.SetActive(false);
				inviteButton.SetActive(false);
			}
		}

		/// <summary>
		/// 길드 정보변경 메시지 수신
		/// </summary>
		/// <param name="msg">메시지 내부 데이터</param>
		public void OnRecieveChangeGuildSettingMsg(Message.Module.Guild.ChangeGuildSetting msg)
		{
			// The stored data is updated first, so a later RefreshUI shows the same values as the
			// texts set here.
			this.Data.Notice = msg.Notice;
			this.Data.JoinLevel = msg.JoinLevel;
			this.Data.IsPublic = msg.IsPublic;

			guildNoticeText.text = Data.Notice;
			levelLimitText.text = Data.JoinLevel.ToString() + "Lv";
			securityTypeTableText.Init(Enums.TextCategory.System, this.Data.IsPublic ? 386 : 387);
		}

		/// <summary>
		/// 길드 정보 수정버튼 클릭
		/// </summary>
		public void OnClickGuildOptionChange()
		{
			UIManager.Instance.Show<Communication.ChangeGuildOptionPanel>().Init(this.Data);
		}

		/// <summary>
		/// 길드 탈퇴버튼 클릭
		/// </summary>
		public void OnClickLeaveGuild()
		{
			// Leaving needs confirmation; the leave message is sent only from the popup's first
			// button.
			var popup = UIManager.Instance.Create<UIPopup>().Init(UIPopup.PopupStyle.CommonOkCancel);
			popup.SetText(0, Enums.TextCategory.System, 496);
			popup.AddButtonEvent(0, OnLeaveGuild);
		}

		/// <summary>
		/// 길드 탈퇴 메시지 송신
		/// </summary>
		private void OnLeaveGuild()
		{
			Message.Module.Guild.LeaveGuild msg = new Message.Module.Guild.LeaveGuild();
			Galrolio.Network.Write(msg, true);
		}

        /// <summary>
        /// 길드 가입 신청 버튼 클릭
        /// </summary>
		public void OnClickRequestJoinGuild()
        {
			// A user below JoinLevel gets popup 554 and no request is sent.
			if(UserDataManager.Instance.UserLevel < this.Data.JoinLevel)
            {
				Popup.DefualtPopupStyle p = UIManager.Instance.Create<UIPopup>().Init(UIPopup.PopupStyle.CommonOk);
				p.SetText(0, Enums.TextCategory.System, 554);
				return;
            }

			Message.Module.Guild.RequestJoin msg = new Message.Module.Guild.RequestJoin();
			msg.GuildNo = this.Data.No;
			Galrolio.Network.Write(msg, true);
        }

		public void OnClickClose()
		{
			SyncAnimation.OnCloseAnim(this.gameObject, Close);
		}

		//===== Private Method =====//

		private void Close()
		{
			UIManager.Instance.Hide<GuildInfoPanel>();
		}
		//==================================================//
		//==   Create and Destory Methods				  ==//
		//==================================================//

		//==================================================//
		//==   Event Callback Methods					  ==//
		//==================================================//
	}
}
