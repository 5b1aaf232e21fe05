using Engine.Framework;

namespace Schema.Module
{
	/// <summary>
	/// Base class for Guild handlers. Every method has an empty body, so a message with no override
	/// is accepted and ignored.
	/// </summary>
	public abstract class Guild : Engine.Framework.Module
	{
		[Engine.Framework.Attributes.GenerateId]
		public static void GenerateId()
		{
			// The Guild Api module number goes into the upper 16 bits of the id and the lower 16
			// bits stay zero. The uint cast comes before the shift so that large numbers stay
			// positive.
			Id<Guild>.Value = (uint)Message.Module.Guild.Api.Module << 16;
		}

		[Engine.Framework.Attributes.Initialize]
		public static void Initialize()
		{
			// Pairs this handler base with the Api type of the Guild messages.
			Register(typeof(Guild), typeof(Message.Module.Guild.Api));
		}

		/// <summary>
		/// Each handler is named On plus the Message.Module.Guild class it receives. Keep that
		/// pairing when adding a handler.
		/// </summary>
		protected virtual void OnAcceptInvite(Notifier notifier, Message.Module.Guild.AcceptInvite msg) { }
		protected virtual void OnAcceptJoin(Notifier notifier, Message.Module.Guild.AcceptJoin msg) { }
		protected virtual void OnCancelJoinGuild(Notifier notifier, Message.Module.Guild.CancelJoinGuild msg) { }
		protected virtual void OnChangeGuildSetting(Notifier notifier, Message.Module.Guild.ChangeGuildSetting msg) { }
		protected virtual void OnChat(Notifier notifier, Message.Module.Guild.Chat msg) { }
		protected virtual void OnCreateGuild(Notifier notifier, Message.Module.Guild.CreateGuild msg) { }
		protected virtual void OnDropMember(Notifier notifier, Message.Module.Guild.DropMember msg) { }
		/// <summary>
		/// The GuildWars handlers each take their own message type, so every step of a guild war
		/// arrives as a separate call.
		/// </summary>
		protected virtual void OnGetGuildWarsGuildList(Notifier notifier, Message.Module.Guild.GetGuildWarsGuildList msg) { }
		protected virtual void OnGetGuildWarsMemberList(Notifier notifier, Message.Module.Guild.GetGuildWarsMemberList msg) { }
		protected virtual void OnGuildInfomation(Notifier notifier, Message.Module.Guild.GuildInfomation msg) { }
		protected virtual void OnGuildMembers(Notifier notifier, Message.Module.Guild.GuildMembers msg) { }
		protected virtual void OnGuildWarsAttackBegin(Notifier notifier, Message.Module.Guild.GuildWarsAttackBegin msg) { }
		protected virtual void OnGuildWarsAttackCancel(Notifier notifier, Message.Module.Guild.GuildWarsAttackCancel msg) { }
		protected virtual void OnGuildWarsAttackClear(Notifier notifier, Message.Module.Guild.GuildWarsAttackClear msg) { }
		protected virtual void OnGuildWarsMemberState(Notifier notifier, Message.Module.Guild.GuildWarsMemberState msg) { }
		protected virtual void OnGuildWarsTime(Notifier notifier, Message.Module.Guild.GuildWarsTime msg) { }
		protected virtual void OnIsGuildMember(Notifier notifier, Message.Module.Guild.IsGuildMember msg) { }
		protected virtual void OnLeaveGuild(Notifier notifier, Message.Module.Guild.LeaveGuild msg) { }
		protected virtual void OnMandate(Notifier notifier, Message.Module.Guild.Mandate msg) { }
		protected virtual void OnNameChange(Notifier notifier, Message.Module.Guild.NameChange msg) { }
		protected virtual void OnRegistGuildWars(Notifier notifier, Message.Module.Guild.RegistGuildWars msg) { }
		protected virtual void OnRejectInvite(Notifier notifier, Message.Module.Guild.RejectInvite msg) { }
		protected virtual void OnRejectJoin(Notifier notifier, Message.Module.Guild.RejectJoin msg) { }
		protected virtual void OnRequestInvite(Notifier notifier, Message.Module.Guild.RequestInvite msg) { }
		protected virtual void OnRequestJoin(Notifier notifier, Message.Module.Guild.RequestJoin msg) { }
		protected virtual void OnRequestJoinList(Notifier notifier, Message.Module.Guild.RequestJoinList msg) { }
		protected virtual void OnSearching(Notifier notifier, Message.Module.Guild.Searching msg) { }
		protected virtual void OnToggleGuildWarMember(Notifier notifier, Message.Module.Guild.ToggleGuildWarMember msg) { }
		protected virtual void OnUpdateMemberGrade(Notifier notifier, Message.Module.Guild.UpdateMemberGrade msg) { }
		protected virtual void OnWaitAcceptInviteList(Notifier notifier, Message.Module.Guild.WaitAcceptInviteList msg) { }
		protected virtual void OnWaitAcceptJoinList(Notifier notifier, Message.Module.Guild.WaitAcceptJoinList msg) { }
	}
}
