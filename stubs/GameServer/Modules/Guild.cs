// Game-server stand-in: the guild module (guilds kept in the server: creating, searching, joining by
// request or invitation, grades and who may change them, settings, chat, and the guild wars over
// colony zones).
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Engine.Framework;
using Message.Module.Guild;
using Grade = Schema.Enums.GuildGrade.Type;
using Result = Schema.Enums.ErrorCode.Type;

namespace GameServer.Modules
{
	public class Guild : Schema.Module.Guild
	{
		public class Member
		{
			public Account Account;
			public Grade Grade;
			public Schema.Enums.Toggle.Type OnOff;
			public int Score;
			public int Attacks;
			public int Defences;
			public int Attacking;
		}

		public class Invite
		{
			public Account Target;
			public Account Inviter;
			public Grade Grade;
		}

		/// <summary>
		/// A guild: its members with their grades (join requests are members of grade Request), the
		/// invitations it sent, its chat and the zones it fights for in the guild wars with the
		/// attacks it made on each other guild there.
		/// </summary>
		public class Record
		{
			public int No;
			public string Name;
			public int JoinLevel;
			public bool Public;
			public string Notice = string.Empty;
			public int Level = 1;
			public int Exp;
			public List<Member> Members = new List<Member>();
			public List<Invite> Invites = new List<Invite>();
			public List<Message.Module.Synchronize.GuildChat.Data> Chats = new List<Message.Module.Synchronize.GuildChat.Data>();
			public List<int> Zones = new List<int>();
			public Dictionary<int, int> Attacks = new Dictionary<int, int>();

			public Member Find(Account account)
			{
				return Members.Find(m => m.Account == account);
			}

			public Member Master
			{
				get { return Members.Find(m => m.Grade == Grade.Master); }
			}

			public int Count
			{
				get { return Members.FindAll(m => m.Grade != Grade.Request).Count; }
			}

			public int Score
			{
				get
				{
					int score = 0;
					Members.ForEach(m => score += m.Score);
					return score;
				}
			}
		}

		public const int ChatKept = 30;
		public const int AttacksPerGuild = 2;

		static long chatNo = 0;

		public static Record Of(Account account)
		{
			return account.GuildNo != 0 ? Accounts.Guilds.Find(g => g.No == account.GuildNo) : null;
		}

		/// <summary>
		/// The account's grade in its guild: None without one, Request while its join request waits.
		/// </summary>
		public static Grade GradeOf(Account account)
		{
			Record guild = Of(account);
			Member member = guild != null ? guild.Find(account) : null;
			return member != null ? member.Grade : Grade.None;
		}

		public static Schema.Data.PersanlRankingItem RankingItem(Account account)
		{
			Record guild = Of(account);
			return new Schema.Data.PersanlRankingItem() { Idx = account.UserNo, Name = account.Name, Level = account.UserLevel, GuildNo = guild != null ? guild.No : 0, GuildName = guild != null ? guild.Name : null };
		}

		/// <summary>
		/// The guild war season: from this week's Monday 00:00 UTC to the next, when the next begins.
		/// </summary>
		public static GuildWarsTime WarsTime()
		{
			DateTime today = DateTime.UtcNow.Date;
			DateTime start = today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
			return new GuildWarsTime() { PlunderStart = start.Ticks, PlunderEnd = start.AddDays(7).Ticks, PlunderNext = start.AddDays(7).Ticks };
		}

		/// <summary>
		/// What an account signing in is told: its membership, the war season and its guild's chat.
		/// </summary>
		public static void SignIn(Connection connection)
		{
			connection.Account.LastConnect = DateTime.UtcNow.Ticks;
			Tell(connection.Account);
			connection.Notify(WarsTime());
			Record guild = Of(connection.Account);
			if (guild != null && GradeOf(connection.Account) != Grade.Request)
			{
				Message.Module.Synchronize.GuildChat chats = new Message.Module.Synchronize.GuildChat();
				guild.Chats.ForEach(c => chats.Chats.Add(c));
				connection.Notify(chats);
			}
		}

		/// <summary>
		/// An account on line is told its membership whenever it changes.
		/// </summary>
		static void Tell(Account account)
		{
			if (account.Connection == null)
				return;
			Record guild = Of(account);
			IsGuildMember msg = new IsGuildMember() { Grade = GradeOf(account) };
			if (guild != null)
			{
				msg.GuildNo = guild.No;
				msg.GuildName = guild.Name;
				msg.MasterIdx = guild.Master.Account.UserNo;
				msg.MasterName = guild.Master.Account.Name;
				msg.JoinLevel = guild.JoinLevel;
				msg.Level = guild.Level;
				msg.Public = guild.Public;
				msg.GuildWarsZones.AddRange(guild.Zones);
			}
			account.Connection.Notify(msg);
		}

		static void Join(Record guild, Account account, Grade grade)
		{
			Leave(account);
			guild.Members.Add(new Member() { Account = account, Grade = grade });
			guild.Invites.RemoveAll(i => i.Target == account);
			account.GuildNo = guild.No;
		}

		/// <summary>
		/// Takes the account out of its guild; a guild left without members is gone.
		/// </summary>
		public static void Leave(Account account)
		{
			Record guild = Of(account);
			account.GuildNo = 0;
			if (guild == null)
				return;
			guild.Members.RemoveAll(m => m.Account == account);
			if (guild.Members.Count == 0)
				Accounts.Guilds.Remove(guild);
		}

		static bool ValidName(string name)
		{
			return !string.IsNullOrEmpty(name) && name.Trim().Length == name.Length
				&& name.Length >= Tables.Config("StringLength", "MinGuildName") && name.Length <= Tables.Config("StringLength", "MaxGuildName");
		}

		static bool NameTaken(string name)
		{
			return Accounts.Guilds.Exists(g => string.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// A player in no guild (a waiting join request is dropped) founds one for the creation gold,
		/// with a name of the allowed length no other guild has; the founder is its Master.
		/// </summary>
		protected override void OnCreateGuild(Notifier notifier, CreateGuild msg)
		{
			Account account = Accounts.Of(notifier);
			CreateGuild reply = new CreateGuild();
			int cost = Tables.Config("Guild", "CreateGold");
			Grade grade = GradeOf(account);
			if ((grade != Grade.None && grade != Grade.Request) || !ValidName(msg.Name))
			{
				reply.Result = CreateGuild.ErrorCode.ServerMsgError;
			}
			else if (NameTaken(msg.Name))
			{
				reply.Result = CreateGuild.ErrorCode.Fail_DuplicateName;
			}
			else if (account.Currency.Gold < cost)
			{
				reply.Result = CreateGuild.ErrorCode.Fail_AOVE_GOLD;
			}
			else
			{
				account.Currency.Gold -= cost;
				Record guild = new Record() { No = Accounts.Guilds.Count > 0 ? Accounts.Guilds[Accounts.Guilds.Count - 1].No + 1 : 1, Name = msg.Name, JoinLevel = Math.Max(1, msg.JoinLevel), Public = msg.Public };
				Accounts.Guilds.Add(guild);
				Join(guild, account, Grade.Master);
				reply.No = guild.No;
				reply.Name = guild.Name;
				reply.JoinLevel = guild.JoinLevel;
				reply.Public = guild.Public;
			}
			reply.Currency = account.Currency;
			notifier.Sender.Response(notifier.Handle, reply);
			if (reply.Result == CreateGuild.ErrorCode.Success)
				Tell(account);
		}

		protected override void OnSearching(Notifier notifier, Searching msg)
		{
			Searching reply = new Searching() { Keyword = msg.Keyword };
			foreach (Record guild in Accounts.Guilds)
			{
				if (!string.IsNullOrEmpty(msg.Keyword) && guild.Name.IndexOf(msg.Keyword, StringComparison.OrdinalIgnoreCase) < 0)
					continue;
				reply.Infos.Add(new Searching.Info() { GuildNo = guild.No, GuildName = guild.Name, Level = guild.Level, MasterName = guild.Master.Account.Name, Member = guild.Count, IsPublic = guild.Public, JoinLevel = guild.JoinLevel });
			}
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// A player in no guild, of the guild's join level, asks to join a guild that is not full: a
		/// public guild takes it as a Member at once (SuccessRequestJoinLimit), another keeps the
		/// request (grade Request, Success) for its officers. One request waits at a time.
		/// </summary>
		protected override void OnRequestJoin(Notifier notifier, RequestJoin msg)
		{
			Account account = Accounts.Of(notifier);
			Record guild = Accounts.Guilds.Find(g => g.No == msg.GuildNo);
			RequestJoin reply = new RequestJoin() { GuildNo = msg.GuildNo };
			Grade grade = GradeOf(account);
			if (grade == Grade.Request)
			{
				reply.Result = account.GuildNo == msg.GuildNo ? RequestJoin.ErrorCode.Fail_DuplicateRequest : RequestJoin.ErrorCode.Fail_AOVE_LIMIT;
			}
			else if (grade != Grade.None || guild == null || account.UserLevel < guild.JoinLevel)
			{
				reply.Result = RequestJoin.ErrorCode.ServerMsgError;
			}
			else if (guild.Count >= Tables.Config("Guild", "MemberLimit"))
			{
				reply.Result = RequestJoin.ErrorCode.Fail_AOVE_MAX_GUILD_MEMBER;
			}
			else
			{
				Join(guild, account, guild.Public ? Grade.Member : Grade.Request);
				reply.GuildName = guild.Name;
				if (guild.Public)
					reply.Result = RequestJoin.ErrorCode.SuccessRequestJoinLimit;
			}
			notifier.Sender.Response(notifier.Handle, reply);
			if (reply.Result == RequestJoin.ErrorCode.Success || reply.Result == RequestJoin.ErrorCode.SuccessRequestJoinLimit)
				Tell(account);
		}

		protected override void OnCancelJoinGuild(Notifier notifier, CancelJoinGuild msg)
		{
			Account account = Accounts.Of(notifier);
			CancelJoinGuild reply = new CancelJoinGuild();
			if (GradeOf(account) == Grade.Request && account.GuildNo == msg.GuildNo)
			{
				Leave(account);
				reply.GuildNo = msg.GuildNo;
			}
			notifier.Sender.Response(notifier.Handle, reply);
			Tell(account);
		}

		protected override void OnRequestJoinList(Notifier notifier, RequestJoinList msg)
		{
			Account account = Accounts.Of(notifier);
			RequestJoinList reply = new RequestJoinList();
			Record guild = Of(account);
			if (guild != null && GradeOf(account) == Grade.Request)
			{
				reply.Infos.Add(new RequestJoinList.Info() { GuildNo = guild.No, GuildName = guild.Name, GuildLevel = guild.Level, Idx = guild.Master.Account.UserNo, GuildMasterName = guild.Master.Account.Name });
			}
			notifier.Sender.Response(notifier.Handle, reply);
		}

		protected override void OnWaitAcceptInviteList(Notifier notifier, WaitAcceptInviteList msg)
		{
			Account account = Accounts.Of(notifier);
			WaitAcceptInviteList reply = new WaitAcceptInviteList();
			foreach (Record guild in Accounts.Guilds)
			{
				foreach (Invite invite in guild.Invites.FindAll(i => i.Target == account))
				{
					reply.Infos.Add(new WaitAcceptInviteList.Info() { GuildNo = guild.No, GuildName = guild.Name, GuildLevel = guild.Level, JoinLevel = guild.JoinLevel, IsPublic = guild.Public, InviterIdx = invite.Inviter.UserNo, InviterName = invite.Inviter.Name, InviterGrade = invite.Grade });
				}
			}
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// A member invites a player in no guild, once.
		/// </summary>
		protected override void OnRequestInvite(Notifier notifier, RequestInvite msg)
		{
			Account account = Accounts.Of(notifier);
			Record guild = Of(account);
			Account target = Accounts.ByNo(msg.Target);
			Grade grade = GradeOf(account);
			RequestInvite reply = new RequestInvite() { Target = msg.Target };
			if (guild == null || grade == Grade.Request || target == null || (GradeOf(target) != Grade.None && GradeOf(target) != Grade.Request))
			{
				reply.Result = RequestInvite.ErrorCode.ServerMsgError;
			}
			else if (guild.Invites.Exists(i => i.Target == target) || guild.Find(target) != null)
			{
				reply.Result = RequestInvite.ErrorCode.Fail_DuplicateInvite;
			}
			else
			{
				guild.Invites.Add(new Invite() { Target = target, Inviter = account, Grade = grade });
			}
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// An invitation from a public guild, or from its Master or an Employee, lets the player in as
		/// a Member; another one becomes the player's join request.
		/// </summary>
		protected override void OnAcceptInvite(Notifier notifier, AcceptInvite msg)
		{
			Account account = Accounts.Of(notifier);
			Record guild = Accounts.Guilds.Find(g => g.No == msg.GuildNo);
			Invite invite = guild != null ? guild.Invites.Find(i => i.Target == account) : null;
			Grade grade = GradeOf(account);
			AcceptInvite reply = new AcceptInvite() { GuildNo = msg.GuildNo };
			if (invite == null || (grade != Grade.None && grade != Grade.Request))
			{
				reply.Result = AcceptInvite.ErrorCode.Fail_DuplicateRequest;
			}
			else if (guild.Count >= Tables.Config("Guild", "MemberLimit"))
			{
				reply.Result = AcceptInvite.ErrorCode.AOVE_MAX_GUILD_MEMBER;
			}
			else
			{
				bool direct = guild.Public || invite.Grade == Grade.Master || invite.Grade == Grade.Employee;
				Join(guild, account, direct ? Grade.Member : Grade.Request);
				reply.Result = direct ? AcceptInvite.ErrorCode.Success : AcceptInvite.ErrorCode.Success_TryJoinLimit;
				reply.GuildName = guild.Name;
			}
			notifier.Sender.Response(notifier.Handle, reply);
			Tell(account);
		}

		protected override void OnRejectInvite(Notifier notifier, RejectInvite msg)
		{
			Account account = Accounts.Of(notifier);
			Record guild = Accounts.Guilds.Find(g => g.No == msg.GuildNo);
			if (guild != null)
				guild.Invites.RemoveAll(i => i.Target == account);
			notifier.Sender.Response(notifier.Handle, new RejectInvite() { GuildNo = msg.GuildNo });
		}

		/// <summary>
		/// Every member, join requests included, with its grade and whether it fights in the wars.
		/// </summary>
		protected override void OnGuildMembers(Notifier notifier, GuildMembers msg)
		{
			Record guild = Of(Accounts.Of(notifier));
			GuildMembers reply = new GuildMembers();
			if (guild != null)
			{
				foreach (Member member in guild.Members)
				{
					reply.Members.Add(new Schema.Data.GuildMember() { Idx = member.Account.UserNo, Name = member.Account.Name, Level = member.Account.UserLevel, Grade = member.Grade, OnOff = member.OnOff });
				}
			}
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// Only the Master and Employees change grades, and only of members below themselves: a
		/// request is let in as a Member, a Member rises to any grade below the changer's (the
		/// Master's Employees included) and falls to at most Member. The guild's member limit holds.
		/// </summary>
		public static bool MayChangeGrade(Grade changer, Grade target, Grade to, int members)
		{
			if (changer != Grade.Master && changer != Grade.Employee)
				return false;
			if (target <= changer || to <= changer || to == Grade.Request || to == target)
				return false;
			if (target == Grade.Request)
				return to == Grade.Member && members < Tables.Config("Guild", "MemberLimit");
			return to >= Grade.Employee && to <= Grade.Member;
		}

		protected override void OnUpdateMemberGrade(Notifier notifier, UpdateMemberGrade msg)
		{
			Account account = Accounts.Of(notifier);
			Record guild = Of(account);
			Member target = guild != null ? guild.Members.Find(m => m.Account.UserNo == msg.Target) : null;
			UpdateMemberGrade reply = new UpdateMemberGrade() { Target = msg.Target, Type = msg.Type };
			if (target == null || !MayChangeGrade(GradeOf(account), target.Grade, msg.Type, guild.Count))
			{
				reply.Result = UpdateMemberGrade.ErrorCode.Fail;
				reply.Type = target != null ? target.Grade : Grade.None;
			}
			else
			{
				target.Grade = msg.Type;
			}
			notifier.Sender.Response(notifier.Handle, reply);
			if (target != null)
				Tell(target.Account);
		}

		/// <summary>
		/// The Master and Employees put out members below themselves (turning down a join request
		/// the same way).
		/// </summary>
		protected override void OnDropMember(Notifier notifier, DropMember msg)
		{
			Account account = Accounts.Of(notifier);
			Record guild = Of(account);
			Grade grade = GradeOf(account);
			Member target = guild != null ? guild.Members.Find(m => m.Account.UserNo == msg.DropMemberIdx) : null;
			DropMember reply = new DropMember();
			if (target == null || (grade != Grade.Master && grade != Grade.Employee) || target.Grade <= grade)
			{
				reply.Result = DropMember.ErrorCode.Fail;
			}
			else
			{
				Leave(target.Account);
				reply.DropMemberIdx = msg.DropMemberIdx;
			}
			notifier.Sender.Response(notifier.Handle, reply);
			if (target != null)
				Tell(target.Account);
		}

		/// <summary>
		/// The Master hands the guild to an Employee and becomes an Employee.
		/// </summary>
		protected override void OnMandate(Notifier notifier, Mandate msg)
		{
			Account account = Accounts.Of(notifier);
			Record guild = Of(account);
			Member target = guild != null ? guild.Members.Find(m => m.Account.UserNo == msg.MemberIdx) : null;
			Mandate reply = new Mandate() { MemberIdx = msg.MemberIdx };
			if (target == null || GradeOf(account) != Grade.Master || target.Grade != Grade.Employee)
			{
				reply.Result = Mandate.ErrorCode.Fail;
			}
			else
			{
				guild.Find(account).Grade = Grade.Employee;
				target.Grade = Grade.Master;
			}
			notifier.Sender.Response(notifier.Handle, reply);
			Tell(account);
			if (target != null)
				Tell(target.Account);
		}

		/// <summary>
		/// Anyone leaves but a Master with members; the last one out closes the guild.
		/// </summary>
		protected override void OnLeaveGuild(Notifier notifier, LeaveGuild msg)
		{
			Account account = Accounts.Of(notifier);
			Record guild = Of(account);
			LeaveGuild reply = new LeaveGuild();
			if (guild != null && GradeOf(account) == Grade.Master && guild.Members.Count > 1)
				reply.Result = LeaveGuild.ErrorCode.LeaderCantLeave;
			else
				Leave(account);
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// The Master and Employees set whether anyone may join at once, the join level and the
		/// notice (cut to its length); the reply holds the guild's settings as they now are.
		/// </summary>
		protected override void OnChangeGuildSetting(Notifier notifier, ChangeGuildSetting msg)
		{
			Account account = Accounts.Of(notifier);
			Record guild = Of(account);
			Grade grade = GradeOf(account);
			ChangeGuildSetting reply = new ChangeGuildSetting();
			if (guild != null && (grade == Grade.Master || grade == Grade.Employee))
			{
				guild.Public = msg.IsPublic;
				guild.JoinLevel = Math.Max(1, msg.JoinLevel);
				string notice = msg.Notice ?? string.Empty;
				guild.Notice = notice.Substring(0, Math.Min(notice.Length, Tables.Config("StringLength", "GuildNotice")));
			}
			if (guild != null)
			{
				reply.IsPublic = guild.Public;
				reply.JoinLevel = guild.JoinLevel;
				reply.Notice = guild.Notice;
			}
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// The Master renames the guild for the renaming cash, to a free name of the allowed length.
		/// </summary>
		protected override void OnNameChange(Notifier notifier, NameChange msg)
		{
			Account account = Accounts.Of(notifier);
			Record guild = Of(account);
			int cost = Tables.Config("NameChange", "Guild");
			NameChange reply = new NameChange();
			if (guild == null || GradeOf(account) != Grade.Master || !ValidName(msg.GuildName) || NameTaken(msg.GuildName) || account.Currency.Cash < cost)
			{
				reply.Result = NameChange.ErrorCode.Fail;
			}
			else
			{
				account.Currency.Cash -= cost;
				guild.Name = msg.GuildName;
				reply.GuildName = guild.Name;
			}
			reply.Currency = account.Currency;
			notifier.Sender.Response(notifier.Handle, reply);
		}

		protected override void OnGuildInfomation(Notifier notifier, GuildInfomation msg)
		{
			Record guild = Accounts.Guilds.Find(g => g.No == msg.GuildNo);
			GuildInfomation reply = new GuildInfomation() { GuildNo = msg.GuildNo };
			if (guild != null)
			{
				int colosseum = 0;
				int plunder = 0;
				foreach (Member member in guild.Members)
				{
					if (member.Grade == Grade.Request)
						continue;
					colosseum += member.Account.ColosseumScore;
					plunder += member.Account.PlunderScore;
				}
				reply.GuildName = guild.Name;
				reply.Exp = guild.Exp;
				reply.Level = guild.Level;
				reply.MasterIdx = guild.Master.Account.UserNo;
				reply.MasterName = guild.Master.Account.Name;
				reply.Member = guild.Count;
				reply.JoinLevel = guild.JoinLevel;
				reply.Notice = guild.Notice;
				reply.Ranks.Add(new Schema.Data.RankInfo() { Type = Schema.Enums.Ranking.Type.Colosseum, Total = Accounts.Total(colosseum, 0, 0) });
				reply.Ranks.Add(new Schema.Data.RankInfo() { Type = Schema.Enums.Ranking.Type.Plunder, Total = Accounts.Total(plunder, 0, 0) });
			}
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// A member's line goes to every member on line, numbered in the order the server took them;
		/// the guild keeps the last ChatKept.
		/// </summary>
		protected override void OnChat(Notifier notifier, Chat msg)
		{
			Account account = Accounts.Of(notifier);
			Record guild = Of(account);
			Grade grade = GradeOf(account);
			if (guild == null || grade == Grade.Request || string.IsNullOrEmpty(msg.Message))
				return;
			Chat chat = new Chat() { ChatNo = ++chatNo, Nick = account.Name, Grade = grade, Message = msg.Message };
			guild.Chats.Add(new Message.Module.Synchronize.GuildChat.Data() { No = chat.ChatNo, Nick = chat.Nick, Grade = chat.Grade, Message = chat.Message });
			if (guild.Chats.Count > ChatKept)
				guild.Chats.RemoveAt(0);
			foreach (Member member in guild.Members)
			{
				if (member.Grade != Grade.Request && member.Account.Connection != null)
					member.Account.Connection.Notify(chat);
			}
		}

		protected override void OnGuildWarsTime(Notifier notifier, GuildWarsTime msg)
		{
			notifier.Sender.Response(notifier.Handle, WarsTime());
		}

		static bool IsZone(int zone)
		{
			return Tables.Rows("Colony").Exists(row => Tables.Int(row, "ColonyGroup") == zone);
		}

		/// <summary>
		/// The Master enters the guild in a colony zone while the season runs, in at most the
		/// Colony Zone count of zones.
		/// </summary>
		protected override void OnRegistGuildWars(Notifier notifier, RegistGuildWars msg)
		{
			Account account = Accounts.Of(notifier);
			Record guild = Of(account);
			RegistGuildWars reply = new RegistGuildWars() { Zone = msg.Zone };
			if (guild == null || GradeOf(account) != Grade.Master || !IsZone(msg.Zone) || (!guild.Zones.Contains(msg.Zone) && guild.Zones.Count >= Tables.Config("Colony", "Zone")))
			{
				reply.Result = Result.Failure;
			}
			else if (!guild.Zones.Contains(msg.Zone))
			{
				guild.Zones.Add(msg.Zone);
			}
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// The guilds of a zone with their war score, their share of the zone's score in percent and
		/// the attacks the asking player's guild made on them.
		/// </summary>
		protected override void OnGetGuildWarsGuildList(Notifier notifier, GetGuildWarsGuildList msg)
		{
			Record own = Of(Accounts.Of(notifier));
			GetGuildWarsGuildList reply = new GetGuildWarsGuildList() { Zone = msg.Zone };
			List<Record> guilds = Accounts.Guilds.FindAll(g => g.Zones.Contains(msg.Zone));
			int total = 0;
			guilds.ForEach(g => total += g.Score);
			guilds.Sort((a, b) => b.Score.CompareTo(a.Score));
			foreach (Record guild in guilds)
			{
				int attacks = 0;
				if (own != null)
					own.Attacks.TryGetValue(guild.No, out attacks);
				reply.Guilds.Add(new GetGuildWarsGuildList.Info() { GuildNo = guild.No, GuildName = guild.Name, MasterName = guild.Master.Account.Name, Score = guild.Score, Rate = total > 0 ? guild.Score * 100 / total : 0, AttackCount = attacks });
			}
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// The members of a guild in a zone that fight in the wars (switched on by the Master), with
		/// their captain (the first pirate of their deck) and their war score.
		/// </summary>
		protected override void OnGetGuildWarsMemberList(Notifier notifier, GetGuildWarsMemberList msg)
		{
			Record guild = Accounts.Guilds.Find(g => g.No == msg.GuildNo);
			GetGuildWarsMemberList reply = new GetGuildWarsMemberList() { GuildNo = msg.GuildNo, Zone = msg.Zone, Attack = msg.Attack };
			if (guild != null && guild.Zones.Contains(msg.Zone))
			{
				int total = guild.Score;
				foreach (Member member in guild.Members.FindAll(m => m.OnOff == Schema.Enums.Toggle.Type.On))
				{
					Schema.Data.Character captain = member.Account.Cards.Count > 0 ? member.Account.Cards[0] : new Schema.Data.Character();
					reply.Members.Add(new GetGuildWarsMemberList.Info() { Idx = member.Account.UserNo, Name = member.Account.Name, CaptainId = captain.Id, CaptainLv = captain.Exp, CaptainRank = captain.Rank, Score = member.Score, Rate = total > 0 ? member.Score * 100 / total : 0, CurAttack = member.Attacks, CurDefence = member.Defences, MaxDefence = AttacksPerGuild });
				}
			}
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// The Master switches whether a member fights in the wars.
		/// </summary>
		protected override void OnToggleGuildWarMember(Notifier notifier, ToggleGuildWarMember msg)
		{
			Account account = Accounts.Of(notifier);
			Record guild = Of(account);
			Member target = guild != null ? guild.Members.Find(m => m.Account.UserNo == msg.Idx && m.Grade != Grade.Request) : null;
			ToggleGuildWarMember reply = new ToggleGuildWarMember() { Idx = msg.Idx, OnOff = msg.OnOff };
			if (target == null || GradeOf(account) != Grade.Master)
				reply.Result = Result.Failure;
			else
				target.OnOff = msg.OnOff;
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// A fighting member of a guild in the zone attacks a fighting member of another guild there
		/// who has defences left (fewer than AttacksPerGuild), at most AttacksPerGuild times a guild;
		/// the reply brings the defender's deck.
		/// </summary>
		protected override void OnGuildWarsAttackBegin(Notifier notifier, GuildWarsAttackBegin msg)
		{
			Account account = Accounts.Of(notifier);
			Record own = Of(account);
			Record guild = Accounts.Guilds.Find(g => g.No == msg.GuildNo);
			Member attacker = own != null ? own.Find(account) : null;
			Member target = guild != null ? guild.Members.Find(m => m.Account.UserNo == msg.Target && m.OnOff == Schema.Enums.Toggle.Type.On) : null;
			int attacks = 0;
			if (own != null)
				own.Attacks.TryGetValue(msg.GuildNo, out attacks);
			GuildWarsAttackBegin reply = new GuildWarsAttackBegin() { GuildNo = msg.GuildNo, Zone = msg.Zone, Target = msg.Target };
			if (attacker == null || attacker.Grade == Grade.Request || target == null || own == guild || !own.Zones.Contains(msg.Zone) || !guild.Zones.Contains(msg.Zone) || attacks >= AttacksPerGuild || target.Defences >= AttacksPerGuild)
			{
				reply.Result = Result.Failure;
			}
			else
			{
				own.Attacks[msg.GuildNo] = attacks + 1;
				attacker.Attacks++;
				attacker.Attacking = msg.Target;
				reply.Preset = WorldMap.Ship(target.Account) ?? new Schema.Data.Preset();
			}
			notifier.Sender.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// An attack left before its battle begins is given back to the attacker and its guild.
		/// </summary>
		protected override void OnGuildWarsAttackCancel(Notifier notifier, GuildWarsAttackCancel msg)
		{
			Account account = Accounts.Of(notifier);
			Record own = Of(account);
			Member attacker = own != null ? own.Find(account) : null;
			if (attacker != null && attacker.Attacking != 0 && attacker.Attacking == msg.Target && own.Attacks.ContainsKey(msg.GuildNo))
			{
				own.Attacks[msg.GuildNo]--;
				attacker.Attacks--;
				attacker.Attacking = 0;
			}
			notifier.Sender.Response(notifier.Handle, new GuildWarsAttackCancel() { GuildNo = msg.GuildNo, Zone = msg.Zone, Target = msg.Target });
		}

		/// <summary>
		/// The stars won (Score, at most 3) count for the attacker; a defender who lost gets a defence
		/// counted.
		/// </summary>
		protected override void OnGuildWarsAttackClear(Notifier notifier, GuildWarsAttackClear msg)
		{
			Account account = Accounts.Of(notifier);
			Record own = Of(account);
			Record guild = Accounts.Guilds.Find(g => g.No == msg.GuildNo);
			Member attacker = own != null ? own.Find(account) : null;
			Member target = guild != null ? guild.Members.Find(m => m.Account.UserNo == msg.Target) : null;
			GuildWarsAttackClear reply = new GuildWarsAttackClear() { GuildNo = msg.GuildNo, Zone = msg.Zone, Target = msg.Target, Rate = msg.Rate };
			if (attacker == null || target == null)
			{
				reply.Result = Result.Failure;
			}
			else
			{
				int score = Math.Max(0, Math.Min(3, msg.Score));
				attacker.Attacking = 0;
				attacker.Score += score;
				if (score > 0)
					target.Defences++;
				reply.Score = score;
				reply.Currency = account.Currency;
			}
			notifier.Sender.Response(notifier.Handle, reply);
		}
	}
}
