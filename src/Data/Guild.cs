using System;

using Metadata;

using Schema;
using Schema.Data;
using Schema.Enums;

namespace Data
{
	/// <summary>
	/// Guild details gathered from several server messages; -1 means the message that filled this
	/// object did not carry that field.
	/// </summary>
	public class Guild : Data
	{
        public enum RankType
        {
            Plunder,
            Colosseum,
        }

        public float Exp;

        public int Level = 1;
        public int No = -1;
        public int MasterIdx = -1;
        public int ColoRate = -1;
        public int ColoScore = -1;
        public int ColoRanking = -1;
        public int PlunderRate = -1;
        public int PlunderScore = -1;
        public int PlunderRanking = -1;
        public int JoinLevel = -1;
        public int MemberNum = -1;

        public string Name;
        public string MasterName;
        
        /// <summary>
        /// Records that IsPublic was assigned, so a false value can be told apart from an unset
        /// one.
        /// </summary>
        public bool IsPublicSeted = false;
        private bool IsPublicField = false;

        // Invite
        public int InviterIdx = -1;
        public string InviterName;
        public GuildGrade.Type InviterGade;

        // Atk
        public int GuildAtkCnt;
        public int ColonyRate;

        public string Notice;

        public bool IsPublic
        {
            get
            {
                return IsPublicField;
            }
            set
            {
                IsPublicField = value;
                IsPublicSeted = true;
            }
        }

        /// <summary>
        /// Fills a newly created guild, with the current user as master.
        /// </summary>
        public void Init(Message.Module.Guild.CreateGuild msg)
        {
            No = msg.No;
            Name = msg.Name;
            MasterIdx = AuthenticationManager.Instance.UserNo;
            MasterName = UserDataManager.Instance.UserName;
            JoinLevel = msg.JoinLevel;
            IsPublic = msg.Public;
        }

        public void Init(Message.Module.Guild.GuildInfomation info)
        {
            No = info.GuildNo;
            Name = info.GuildName;
            Exp = info.Exp;
            Level = info.Level;
            MasterIdx = info.MasterIdx;
            MasterName = info.MasterName;
            MemberNum = info.Member;
            JoinLevel = info.JoinLevel;
            Notice = info.Notice;
            
            // Only colosseum and plunder totals are kept; win and draw counts are parsed and then
            // discarded.
            foreach (RankInfo rankInfo in info.Ranks)
            {
                int total;
                ushort win;
                ushort draw;

                switch (rankInfo.Type)
                {
                    case Ranking.Type.Colosseum:
                        {
                            UserDataManager.ScoreInfo.Parse(rankInfo.Total, out total, out win, out draw);
                            ColoScore = total;
                        }
                        break;
                    case Ranking.Type.Plunder:
                        {
                            UserDataManager.ScoreInfo.Parse(rankInfo.Total, out total, out win, out draw);
                            PlunderScore = total;
                        }
                        break;
                }
            }
        }

        public void Init(Message.Module.Guild.IsGuildMember msg)
        {
            No = msg.GuildNo;
            Name = msg.GuildName;
            MasterIdx = msg.MasterIdx;
            MasterName = msg.MasterName;
            JoinLevel = msg.JoinLevel;
            Level = msg.Level;
            IsPublic = msg.Public;
        }

        public void Init(Message.Module.Guild.GetGuildWarsGuildList.Info info)
        {
            this.MasterName = info.MasterName;
            this.ColoScore = info.Score;
            this.ColonyRate = info.Rate;
            this.No = info.GuildNo;
            this.Name = info.GuildName;
            this.GuildAtkCnt = info.AttackCount;
        }

        public void Init(Message.Module.Plunder.GuildRanking info)
        {
            this.Level = info.MyGuildLevel;
            this.MasterName = info.MyGuildMasterName;
            int total;
            ushort win;
            ushort draw;
            UserDataManager.ScoreInfo.Parse(info.MyGuildTotal, out total, out win, out draw);
            PlunderRate = info.MyGuildRate;
            PlunderScore = total;
            PlunderRanking = info.MyGuildRank;
        }

        public void Init(Message.Module.Colosseum.GuildRanking info)
        {
            // This message carries no guild number or name, so both are copied from the user's own
            // guild data, which must already be loaded.
            this.No = UserDataManager.Instance.GuildData.No;
            this.Name = UserDataManager.Instance.GuildData.Name;
            this.Level = info.MyGuildLevel;
            this.MasterName = info.MyGuildMasterName;
            int total;
            ushort win;
            ushort draw;
            UserDataManager.ScoreInfo.Parse(info.MyGuildTotal, out total, out win, out draw);
            this.ColoRanking = info.MyGuildRank;
            this.ColoScore = total;
        }

        public void Init(GuildRankingItem info, RankType rankType)
        {
            No = info.GuildNo;
            Name = info.GuildName;
            Level = info.Level;
            MasterIdx = info.MasterIdx;
            MasterName = info.MasterName;

            switch (rankType)
            {
                case RankType.Colosseum:
                    ColoRanking = info.Rank;
                    int total;
                    ushort win;
                    ushort draw;
                    UserDataManager.ScoreInfo.Parse(info.Total, out total, out win, out draw);
                    ColoScore = total;
                    break;
                // The plunder total is written to PlunderScore.
                case RankType.Plunder:
                    PlunderRanking = info.Rank;
                    UserDataManager.ScoreInfo.Parse(info.Total, out total, out win, out draw);
                    PlunderScore = total;
                    break;
            }
        }

        public void Init(Message.Module.Guild.WaitAcceptInviteList.Info info)
        {
            No = info.GuildNo;
            Name = info.GuildName;
            Level = info.GuildLevel;
            JoinLevel = info.JoinLevel;
            IsPublic = info.IsPublic;
            InviterIdx = info.InviterIdx;
            InviterName = info.InviterName;
            InviterGade = info.InviterGrade;
        }

        public void Init(Message.Module.Guild.RequestJoinList.Info info)
        {
            No = info.GuildNo;
            Name = info.GuildName;
            Level = info.GuildLevel;
            // In this message the master index comes from Idx.
            MasterIdx = info.Idx;
            MasterName = info.GuildMasterName;
            InviterIdx = info.InviterIdx;
            InviterName = info.InviterName;
        }

        public void Init(Message.Module.Guild.Searching.Info info)
        {
            No = info.GuildNo;
            Name = info.GuildName;
            Level = info.Level;
            MasterName = info.MasterName;
            MemberNum = info.Member;
            IsPublic = info.IsPublic;
            JoinLevel = info.JoinLevel;
        }

        public string GetMasterName()
        {
            // Shows system text in place of an empty or null master name.
            return string.IsNullOrEmpty(this.MasterName) ? (TableDataManager.GetMetadata<Text>(new Text.Key(Enums.TextCategory.System, 321))).GetText() : this.MasterName;
        }

        public string GetInviterName()
        {
            return string.IsNullOrEmpty(this.InviterName) ? (TableDataManager.GetMetadata<Text>(new Text.Key(Enums.TextCategory.System, 321))).GetText() : this.InviterName;
        }
    }
}
