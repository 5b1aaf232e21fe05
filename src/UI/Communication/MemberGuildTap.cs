using System.Collections.Generic;
using UnityEngine;

namespace UI.Communication
{
	/// <summary>
	/// Tab for a guild member: the own guild on top and the member list below.
	/// </summary>
	public class MemberGuildTap : Tap
	{
		State memberListState;
		GuildInfoSlot myGuildSlot;

		public override void Init(CommunicationPanel mainPanel)
		{
			base.Init(mainPanel);

			// The member request is passed as an action and only runs through TryOpenState.
			TryOpenState(null, ref memberListState, 0, () => SendGuildMembersMsg());
			mainPanel.CheckColoyTip();
		}

		void SendGuildMembersMsg()
		{
			// Callbacks are registered before the request is written, so the reply always finds
			// its handler.
			mainPanel.SetMessegeCallback<Message.Module.Guild.GuildMembers>(CallbackGuildMembersMsg);
			mainPanel.SetMessegeCallback<Message.Module.Guild.DropMember>(CallbackDropMemberMsg);
			mainPanel.SetMessegeCallback<Message.Module.Guild.Mandate>(CallbackMandateMsg);
			Galrolio.Network.Write(new Message.Module.Guild.GuildMembers());
		}

		void CallbackGuildMembersMsg(object msgObject)
		{
			var membersMsg = msgObject as Message.Module.Guild.GuildMembers;

			// The own-guild slot is created only once and kept across later replies.
			if (myGuildSlot == null)
			{
				myGuildSlot = mainPanel.CreateGuildInfoTap(memberListState.InfoSlot);
				myGuildSlot.Init(GuildInfoSlot.SlotType.GulidMember, UserDataManager.Instance.GuildData);
			}

			// Each reply replaces the whole list.
			for (int i = 0; i < mainPanel.playerGuildMemberSlots.Count; ++i)
			{
				GameObject.Destroy(mainPanel.playerGuildMemberSlots[i].gameObject);
			}
			mainPanel.playerGuildMemberSlots.Clear();

			// New rows add themselves to playerGuildMemberSlots in PlayerInfoSlot.Init, so this
			// loop does not add them.
			for (int i = 0; i < membersMsg.Members.Count; ++i)
			{
				var userData = new Data.User();
				userData.Init(membersMsg.Members[i]);
				// Member entries take the guild number and name from the local guild data.
				userData.GuildNo = UserDataManager.Instance.GuildData.No;
				userData.GuildName = UserDataManager.Instance.GuildData.Name;

				var playerInfoSlot = mainPanel.CreatePlayerInfoTap(memberListState.ListParent);
				playerInfoSlot.Init(PlayerInfoSlot.SlotType.GuildMember, userData);
			}
		}

		void CallbackDropMemberMsg(object msgObject)
		{
			var dropMsg = msgObject as Message.Module.Guild.DropMember;
			List<PlayerInfoSlot> slots = mainPanel.playerGuildMemberSlots;

			// Only the first row with the dropped index is removed. The break also stops the loop
			// from running on after RemoveAt shifts the list.
			for (int i = 0; i < slots.Count; ++i)
			{
				if (slots[i].UserData.Idx != dropMsg.DropMemberIdx)
					continue;
				GameObject.Destroy(slots[i].gameObject);
				slots.RemoveAt(i);
				break;
			}
		}

		void CallbackMandateMsg(object msgObject)
		{
			// A mandate can change grades, so every user slot is refreshed.
			mainPanel.RefreshUserSlot();
		}
	}
}
