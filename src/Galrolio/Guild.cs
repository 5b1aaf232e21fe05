/*
 * Reacts to guild replies from the server by overriding the base module's per-message callbacks,
 * each of which receives a Notifier and a typed message. Most handlers check the message's Result
 * first. Known failures open a CommonOk popup with a system text id. Otherwise the handler updates
 * shared state on UserDataManager.Instance (guild data, member grade, currency, war zones, plunder
 * times) and passes the message to static UI entry points or to panels found with TryGetPanel. The
 * colony battle handlers fill static scene options on InGameScene or WorldmapScene before calling
 * LoadScene, and the cancel path reads what the begin path stored.
 */
using UnityEngine;
using System;
using Schema;
using Message.Module.Guild;
using Engine.Framework;
using Scene;
using Galrolio;

namespace Galrolio
{
    /// <summary>
    /// 길드 메시지 핸들러
    /// </summary>
    public class Guild : Schema.Module.Guild
    {
        #region 길드 에러 메시지 팝업

        /// <summary>
        /// Does nothing for OK. Any other code starts from text id 628 and is replaced only for the
        /// nine raw codes listed; for example 7005 gives 885, while a code such as 7010 keeps 628.
        /// </summary>
        public void PopupGuildError(Schema.Enums.ErrorCode.Type Result)
        {
            if (Result != Schema.Enums.ErrorCode.Type.OK)
            {
                int Id = 628;
                // The cases are plain integers, so the enum is cast to int; a code missing from
                // the switch falls through with the default id.
                switch ((int)Result)
                {
                    case 7001:
                        Id = 877;
                        break;
                    case 7003:
                        Id = 878;
                        break;
                    case 7005:
                        Id = 885;
                        break;
                    case 7002:
                        Id = 888;
                        break;
                    case 7004:
                        Id = 881;
                        break;
                    case 7006:
                        Id = 886;
                        break;
                    case 7007:
                        Id = 895;
                        break;
                    case 7008:
                        Id = 900;
                        break;
                    case 7009:
                        Id = 871;
                        break;
                }
                // The popup is a single OK popup whose text slot 0 takes the chosen id from the
                // System text category.
                var popup = UIManager.Instance.Create<UI.UIPopup>();
                var style = popup.Init(UI.UIPopup.PopupStyle.CommonOk);
                style.SetText(0, Enums.TextCategory.System, Id);
            }
        }
        #endregion
        #region 길드정보
        /// <summary>
        /// The grade, guild data and received flag are all set before InPortPanel is notified, so
        /// the panel reads up-to-date guild data.
        /// </summary>
        protected override void OnIsGuildMember(Notifier notifier, IsGuildMember msg)
        {
            UserDataManager.Instance.GuildMemberGrade = msg.Grade;

            UserDataManager.Instance.GuildData.Init(msg);
            
            UserDataManager.Instance.IsGuildDataReceived = true;

            UI.InPortPanel inPortPanel = null;
            // The notification happens only while InPortPanel exists; otherwise the stored data
            // waits for the panel to read it later.
            if (UIManager.Instance.TryGetPanel<UI.InPortPanel>(out inPortPanel))
            {
                inPortPanel.OnReceiveGuildData();
            }

            // War zones are assigned after the InPortPanel callback, so that callback still sees
            // the zone list held before this message.
            UserDataManager.Instance.GuildWarZones = msg.GuildWarsZones;
        }

        protected override void OnGuildWarsTime(Notifier notifier, GuildWarsTime msg)
        {
            // DateTime(long) treats each server value as a tick count (100-nanosecond units since
            // 0001-01-01) with unspecified kind.
            UserDataManager.Instance.PlunderEnd = new DateTime(msg.PlunderEnd);
            UserDataManager.Instance.PlunderStart = new DateTime(msg.PlunderStart);
            UserDataManager.Instance.PlunderNext = new DateTime(msg.PlunderNext);
        }
        #endregion
        #region 길드생성

        /// <summary>
        /// Three results stop early. ServerMsgError shows nothing, a duplicate name shows text 120
        /// and the gold failure shows text 4. Every other result falls through and is treated as a
        /// created guild, with the creator stored as Leader.
        /// </summary>
        protected override void OnCreateGuild(Notifier notifier, CreateGuild msg)
        {
            if (msg.Result == CreateGuild.ErrorCode.ServerMsgError)
            {
                // 서버가 주는 자체 메시지 처리가 필요할때 사용합니다.
                return;
            }
            else if (msg.Result == CreateGuild.ErrorCode.Fail_DuplicateName)
            {
                var popup = UIManager.Instance.Create<UI.UIPopup>();
                var style = popup.Init(UI.UIPopup.PopupStyle.CommonOk);
                style.SetText(0, Enums.TextCategory.System, 120);
                return;
            }
            else if (msg.Result == CreateGuild.ErrorCode.Fail_AOVE_GOLD)
            {
                var popup = UIManager.Instance.Create<UI.UIPopup>();
                var style = popup.Init(UI.UIPopup.PopupStyle.CommonOk);
                style.SetText(0, Enums.TextCategory.System, 4);
                return;
            }

            // Currency from the reply replaces the stored currency, presumably reflecting the
            // creation cost.
            UserDataManager.Instance.SetCurrency(msg.Currency);

            UserDataManager.Instance.GuildData.Init(msg);
            UserDataManager.Instance.GuildMemberGrade = Schema.Enums.GuildGrade.Type.Leader;

            // The message reaches the communication panel through a static method, so no open
            // panel instance is needed here.
            UI.Communication.CommunicationPanel.OnReceiveServerMessege(msg);
        }
        #endregion
        #region 검색
        /// <summary>
        /// Search results are forwarded whatever their Result; the panel decides how to show them.
        /// </summary>
        protected override void OnSearching(Notifier notifier, Searching msg)
        {
            UI.Communication.CommunicationPanel.OnReceiveServerMessege(msg);
        }
        #endregion home
        #region 길드가입요청

        protected override void OnRequestJoin(Notifier notifier, RequestJoin msg)
        {
            // Only Success and SuccessRequestJoinLimit change local guild state; every other
            // result returns or only shows text.
            if (msg.Result == RequestJoin.ErrorCode.ServerMsgError)
            {
                // 서버가 주는 자체 메시지 처리가 필요할때 사용합니다.
                return;
            }
            else if (msg.Result == RequestJoin.ErrorCode.Fail_DuplicateRequest)
            {
                // Text 569 is the same text used for duplicate results in the invite and accept
                // handlers below.
                var style = UIManager.Instance.Create<UI.UIPopup>().Init(UI.UIPopup.PopupStyle.CommonOk);
                style.SetText(0, Enums.TextCategory.System, 569);
                return;
            }
            else if (msg.Result == RequestJoin.ErrorCode.Fail_AOVE_MAX_GUILD_MEMBER)
            {
                var style = UIManager.Instance.Create<UI.UIPopup>().Init(UI.UIPopup.PopupStyle.CommonOk);
                style.SetText(0, Enums.TextCategory.System, 554);
                return;
            }
            else if (msg.Result == RequestJoin.ErrorCode.Success || msg.Result == RequestJoin.ErrorCode.SuccessRequestJoinLimit)
            {
                // Only the guild number and name are set; the other GuildData fields keep whatever
                // they held before.
                UserDataManager.Instance.GuildData.No = msg.GuildNo;
                UserDataManager.Instance.GuildData.Name = msg.GuildName;
                // A pending applicant is stored as Request; a public guild's joiner is a member.
                UserDataManager.Instance.GuildMemberGrade = msg.Result == RequestJoin.ErrorCode.Success ? Schema.Enums.GuildGrade.Type.Request : Schema.Enums.GuildGrade.Type.Member;

                UI.Communication.CommunicationPanel.OnReceiveServerMessege(msg);
                return;
            }
            else if (msg.Result == RequestJoin.ErrorCode.Fail_AOVE_LIMIT)
            {
                // This is the only failure here that both shows a popup and forwards the message
                // to the panel. A result not matched by any branch does nothing at all.
                var style = UIManager.Instance.Create<UI.UIPopup>().Init(UI.UIPopup.PopupStyle.CommonOk);
                style.SetText(0, Enums.TextCategory.System, 571);
                UI.Communication.CommunicationPanel.OnReceiveServerMessege(msg);
            }
        }
        #endregion
        #region 가입요청취소
        /// <summary>
        /// Forwarded without a Result check.
        /// </summary>
        protected override void OnCancelJoinGuild(Notifier notifier, CancelJoinGuild msg)
        {
            UI.Communication.CommunicationPanel.OnReceiveServerMessege(msg);
        }
        #endregion
        #region 가입요청리스트, 초대해준사람리스트
        /// <summary>
        /// Forwarded without a Result check, as is the invite list below.
        /// </summary>
        protected override void OnRequestJoinList(Notifier notifier, RequestJoinList msg)
        {
            UI.Communication.CommunicationPanel.OnReceiveServerMessege(msg);
        }
        
        protected override void OnWaitAcceptInviteList(Notifier notifier, WaitAcceptInviteList msg)
        {
            UI.Communication.CommunicationPanel.OnReceiveServerMessege(msg);
        }
        #endregion 아래는 home이용자 일때
        #region 초대거절
        protected override void OnRejectInvite(Notifier notifier, RejectInvite msg)
        {
            UI.Communication.CommunicationPanel.OnReceiveServerMessege(msg);
        }
        #endregion
        #region 초대수락
        /// <summary>
        /// AOVE_MAX_GUILD_MEMBER returns with no popup and no forwarding, and a duplicate shows
        /// text 569. Every other result, failures included, reaches the forwarding call at the end.
        /// Only Success changes local guild state.
        /// </summary>
        protected override void OnAcceptInvite(Notifier notifier, AcceptInvite msg)
        {
            if (msg.Result == AcceptInvite.ErrorCode.AOVE_MAX_GUILD_MEMBER)
            {
                return;
            }
            else if (msg.Result == AcceptInvite.ErrorCode.Fail_DuplicateRequest)
            {
                var style = UIManager.Instance.Create<UI.UIPopup>().Init(UI.UIPopup.PopupStyle.CommonOk);
                style.SetText(0, Enums.TextCategory.System, 569);
                return;
            }
            else if (msg.Result == AcceptInvite.ErrorCode.Success)
            {
                //있으면 상태변경
                UserDataManager.Instance.GuildData.No = msg.GuildNo;
                UserDataManager.Instance.GuildData.Name = msg.GuildName;
                // After accepting an invite the user is stored with the Request grade, not as a
                // member.
                UserDataManager.Instance.GuildMemberGrade = Schema.Enums.GuildGrade.Type.Request;
            }
            UI.Communication.CommunicationPanel.OnReceiveServerMessege(msg);
        }
        #endregion
        #region 길드멤버보기
        /// <summary>
        /// Only a successful member list reaches the panel; failures are dropped silently.
        /// </summary>
        protected override void OnGuildMembers(Notifier notifier, GuildMembers msg)
        {
            if (msg.Result != GuildMembers.ErrorCode.Success)
            {
                return;
            }
            UI.Communication.CommunicationPanel.OnReceiveServerMessege(msg);
        }
        #endregion
        #region 길드원 장기권한 부여,,간부?
        /// <summary>
        /// Successful grade changes go to the player info panel, not the communication panel.
        /// </summary>
        protected override void OnUpdateMemberGrade(Notifier notifier, UpdateMemberGrade msg)
        {
            if (msg.Result != UpdateMemberGrade.ErrorCode.Success)
            {
                return;
            }
            UI.PlayerInfoPanel.OnRecieveMsg(msg);
        }
        #endregion 여기서부터 리더만이용
        #region 가입대기자인원
        /// <summary>
        /// Forwarded without a Result check.
        /// </summary>
        protected override void OnWaitAcceptJoinList(Notifier notifier, WaitAcceptJoinList msg)
        {
            UI.Communication.CommunicationPanel.OnReceiveServerMessege(msg);
        }
        #endregion
        #region 가입수락
        /// <summary>
        /// ServerMsgError is silent. The member-limit failure shows text 553 and still forwards,
        /// and the max-member failure shows 569 without forwarding. Success and any unmatched
        /// result are forwarded at the end.
        /// </summary>
        protected override void OnAcceptJoin(Notifier notifier, AcceptJoin msg)
        {
            if (msg.Result == AcceptJoin.ErrorCode.ServerMsgError)
            {
                // 서버가 주는 자체 메시지 처리가 필요할때 사용합니다.
                return;
            }
            else if (msg.Result == AcceptJoin.ErrorCode.AOVE_GUILD_MEMBER_LIMIT)
            {
                var style = UIManager.Instance.Create<UI.UIPopup>().Init(UI.UIPopup.PopupStyle.CommonOk);
                style.SetText(0, Enums.TextCategory.System, 553);
                UI.Communication.CommunicationPanel.OnReceiveServerMessege(msg);
                return;
            }
            else if (msg.Result == AcceptJoin.ErrorCode.AOVE_MAX_GUILD_MEMBER)
            {
                var style = UIManager.Instance.Create<UI.UIPopup>().Init(UI.UIPopup.PopupStyle.CommonOk);
                style.SetText(0, Enums.TextCategory.System, 569);
                return;
            }
            UI.Communication.CommunicationPanel.OnReceiveServerMessege(msg);
        }
        #endregion
        #region 가입거절
        protected override void OnRejectJoin(Notifier notifier, RejectJoin msg)
        {
            // A failed reject returns early, so the panel is told only about successful rejects.
            if (msg.Result != RejectJoin.ErrorCode.Success)
            {
                return;
            }
            UI.Communication.CommunicationPanel.OnReceiveServerMessege(msg);
        }
        #endregion

        #region 길드탈퇴

        /// <summary>
        /// Only LeaderCantLeave is filtered out. Every other result clears the local guild state as
        /// if the user had left.
        /// </summary>
        protected override void OnLeaveGuild(Notifier notifier, LeaveGuild msg)
        {
            if (msg.Result == LeaveGuild.ErrorCode.LeaderCantLeave)
            {
                // 서버가 주는 자체 메시지 처리가 필요할때 사용합니다.
                return;
            }

            // Both guild panels are hidden before the state is reset, so they are not left showing
            // a guild the user no longer belongs to.
            UIManager.Instance.Hide<UI.Communication.CommunicationPanel>();
            UIManager.Instance.Hide<UI.GuildInfoPanel>();
            // A new Data.Guild replaces the old object, so code still holding the previous
            // reference keeps the old values. No is then set to 0 explicitly.
            UserDataManager.Instance.GuildData = new Data.Guild();
            UserDataManager.Instance.GuildData.No = 0;
            UserDataManager.Instance.GuildMemberGrade = Schema.Enums.GuildGrade.Type.None;

            // The zone list can still be null if no guild info or war registration set it. When it
            // exists it is emptied in place, so every holder of that list sees it empty.
            if (UserDataManager.Instance.GuildWarZones != null)
            {
                UserDataManager.Instance.GuildWarZones.Clear();
            }
            // The static forward still runs after CommunicationPanel was hidden above.
            UI.Communication.CommunicationPanel.OnReceiveServerMessege(msg);
        }

        #endregion
        #region 길드원초대
        /// <summary>
        /// ServerMsgError is silent and a duplicate invite shows 569. Any other result, not only
        /// success, shows text 575.
        /// </summary>
        protected override void OnRequestInvite(Notifier notifier, RequestInvite msg)
        {
            if (msg.Result == RequestInvite.ErrorCode.ServerMsgError)
            {
                // 서버가 주는 자체 메시지 처리가 필요할때 사용합니다.
                return;
            }
            else if (msg.Result == RequestInvite.ErrorCode.Fail_DuplicateInvite)
            {
                var style = UIManager.Instance.Create<UI.UIPopup>().Init(UI.UIPopup.PopupStyle.CommonOk);
                style.SetText(0, Enums.TextCategory.System, 569);
                return;
            }
            var style2 = UIManager.Instance.Create<UI.UIPopup>().Init(UI.UIPopup.PopupStyle.CommonOk);
            style2.SetText(0, Enums.TextCategory.System, 575);
        }
        #endregion

        #region 길드정보 보기
        /// <summary>
        /// Runs only while GuildInfoPanel is open. The panel's own Data object is reused and filled
        /// in place when present, and a new one is created only when it is null; the panel is then
        /// re-initialised with it.
        /// </summary>
        protected override void OnGuildInfomation(Notifier notifier, Message.Module.Guild.GuildInfomation msg)
        {
            UI.GuildInfoPanel panel = null;
            if (UIManager.Instance.TryGetPanel<UI.GuildInfoPanel>(out panel))
            {
                var guild = panel.Data;
                if (guild == null)
                    guild = new Data.Guild();

                guild.Init(msg);
                panel.Init(guild);
            }

        }
        #endregion

        #region 길드 설정 변경
        /// <summary>
        /// There is no Result check. The option panel is closed first, then the info panel receives
        /// the message to apply the new settings.
        /// </summary>
        protected override void OnChangeGuildSetting(Notifier notifier, ChangeGuildSetting msg)
        {
            UI.Communication.ChangeGuildOptionPanel panel = null;
            if (UIManager.Instance.TryGetPanel<UI.Communication.ChangeGuildOptionPanel>(out panel))
            {
                panel.OnClickClose();
            }

            UI.GuildInfoPanel panel2 = null;
            if (UIManager.Instance.TryGetPanel<UI.GuildInfoPanel>(out panel2))
            {
                panel2.OnRecieveChangeGuildSettingMsg(msg);
            }
        }
        #endregion

        #region 길드 이름 변경
        /// <summary>
        /// Only a successful rename is applied. It updates the stored name and currency, closes the
        /// rename popup if it is open, and refreshes every panel that shows the name.
        /// </summary>
        protected override void OnNameChange(Notifier notifier, NameChange msg)
        {
            if (msg.Result != NameChange.ErrorCode.Success)
            {
                return;
            }
            UserDataManager.Instance.GuildData.Name = msg.GuildName;
            UserDataManager.Instance.SetCurrency(msg.Currency);

            UI.RenamePopup rename;
            if (UIManager.Instance.TryGetPanel<UI.RenamePopup>(out rename))
            {
                rename.OnClickClose();
            }
            UI.Communication.CommunicationPanel panel = null;
            if (UIManager.Instance.TryGetPanel<UI.Communication.CommunicationPanel>(out panel))
            {
                // Both the user slot and the guild slot are refreshed, since either can show the
                // guild name.
                panel.RefreshUserSlot();
                panel.RefreshGuildSlot();
            }
            // RefreshUI is called by type, so it takes no local panel reference here.
            UIManager.Instance.RefreshUI<UI.GuildInfoPanel>();
            UIManager.Instance.RefreshUI<UI.Communication.ChangeGuildOptionPanel>();
        }
        #endregion

        #region 길드 멤버 추방
        /// <summary>
        /// The cooldown result returns silently. Every other result closes the player info panel
        /// and forwards the message.
        /// </summary>
        protected override void OnDropMember(Notifier notifier, DropMember msg)
        {
            if (msg.Result == DropMember.ErrorCode.AOVE_PROCESSING_COOLTIME)
            {
                return;
            }
            UIManager.Instance.Hide<UI.PlayerInfoPanel>();
            UI.Communication.CommunicationPanel.OnReceiveServerMessege(msg);
        }
        #endregion

        #region 길드장 위임
        protected override void OnMandate(Notifier notifier, Mandate msg)
        {
            // The grade is lowered to Management only after Result is checked, so it stays when
            // the mandate fails.
            if (msg.Result != Mandate.ErrorCode.Success)
            {
                // The failing Result is only logged, with no popup for the user.
                Util.Debug.LogWarning(msg.Result);
                return;
            }

            // The local user's grade drops to Management, and both the player info and
            // communication panels are told after that.
            UserDataManager.Instance.GuildMemberGrade = Schema.Enums.GuildGrade.Type.Management;

            UI.PlayerInfoPanel.OnRecieveMsg(msg);
            UI.Communication.CommunicationPanel.OnReceiveServerMessege(msg);
        }
        #endregion

        #region 채팅 메시지 전송
        /// <summary>
        /// Chat messages go straight to the chatting panel's static handler.
        /// </summary>
        protected override void OnChat(Notifier notifier, Chat msg)
        {
            UI.ChattingPanel.OnChat(msg);
        }
        #endregion

        #region 가입가능한 국가 경쟁 길드 리스트
        /// <summary>
        /// Forwarded without a Result check.
        /// </summary>
        protected override void OnGetGuildWarsGuildList(Notifier notifier, GetGuildWarsGuildList msg)
        {
            UI.Communication.CommunicationPanel.OnReceiveServerMessege(msg);
        }
        #endregion

        #region 국가경쟁 길드 가입
        /// <summary>
        /// Raw code 7005 is handled here with text 893, not the 885 that PopupGuildError would use
        /// for it. Other failures use the shared mapping.
        /// </summary>
        protected override void OnRegistGuildWars(Notifier notifier, RegistGuildWars msg)
        {
            if (msg.Result != Schema.Enums.ErrorCode.Type.OK)
            {
                // 서버가 주는 자체 메시지 처리가 필요할때 사용합니다.
                if ((int)msg.Result == 7005)
                {
                    var popup = UIManager.Instance.Create<UI.UIPopup>();
                    var style = popup.Init(UI.UIPopup.PopupStyle.CommonOk);
                    style.SetText(0, Enums.TextCategory.System, 893);
                    return;
                }

                PopupGuildError(msg.Result);
                return;
            }

            // The zone is added only if absent, so the list stays free of duplicates. For example
            // [3] with Zone 3 stays [3], while Zone 5 gives [3, 5]. A null list is created holding
            // just the new zone.
            if (UserDataManager.Instance.GuildWarZones != null)
            {
                if (!UserDataManager.Instance.GuildWarZones.Contains(msg.Zone))
                {
                    UserDataManager.Instance.GuildWarZones.Add(msg.Zone);
                }
            }
            else
            {
                UserDataManager.Instance.GuildWarZones = new System.Collections.Generic.List<int>();
                UserDataManager.Instance.GuildWarZones.Add(msg.Zone);
            }

            // The communication and colony panels are hidden, then the colony panel is shown again
            // and Init is called on the returned instance, after the zone list was updated.
            UIManager.Instance.Hide<UI.Communication.CommunicationPanel>();
            UIManager.Instance.Hide<UI.ColonyPanel>();
            var panel = UIManager.Instance.Show<UI.ColonyPanel>();
            panel.Init();
        }
        #endregion

        #region 길드원 리스트 정보 요청
        /// <summary>
        /// Member entries are added only when ColonyPanel is open; otherwise the message is
        /// dropped.
        /// </summary>
        protected override void OnGetGuildWarsMemberList(Notifier notifier, GetGuildWarsMemberList msg)
        {
            UI.ColonyPanel panel;
            if(UIManager.Instance.TryGetPanel<UI.ColonyPanel>(out panel))
            {
                panel.AddColonyGuildMember(msg);
            }
        }
        #endregion

        #region 길드전 가입 대기 상태 변경(자동, 대기중)
        protected override void OnGuildWarsMemberState(Notifier notifier, GuildWarsMemberState msg)
        {

        }
        #endregion

        #region 식민지 전투 승리
        /// <summary>
        /// Failures go through PopupGuildError and stop before any currency or result screen is
        /// touched.
        /// </summary>
        protected override void OnGuildWarsAttackClear(Notifier notifier, GuildWarsAttackClear msg)
        {
            if (msg.Result != Schema.Enums.ErrorCode.Type.OK)
            {
                // 서버가 주는 자체 메시지 처리가 필요할때 사용합니다.
                PopupGuildError(msg.Result);
                return;
            }
            int currentGold = 0;
            if (msg.Currency != null)
            {
                // The gold gained is the reply's gold minus the stored GameMoney, read before
                // SetCurrency applies the new currency. For example, GameMoney 1000 and
                // Currency.Gold 1250 give 250. When Currency is null the shown gain stays 0.
                currentGold = msg.Currency.Gold - (int)UserDataManager.Instance.GameMoney;
                UserDataManager.Instance.SetCurrency(msg.Currency);
            }

            // A score of 0 counts as a loss and shows UILose. Any other score opens the clear
            // panel with that score and the computed gold.
            if (msg.Score == 0)
            {
                var style = UIManager.Instance.Show<UI.UILose>();
                style.InitFail(Enums.Ingame.FailType.Fail);
            }
            else
            {
                var clearPanel = UIManager.Instance.Show<UI.Clear.ClearPanel>();
                clearPanel.InitColony(msg.Score);
                clearPanel.SetGold(currentGold);
            }
        }
        #endregion

        #region 식민지 전투 실패
        protected override void OnGuildWarsAttackCancel(Notifier notifier, GuildWarsAttackCancel msg)
        {
            // 리전으로 돌아간다

            WorldmapScene.SceneOption = new WorldmapScene.Option();
            // The world map scene is flagged to open in colony mode.
            WorldmapScene.SceneOption.Colony = true;
            // The target guild number comes from the PVP option that OnGuildWarsAttackBegin
            // stored. When that option is null, the default from the new Option is kept.
            if (InGameScene.SceneOption.PVP != null)
            {
                WorldmapScene.SceneOption.Colony_TargetGuildNo = InGameScene.SceneOption.PVP.Guild_No;
            }

            SceneManager.Instance.LoadScene<WorldmapScene>(null);
        }
        #endregion

        #region 부상 처리여부 설정 요청
        /// <summary>
        /// Failures use PopupGuildError. On OK only Toggle On maps to true, and any other value is
        /// false.
        /// </summary>
        protected override void OnToggleGuildWarMember(Notifier notifier, ToggleGuildWarMember msg)
        {
            if (msg.Result != Schema.Enums.ErrorCode.Type.OK)
            {
                // 서버가 주는 자체 메시지 처리가 필요할때 사용합니다.
                PopupGuildError(msg.Result);
                return;
            }
            var isOn = false;
            if (msg.OnOff == Schema.Enums.Toggle.Type.On)
            {
                isOn = true;
            }
            UI.Communication.CommunicationPanel panel;
            if (UIManager.Instance.TryGetPanel<UI.Communication.CommunicationPanel>(out panel))
            {
                // The toggle state goes to the member entry identified by Idx, and only while the
                // communication panel is open.
                panel.OnReceiveToggle(msg.Idx, isOn);
            }
        }
        #endregion

        #region 식민지 전투 시작
        protected override void OnGuildWarsAttackBegin(Notifier notifier, GuildWarsAttackBegin msg)
        {
            // Failures show a popup and leave the scene options untouched.
            if (msg.Result != Schema.Enums.ErrorCode.Type.OK)
            {
                // 서버가 주는 자체 메시지 처리가 필요할때 사용합니다.
                PopupGuildError(msg.Result);
                return;
            }
            // A fresh Option replaces any earlier one, so no PVP settings from a previous battle
            // carry over.
            InGameScene.SceneOption = new InGameScene.Option();
            InGameScene.SceneOption.PVP = new InGameScene.Option.PVPOption();
            InGameScene.SceneOption.PVP.pvpEnemyPreset = msg.Preset;
            InGameScene.SceneOption.PVP.pvpType = Enums.Ingame.PvpType.Colony;
            // Guild_No is later read by OnGuildWarsAttackCancel to send the world map back to this
            // target guild.
            InGameScene.SceneOption.PVP.Guild_No = msg.GuildNo;
            InGameScene.SceneOption.PVP.Guild_Zone = msg.Zone;
            InGameScene.SceneOption.PVP.Guild_Target = msg.Target;
            InGameScene.SceneOption.Mode = Enums.Ingame.GameMode.RegionBattlePVP;
            // IniterType stores the PVPSchemaIniter type itself, not an instance.
            InGameScene.SceneOption.IniterType = typeof(InGameScene.PVPSchemaIniter);
            // LoadScene comes last, so the scene starts with every option above already set.
            SceneManager.Instance.LoadScene<InGameScene>(null);
        }
        #endregion
    }
}
