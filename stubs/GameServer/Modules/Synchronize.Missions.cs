// Game-server stand-in: the synchronize module's missions (a day's or a week's goals, counted as the
// player plays, and their rewards).
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Engine.Framework;
using Message.Module.Synchronize;

namespace GameServer.Modules
{
	public partial class Synchronize
	{
		/// <summary>
		/// The account's missions, one a Mission row: a Daily one counts from 00:00 UTC, a Weekly one
		/// from Monday 00:00 UTC, so one whose period has gone starts again at zero, unrewarded.
		/// </summary>
		public static List<Schema.Data.Mission> Missions(Account account)
		{
			foreach (XElement row in Tables.Rows("Mission"))
			{
				int id = Tables.Int(row, "Id");
				long since = (string)row.Attribute("Type") == "Weekly" ? Guild.WarsTime().PlunderStart : DateTime.UtcNow.Date.Ticks;
				long begun;
				if (account.MissionsBegun.TryGetValue(id, out begun) && begun >= since)
					continue;
				account.Missions.RemoveAll(m => m.Id == id);
				account.Missions.Add(new Schema.Data.Mission() { Id = id, Values = { 0, 0, 0, 0, 0, 0 } });
				account.MissionsBegun[id] = since;
			}
			return account.Missions;
		}

		public static void SendMissions(Account account, Connection connection)
		{
			Mission missions = new Mission();
			missions.Missions.AddRange(Missions(account));
			connection.Notify(missions);
		}

		/// <summary>
		/// The value of a mission of the category that the client reads: the second for Compose,
		/// Evolution and EvolutionItem, the first for the others.
		/// </summary>
		static int Place(string category)
		{
			return category == "Compose" || category == "Evolution" || category == "EvolutionItem" ? 1 : 0;
		}

		/// <summary>
		/// What the player did counts in the missions of its category.
		/// </summary>
		public static void Count(Account account, string category, int amount)
		{
			foreach (Schema.Data.Mission mission in Missions(account))
			{
				if ((string)Tables.Row("Mission", mission.Id).Attribute("Category") == category)
					mission.Values[Place(category)] += amount;
			}
			if (account.Connection != null)
				SendMissions(account, account.Connection);
		}

		/// <summary>
		/// A mission whose goal (its row's value where its count is kept) is reached pays one of its
		/// Reward card, once a period; otherwise nothing is paid.
		/// </summary>
		protected override void OnRewardMission(Notifier notifier, RewardMission msg)
		{
			Account account = Accounts.Of(notifier);
			RewardMission reply = new RewardMission() { Id = msg.Id };
			Schema.Data.Mission mission = Missions(account).Find(m => m.Id == msg.Id);
			XElement row = Tables.Row("Mission", msg.Id);
			int place = row != null ? Place((string)row.Attribute("Category")) : 0;
			if (mission == null || mission.Reward != 0 || mission.Values[place] < Tables.Int(row, "Value" + (place + 1)))
			{
				reply.Result = (RewardMission.ErrorCode)1;
			}
			else
			{
				reply.Reward = Play.Reward(account, Tables.Int(row, "Reward"), 1);
				mission.Reward = Tables.Int(row, "Reward");
			}
			reply.Currency = account.Currency;
			notifier.Sender.Response(notifier.Handle, reply);
			SendMissions(account, (Connection)notifier.Sender);
		}
	}
}
