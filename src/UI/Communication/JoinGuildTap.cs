/*
 * Handles joining a guild through four buttons: search, pending invitations, sent join requests,
 * and create. Each list button passes TryOpenState a delegate that registers the reply handlers
 * for that tab and writes its list request. Three slot lists mirror the rows on screen. List
 * replies destroy and rebuild them, while single-guild replies find a row by GuildNo and then
 * move, add or remove it. A successful join, accepted invite or created guild removes this tap and
 * calls OnClickGuildTap(true). The search tab's text input writes a Searching request with the
 * keyword. Its reply reaches whichever Searching handler was registered last.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace UI.Communication
{
	public class JoinGuildTap : Tap
	{
		Button guildSearchingButton;
		State guildSearchingState;
		/// <summary>
		/// Rows currently shown under the search state; CallbackRequestJoinMsg also copies guild
		/// data from here.
		/// </summary>
		List<GuildInfoSlot> guildSearchingInfoSlotList = new List<GuildInfoSlot>();

		Button inviteGuildListButton;
		State inviteGuildListState;
		/// <summary>
		/// Invitation rows, looked up by guild number when an invite is accepted or rejected.
		/// </summary>
		List<GuildInfoSlot> inviteGuildSlots = new List<GuildInfoSlot>();

		Button waitJoinListButton;
		State waitJoinListState;
		/// <summary>
		/// Rows for join requests the player has sent, added by join and accept replies and rebuilt
		/// by list replies.
		/// </summary>
		List<GuildInfoSlot> waitJoinSlots = new List<GuildInfoSlot>();

		Button createButton;
		/// <summary>
		/// Kept so CallbackCreateGuildMsg can close the popup after a successful create.
		/// </summary>
		CreateGuildPanel createGuildPopup;

		public JoinGuildTap()
			: base()
		{

		}
		//---------------------------------------------------------------//
		//---------------------------------------------------------------//
		public override Metadata.Text GetTapName()
		{
			return TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System,
				347));
		}

		//---------------------------------------------------------------//
		//---------------------------------------------------------------//
		public override void Init(CommunicationPanel mainPanel)
		{
			base.Init(mainPanel);

			guildSearchingButton = CreateButton(477, true, false, this);
			inviteGuildListButton = CreateButton(365, false, false, this);
			waitJoinListButton = CreateButton(480, false, false, this);
			createButton = CreateButton(478, true, true, this);

			// The next line uses guildSearchingState, so it relies on TryOpenState having assigned
			// it through the ref parameter.
			TryOpenState(guildSearchingButton, ref guildSearchingState, 0, () => SendGuildSearchingMsg());
			guildSearchingState.InputParent.SetActive(true);
		}

		//---------------------------------------------------------------//
		//---------------------------------------------------------------//
		public override void OnClickSerch(State tap)
		{
			// No handler is registered here. The reply goes to CallbackGuildSearchingMsg only if
			// SendGuildSearchingMsg has already registered it.
			var searchMsg = new Message.Module.Guild.Searching();
			searchMsg.Keyword = tap.SearchInputText.text;
			Galrolio.Network.Write(searchMsg);
		}
		//---------------------------------------------------------------//
		//---------------------------------------------------------------//
		public override void OnClickButton(Button button)
		{
			if (button == guildSearchingButton)
				TryOpenState(guildSearchingButton, ref guildSearchingState, 0, () => SendGuildSearchingMsg());
			else if (button == inviteGuildListButton)
				TryOpenState(inviteGuildListButton, ref inviteGuildListState, 1, () => SendInviteGuildListMsg());
			else if (button == waitJoinListButton)
				TryOpenState(waitJoinListButton, ref waitJoinListState, 1, () => SendWaitJoinListMsg());
			else if (button == createButton)
			{
				// The popup's delegate only calls SendCreateGuildMsg, which reads the name, join
				// level and public flag back from the open CreateGuildPanel.
				createGuildPopup = UIManager.Instance.Show<CreateGuildPanel>();
				createGuildPopup.Init(() => SendCreateGuildMsg());
			}
		}
		//---------------------------------------------------------------//
		//---------------------------------------------------------------//
		public void SendGuildSearchingMsg()
		{
			mainPanel.SetMessegeCallback<Message.Module.Guild.Searching>(CallbackGuildSearchingMsg);
			// The join-request handler is registered along with the search handler, so join
			// replies are handled once the search tab has been opened.
			mainPanel.SetMessegeCallback<Message.Module.Guild.RequestJoin>(CallbackRequestJoinMsg);
			var msgObject = new Message.Module.Guild.Searching();
			Galrolio.Network.Write(msgObject);
		}
		//---------------------------------------------------------------//
		//---------------------------------------------------------------//
		public void CallbackGuildSearchingMsg(object msgObject)
		{
			var guildInfo = msgObject as Message.Module.Guild.Searching;

			// A search reply replaces all result rows: the old slots are destroyed and the list
			// emptied first, so an empty result leaves no rows.
			for(int i = 0; i < guildSearchingInfoSlotList.Count; ++i)
			{
				var slot = guildSearchingInfoSlotList[i];
				GameObject.Destroy(slot.gameObject);
			}
			guildSearchingInfoSlotList.Clear();

			for (int i = 0; i < guildInfo.Infos.Count; ++i)
			{
				var info = guildInfo.Infos[i];
				
				var guildData = new Data.Guild();
				guildData.Init(info);

				// Rows are created with the Join slot type, and their GuildData is what
				// CallbackRequestJoinMsg matches against later.
				var guildInfoSlot = mainPanel.CreateGuildInfoTap(guildSearchingState.ListParent);
				guildInfoSlot.Init(GuildInfoSlot.SlotType.Join, guildData);

				guildSearchingInfoSlotList.Add(guildInfoSlot);
			}
		}
		//---------------------------------------------------------------//
		//---------------------------------------------------------------//
		public void CallbackRequestJoinMsg(object msgObject)
		{
			var requestInfo = msgObject as Message.Module.Guild.RequestJoin;

			// Only the two result codes below are handled; any other result does nothing here.
			switch(requestInfo.Result)
			{
				case Message.Module.Guild.RequestJoin.ErrorCode.SuccessRequestJoinLimit:
					{
						// This tap is removed and the guild tab is opened with true, followed by
						// an OK popup with system text 577. The same steps run on a successful
						// invite accept.
						mainPanel.RemoveTap<JoinGuildTap>();
						mainPanel.OnClickGuildTap(true);
						var popup = UIManager.Instance.Create<UIPopup>().Init(UIPopup.PopupStyle.CommonOk);
						popup.SetText(0, Enums.TextCategory.System, 577);
					}
					break;
				case Message.Module.Guild.RequestJoin.ErrorCode.Success:
					{
						// If the sent-requests tab has never been opened there is no parent for a
						// row, so nothing is added.
						if (null == waitJoinListState)
							return;
						GuildInfoPanel guildInfoPanel;

						// While a GuildInfoPanel is open, its Data fills the new row directly,
						// without the duplicate check done in the other branch.
						if (UIManager.Instance.TryGetPanel<GuildInfoPanel>(out guildInfoPanel))
						{
							var guildInfo = mainPanel.CreateGuildInfoTap(waitJoinListState.ListParent);
							guildInfo.Init(GuildInfoSlot.SlotType.WaitJoin, guildInfoPanel.Data);

							waitJoinSlots.Add(guildInfo);
						}
						else
						{
							//타 길드들이 눌렀을 경우. 이미 있으면 Return , 없으면 생성.
							for (int i = 0; i < waitJoinSlots.Count; ++i)
							{
								var waitJoin = waitJoinSlots[i];

								if (waitJoin.GuildData.No == requestInfo.GuildNo)
									return;
							}

							// The data comes from the first search row with the same guild number;
							// if no search row matches, no pending row is added.
							for (int i = 0; i < guildSearchingInfoSlotList.Count; ++i)
							{
								var search = guildSearchingInfoSlotList[i];

								if (search.GuildData.No != requestInfo.GuildNo)
									continue;

								var guildInfo = mainPanel.CreateGuildInfoTap(waitJoinListState.ListParent);
								guildInfo.Init(GuildInfoSlot.SlotType.WaitJoin, search.GuildData);

								waitJoinSlots.Add(guildInfo);
								break;
							}
						}		
					}
					break;
			}
		}
		//---------------------------------------------------------------//
		//---------------------------------------------------------------//
		public void SendInviteGuildListMsg()
		{
			// The accept and reject handlers are registered with the list request because both act
			// on rows of this list.
			mainPanel.SetMessegeCallback<Message.Module.Guild.AcceptInvite>(CallbackAcceptInviteMsg);
			mainPanel.SetMessegeCallback<Message.Module.Guild.RejectInvite>(CallbackRejectInviteMsg);
			mainPanel.SetMessegeCallback<Message.Module.Guild.WaitAcceptInviteList>(CallbackInviteGuildListMsg);
			var msgObject = new Message.Module.Guild.WaitAcceptInviteList();
			Galrolio.Network.Write(msgObject);
		}
		//---------------------------------------------------------------//
		//---------------------------------------------------------------//
		public void CallbackInviteGuildListMsg(object msgObject)
		{
			var guildInfoList = msgObject as Message.Module.Guild.WaitAcceptInviteList;

			// Previous rows are destroyed before new ones are added, so each reply replaces the
			// whole list.
			for (int i = 0; i < inviteGuildSlots.Count; ++i)
				GameObject.Destroy(inviteGuildSlots[i].gameObject);
			inviteGuildSlots.Clear();

			for (int i = 0; i < guildInfoList.Infos.Count; ++i)
			{
				var info = guildInfoList.Infos[i];

				var guildData = new Data.Guild();
				guildData.Init(info);

				var guildInfoSlot = mainPanel.CreateGuildInfoTap(inviteGuildListState.ListParent);
				// Rows use the Invite slot type; the accept and reject replies find them again by
				// GuildData.No.
				guildInfoSlot.Init(GuildInfoSlot.SlotType.Invite, guildData);

				inviteGuildSlots.Add(guildInfoSlot);
			}
		}
		//---------------------------------------------------------------//
		//---------------------------------------------------------------//
		public void CallbackAcceptInviteMsg(object msgObject)
		{
			var acceptMsg = msgObject as Message.Module.Guild.AcceptInvite;

			switch(acceptMsg.Result)
			{
				// On plain success the player has joined, so the tap is closed just as for a
				// limited join request.
				case Message.Module.Guild.AcceptInvite.ErrorCode.Success:
					{
						mainPanel.RemoveTap<JoinGuildTap>();
						mainPanel.OnClickGuildTap(true);
						var popup = UIManager.Instance.Create<UIPopup>().Init(UIPopup.PopupStyle.CommonOk);
						popup.SetText(0, Enums.TextCategory.System, 577);
					}
					break;
				// Here the invite turns into a pending join request: the invite row's data moves
				// into a sent-requests row and the invite row is destroyed.
				case Message.Module.Guild.AcceptInvite.ErrorCode.Success_TryJoinLimit:
					{
						// Picks the first invitation row whose guild number matches the reply; if
						// none matches, nothing below runs.
						GuildInfoSlot inviteGuild = null;
						for (int i = 0; i < inviteGuildSlots.Count; ++i)
						{
							var search = inviteGuildSlots[i];

							if (search.GuildData.No != acceptMsg.GuildNo)
								continue;
							inviteGuild = search;
							break;
						}

						if(inviteGuild != null)
						{

							GuildInfoSlot waitJoin = null;
							if (null != waitJoinListState)
							{
								for (int i = 0; i < waitJoinSlots.Count; ++i)
								{
									var search = waitJoinSlots[i];

									if (search.GuildData.No != inviteGuild.GuildData.No)
										continue;
									waitJoin = search;
									break;
								}
								// An existing row for the same guild is reused and re-initialised;
								// otherwise a new row is created under the sent-requests list.
								if (waitJoin == null)
									waitJoin = mainPanel.CreateGuildInfoTap(waitJoinListState.ListParent);
								waitJoin.Init(GuildInfoSlot.SlotType.WaitJoin, inviteGuild.GuildData);

								waitJoinSlots.Add(waitJoin);
							}

							// The invite row is removed even when the sent-requests tab has not
							// been opened and so got no new row.
							inviteGuildSlots.Remove(inviteGuild);

							GameObject.Destroy(inviteGuild.gameObject);
						}
					}
					break;
			}
		}
		//---------------------------------------------------------------//
		//---------------------------------------------------------------//
		public void CallbackRejectInviteMsg(object msgObject)
		{
			var rejectMsg = msgObject as Message.Module.Guild.RejectInvite;
			GuildInfoSlot rejectGuild = null;
			for (int i = 0; i < inviteGuildSlots.Count; ++i)
			{
				var search = inviteGuildSlots[i];

				if (search.GuildData.No != rejectMsg.GuildNo)
					continue;
				rejectGuild = search;
				break;
			}

			// A reply for a guild with no invite row is ignored and no popup is shown.
			if (null == rejectGuild)
			{
				return;
			}

			// Whether or not the guild is public, the invitation slot is removed and a popup is shown.
			inviteGuildSlots.Remove(rejectGuild);
			GameObject.Destroy(rejectGuild.gameObject);
			var popup2 = UIManager.Instance.Create<UIPopup>().Init(UIPopup.PopupStyle.CommonOk);
			// The OK popup shows system text 576.
			popup2.SetText(0, Enums.TextCategory.System, 576);

		}
		//---------------------------------------------------------------//
		//---------------------------------------------------------------//
		public void SendWaitJoinListMsg()
		{
			// The cancel handler is registered with the list request because cancelling acts on
			// the rows this request builds.
			mainPanel.SetMessegeCallback<Message.Module.Guild.CancelJoinGuild>(CallbackCancelJoinMsg);
			mainPanel.SetMessegeCallback<Message.Module.Guild.RequestJoinList>(CallbackWaitJoinListMsg);
			var msgObject = new Message.Module.Guild.RequestJoinList();
			Galrolio.Network.Write(msgObject);

		}
		//---------------------------------------------------------------//
		//---------------------------------------------------------------//
		public void CallbackWaitJoinListMsg(object msgObject)
		{
			var waitList = msgObject as Message.Module.Guild.RequestJoinList;

			// Previous rows are destroyed before new ones are added, so each reply replaces the
			// whole list.
			for (int i = 0; i < waitJoinSlots.Count; ++i)
				GameObject.Destroy(waitJoinSlots[i].gameObject);
			waitJoinSlots.Clear();

			// Rows are built under waitJoinListState, which exists by the time this reply arrives,
			// since the request is sent from that tab's delegate.
			for (int i = 0; i < waitList.Infos.Count; ++i)
			{
				var info = waitList.Infos[i];

				var guildData = new Data.Guild();
				guildData.Init(info);

				var guildInfoSlot = mainPanel.CreateGuildInfoTap(waitJoinListState.ListParent);
				guildInfoSlot.Init(GuildInfoSlot.SlotType.WaitJoin, guildData);

				waitJoinSlots.Add(guildInfoSlot);
			}
		}
		//---------------------------------------------------------------//
		//---------------------------------------------------------------//
		public void CallbackCancelJoinMsg(object msgObject)
		{
			var cancelInfo = msgObject as Message.Module.Guild.CancelJoinGuild;

			// Finds the first sent-request row for the cancelled guild. Only when one is found is
			// it removed and destroyed, and the popup with system text 572 shown.
			GuildInfoSlot cancelGuild = null;
			for (int i = 0; i < waitJoinSlots.Count; ++i)
			{
				var search = waitJoinSlots[i];

				if (search.GuildData.No != cancelInfo.GuildNo)
					continue;
				cancelGuild = search;
				break;
			}

			if (null != cancelGuild)
			{
				waitJoinSlots.Remove(cancelGuild);
				GameObject.Destroy(cancelGuild.gameObject);
				var popup = UIManager.Instance.Create<UIPopup>().Init(UIPopup.PopupStyle.CommonOk);
				popup.SetText(0, Enums.TextCategory.System, 572);
			}
		}
		//---------------------------------------------------------------//
		//---------------------------------------------------------------//
		public void SendCreateGuildMsg()
		{
			// The handler is registered before the panel check, so it stays registered even when
			// no request is written.
			mainPanel.SetMessegeCallback<Message.Module.Guild.CreateGuild>(CallbackCreateGuildMsg);
			var msgObject = new Message.Module.Guild.CreateGuild();

			CreateGuildPanel createPanel;
			// Without an open CreateGuildPanel there is nothing to read the guild settings from,
			// so no request is sent.
			if (UIManager.Instance.TryGetPanel<CreateGuildPanel>(out createPanel))
			{
				msgObject.Name = createPanel.GuildName;
				msgObject.JoinLevel = createPanel.UserJoinLevel;
				msgObject.Public = createPanel.IsPublic;
			}
			else
				return;

			Galrolio.Network.Write(msgObject);
		}
		//---------------------------------------------------------------//
		//---------------------------------------------------------------//
		public void CallbackCreateGuildMsg(object msgObject)
		{
			var createMsg = msgObject as Message.Module.Guild.CreateGuild;

			// Only Success is acted on; every other result falls to default and leaves the popup
			// and the tap as they are.
			switch (createMsg.Result)
			{
				case Message.Module.Guild.CreateGuild.ErrorCode.Success:
					{
						// The popup is closed through the reference saved when it was shown,
						// before this tap is removed and the guild tab is opened.
						createGuildPopup.OnClickCloseButton();
						mainPanel.RemoveTap<JoinGuildTap>();
						mainPanel.OnClickGuildTap(true);
					}
					break;
				default:
					break;
			}
		}

	}

};
