/*
 * Holds the profile and ranking figures of a player for lists and popups. Each Init overload fills
 * only the fields its message provides and leaves the rest untouched, so numeric fields keep their
 * -1 default, or an earlier value when the object is reused, unless some call sets them. Win, loss
 * and score figures arrive packed in a Total value, which UserDataManager.ScoreInfo.Parse splits
 * apart. Several overloads read the local player's state from UserDataManager and
 * AuthenticationManager instead of the message.
 */
using Message.Module.Colosseum;
using Message.Module.Plunder;
using static ResourceManagerNew;
using Schema.Data;
using Schema.Enums;
using System.Collections.Generic;

namespace Data
{
    /// <summary>
    /// 사용자 정보
    /// </summary>
    public class User : Data
    {
        /// <summary>
        /// 캡틴 카드
        /// </summary>
        [LoadResource]
        public Card CaptinPirateData;

        /// <summary>
        /// 사용자 번호
        /// </summary>
        public int Idx = -1;

        /// <summary>
        /// 사용자 이름
        /// </summary>
        public string Name;

        /// <summary>
        /// 사용자 레벨
        /// </summary>
        public int Level = -1;

        /// <summary>
        /// 길드 이름
        /// </summary>
        public string GuildName;

        /// <summary>
        /// 길드 번호
        /// </summary>
        public int GuildNo = -1;

        /// <summary>
        /// 마지막 접속
        /// </summary>
        public long LastConnect;

        /// <summary>
        /// 콜로세움 승
        /// </summary>
        public int ColoWin = -1;

        /// <summary>
        /// 콜로세움 패
        /// </summary>
        public int ColoLose = -1;

        /// <summary>
        /// 콜로세움 승률
        /// </summary>
        public int ColoRate = -1;

        /// <summary>
        /// 콜로세움 점수
        /// </summary>
        public int ColoScore = -1;

        /// <summary>
        /// 콜로세움 순위
        /// </summary>
        public int ColoRanking = -1;

        /// <summary>
        /// 약탈 승
        /// </summary>
        public int PlunderWin = -1;

        /// <summary>
        /// 약탈 패
        /// </summary>
        public int PlunderLose = -1;

        /// <summary>
        /// 약탈 승율
        /// </summary>
        public int PlunderRate = -1;

        /// <summary>
        /// 약탈 점수
        /// </summary>
        public int PlunderScore = -1;

        /// <summary>
        /// 약탈 순위
        /// </summary>
        public int PlunderRanking = -1;
        /// <summary>
        /// 현상금 승
        /// </summary>
        public int WantedPointWin = -1;

        /// <summary>
        /// 현상금 패
        /// </summary>
        public int WantedPointLose = -1;

        /// <summary>
        /// 현상금 승율
        /// </summary>
        public int WantedPointRate = -1;

        /// <summary>
        /// 현상금 점수
        /// </summary>
        public int WantedPointScore = -1;

        /// <summary>
        /// 현상금 순위
        /// </summary>
        public int WantedPointRanking = -1;

        /// <summary>
        /// 아레나 점수
        /// </summary>
        public int ArenaScore = -1;

        /// <summary>
        /// 아레나 순위
        /// </summary>
        public int ArenaRanking = -1;


        /// <summary>
        /// 길드 내에서의 직위
        /// </summary>
        public GuildGrade.Type GuildMemberGrade;

        /// <summary>
        /// 가입초대 id
        /// </summary>
        public int InviterIdx = -1;

        /// <summary>
        /// 가입초대 name
        /// </summary>
        public string InviterName;

        /// <summary>
        /// Online state as reported for a guild member; only the GuildMember overload sets it.
        /// </summary>
        public Toggle.Type OnOff;

        public User()
        {
        }

        /// <summary>
        /// A null name yields an empty string, and an empty name yields the system text for an
        /// unregistered character. Any other name is returned as is.
        /// </summary>
        public string GetName()
        {
            if (this.Name == null)
            {
                return string.Empty;
            }

            return this.Name == string.Empty ? TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, UI.UIText.KeyType.NotRegistedCharacter)).GetText() : this.Name;
        }

        /// <summary>
        /// Handles only colosseum and plunder entries and skips other ranking types in the list.
        /// When a type appears more than once, the last entry wins.
        /// </summary>
        public void SetRank(List<RankInfo> raks)
        {
            int score;
            ushort win;
            ushort lose;
            foreach (var rank in raks)
            {
                switch (rank.Type)
                {
                    case Schema.Enums.Ranking.Type.Colosseum:
                        // Total holds score, wins and losses together. Parse splits them into the
                        // out variables, and the loss count is not stored here.
                        UserDataManager.ScoreInfo.Parse(rank.Total, out score, out win, out lose);
                        this.ColoWin = win;
                        this.ColoRate = rank.Rank;
                        this.ColoScore = score;
                        this.ColoRanking = rank.Rank;
                        break;
                        
                    case Schema.Enums.Ranking.Type.Plunder:
                        UserDataManager.ScoreInfo.Parse(rank.Total, out score, out win, out lose);
                        this.PlunderWin = win;
                        this.PlunderRate = rank.Rank;
                        this.PlunderScore = score;
                        this.PlunderRanking = rank.Rank;
                        break;
                }
            }
        }

        /// <summary>
        /// Copies the local player's identity, guild, and colosseum, bounty and arena figures from
        /// the managers; plunder and win/loss fields are untouched.
        /// </summary>
        public void InitUserData()
        {
            this.Idx = AuthenticationManager.Instance.UserNo;
            this.Name = UserDataManager.Instance.UserName;
            this.Level = UserDataManager.Instance.UserLevel;
            // GuildData must be set, since its No and Name are read directly.
            this.GuildNo = UserDataManager.Instance.GuildData.No;
            this.GuildName = UserDataManager.Instance.GuildData.Name;
            this.GuildMemberGrade = UserDataManager.Instance.GuildMemberGrade;

            this.ColoRanking = UserDataManager.Instance.ColosseumRank;
            this.ColoRate = UserDataManager.Instance.ColosseumRate;
            this.ColoScore = UserDataManager.Instance.ColosseumScore;

            this.WantedPointRanking = UserDataManager.Instance.WantedPointRanking;
            this.WantedPointRate = UserDataManager.Instance.WantedPointRate;
            this.WantedPointScore = UserDataManager.Instance.WantedPoint;

            this.ArenaScore = UserDataManager.Instance.ArenaRankScore;
            this.ArenaRanking = UserDataManager.Instance.ArenaRankRanking;

        }

        /// <summary>
        /// Fills the local player's identity, guild, colosseum rank and score from the managers
        /// rather than from the message.
        /// </summary>
        public void Init(global::Message.Module.Colosseum.PersnalInfo info)
        {
            this.Idx = AuthenticationManager.Instance.UserNo;
            this.Name = UserDataManager.Instance.UserName;
            this.Level = UserDataManager.Instance.UserLevel;
            this.GuildNo = UserDataManager.Instance.GuildData.No;
            this.GuildName = UserDataManager.Instance.GuildData.Name;
            this.GuildMemberGrade = UserDataManager.Instance.GuildMemberGrade;
            
            this.ColoRanking = UserDataManager.Instance.ColosseumRank;
            this.ColoScore = UserDataManager.Instance.ColosseumScore;
        }

        /// <summary>
        /// Identity and guild come from the local player's state. The plunder rank and score come
        /// from the message, with the packed Total split by Parse.
        /// </summary>
        public void Init(global::Message.Module.Plunder.PersnalInfo info)
        {
            this.Idx = AuthenticationManager.Instance.UserNo;
            this.Name = UserDataManager.Instance.UserName;
            this.Level = UserDataManager.Instance.UserLevel;
            this.GuildNo = UserDataManager.Instance.GuildData.No;
            this.GuildName = UserDataManager.Instance.GuildData.Name;
            this.GuildMemberGrade = UserDataManager.Instance.GuildMemberGrade;
            
            this.PlunderRanking = info.Rank;
            int score;
            ushort win;
            ushort lose;
            UserDataManager.ScoreInfo.Parse(info.Total, out score, out win, out lose);
            this.PlunderScore = score;
        }

        /// <summary>
        /// Builds a full profile of another player from a sync message, including the player's
        /// rankings and captain card.
        /// </summary>
        public void Init(global::Message.Module.Synchronize.GetUserInfo playerInfo)
        {
            this.Idx = playerInfo.Idx;
            this.Level = playerInfo.Level;
            this.Name = playerInfo.Name;
            this.LastConnect = playerInfo.LastConnect;
            this.GuildNo = playerInfo.GuildNo;
            this.GuildName = playerInfo.GuildName;
            // SetRank fills the colosseum and plunder figures from the ranking list.
            this.SetRank(playerInfo.Ranks);
            this.GuildMemberGrade = playerInfo.GuildGrade;
            // Without a captain in the message, any earlier CaptinPirateData is kept.
            if (playerInfo.Captain == null)
                return;

            // An existing card object is reused and reinitialised rather than replaced.
            if (this.CaptinPirateData == null)
            {
                this.CaptinPirateData = new Card();
            }
            this.CaptinPirateData.Init(playerInfo.Captain);
        }


        /// <summary>
        /// Fills identity, guild and the figures of the one ranking board chosen by rankType. The
        /// rank comes straight from the entry, and wins, losses and score come from its packed
        /// Total.
        /// </summary>
        public void Init(PersanlRankingItem info, RankType rankType)
        {
            this.Idx = info.Idx;
            this.Name = info.Name;
            this.Level = info.Level;
            this.GuildNo = info.GuildNo;
            this.GuildName = info.GuildName;

            // Colony has no case, so for it only identity and guild are set.
            switch (rankType)
            {
                case RankType.Colosseum:
                    this.ColoRanking = info.Rank;

                    // These locals are declared in the first case and reused by the later ones,
                    // which share the switch's scope.
                    int score;
                    ushort win;
                    ushort lose;
                    UserDataManager.ScoreInfo.Parse(info.Total, out score, out win, out lose);
                    this.ColoWin = win;
                    this.ColoLose = lose;
                    this.ColoScore = score;
                    break;

                case RankType.Plunder:
                    this.PlunderRanking = info.Rank;

                    UserDataManager.ScoreInfo.Parse(info.Total, out score, out win, out lose);
                    this.PlunderWin = win;
                    this.PlunderLose = lose;
                    this.PlunderScore = score;
                    break;
                    
                case RankType.WantedPoint:
                    this.WantedPointRanking = info.Rank;

                    UserDataManager.ScoreInfo.Parse(info.Total, out score, out win, out lose);
                    this.WantedPointWin = win;
                    this.WantedPointLose = lose;
                    this.WantedPointScore = score;
                    break;

                // The arena case stores its score and ranking in the Arena fields and its win and
                // loss counts in the colosseum fields.
                case RankType.Arena:
                    this.ArenaRanking = info.Rank;

                    UserDataManager.ScoreInfo.Parse(info.Total, out score, out win, out lose);
                    this.ColoWin = win;
                    this.ColoLose = lose;
                    this.ArenaScore = score;
                    break;
            }



        }

        /// <summary>
        /// Guild member entries carry no guild name or number, so those fields keep their earlier
        /// values.
        /// </summary>
        public void Init(GuildMember info)
        {
            this.Idx = info.Idx;
            this.Name = info.Name;
            this.Level = info.Level;
            this.GuildMemberGrade = info.Grade;
            this.OnOff = info.OnOff;
        }

        /// <summary>
        /// For a pending join request, the inviter and colosseum score are stored, and the
        /// message's Online value goes into LastConnect.
        /// </summary>
        public void Init(global::Message.Module.Guild.WaitAcceptJoinList.Info info)
        {
            this.Idx = info.Idx;
            this.Name = info.Name;
            this.Level = info.Level;
            this.InviterIdx = info.InviterIdx;
            this.InviterName = info.InviterName;
            this.ColoScore = info.ColosseumScore;
            this.LastConnect = info.Online;
        }

        /// <summary>
        /// Friend list and add-friend messages both supply only identity and guild.
        /// </summary>
        public void Init(global::Message.Module.Social.FriendList.Info info)
        {
            this.Idx = info.Idx;
            this.Name = info.Name;
            this.GuildNo = info.GuildIdx;
            this.GuildName = info.GuildName;
        }
        public void Init(global::Message.Module.Social.AddFirend info)
        {
            this.Idx = info.Idx;
            this.Name = info.Name;
            this.GuildNo = info.GuildIdx;
            this.GuildName = info.GuildName;
        }

        /// <summary>
        /// Selects which board Init(PersanlRankingItem, RankType) writes into.
        /// </summary>
        public enum RankType
        {
            Plunder,
            Colosseum,
            WantedPoint,
            Arena,
            Colony,
        }
    }

}
