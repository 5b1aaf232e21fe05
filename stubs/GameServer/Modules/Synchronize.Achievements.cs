// Game-server stand-in: the synchronize module's achievement rewards (the stars the world map counts).
using System.Xml.Linq;
using Engine.Framework;
using Message.Module.Synchronize;

namespace GameServer.Modules
{
	public partial class Synchronize
	{
		/// <summary>
		/// The first step of the type's chain not yet rewarded pays its Reward card once its Value0
		/// is reached (NotAchieved before); the achievements go before the answer, which redraws the
		/// world map's badge. Only the total of stars is counted by the server.
		/// </summary>
		protected override void OnRewardAchievement(Notifier notifier, RewardAchievement msg)
		{
			Account account = Accounts.Of(notifier);
			string type = ((Schema.Enums.Achievement.Type)msg.Type).ToString();
			XElement step = Tables.Rows("Achievement").Find(row => (string)row.Attribute("Type") == type);
			while (step != null && account.Achieved.Contains(Tables.Int(step, "Id")))
				step = Tables.Row("Achievement", Tables.Int(step, "Next"));
			RewardAchievement reply = new RewardAchievement() { Type = msg.Type };
			int progress = type == "TotalStars" ? WorldMap.TotalStars(account) : 0;
			if (step == null || progress < Tables.Int(step, "Value0"))
			{
				reply.Result = RewardAchievement.ErrorCode.NotAchieved;
			}
			else
			{
				account.Achieved.Add(Tables.Int(step, "Id"));
				XElement card = Tables.Row("Card", Tables.Int(step, "Reward"));
				if (card != null)
					reply.Rewards.Add(account.AddCard(Tables.Int(card, "Id")));
			}
			reply.Currency = account.Currency;
			WorldMap.SendAchievements(account, (Connection)notifier.Sender);
			notifier.Sender.Response(notifier.Handle, reply);
		}
	}
}
