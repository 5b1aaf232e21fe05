// Game-server stand-in: the authentication module (sign-in, handshake, the account snapshot,
// giving an account up and taking it back).
using System;
using Engine.Framework;
using Message.Module.Authentication;

namespace GameServer.Modules
{
	public class Authentication : Schema.Module.Authentication
	{
		/// <summary>
		/// Signs the connection in to the account of the platform and id (a new one for an unknown id).
		/// An older connection still holding the account is told by a Logout push and loses it. An
		/// account withdrawn within the grace time answers withdrawal and waits for a cancel; one
		/// past it is forgotten.
		/// </summary>
		protected override void OnLogin(Notifier notifier, Login msg)
		{
			Connection connection = (Connection)notifier.Sender;
			Login reply = new Login();
			reply.Id = msg.Id;
			reply.Token = msg.Token;
			reply.Platform = msg.Platform;

			if (string.IsNullOrEmpty(msg.Id))
			{
				reply.Result = Login.ErrorCode.InvalidAccount;
				connection.Response(notifier.Handle, reply);
				return;
			}

			Account withdrawn = Accounts.Find(msg.Platform, msg.Id);
			if (withdrawn != null && withdrawn.WithdrawUntil > DateTime.UtcNow.Ticks)
			{
				connection.Account = withdrawn;
				reply.Result = Login.ErrorCode.ErrorCode_Withdrawal;
				connection.Response(notifier.Handle, reply);
				return;
			}
			if (withdrawn != null && withdrawn.WithdrawUntil != 0)
			{
				Accounts.Unlink(withdrawn);
			}

			Account account = Accounts.SignIn(msg.Platform, msg.Id);
			if (account.Connection != null && account.Connection != connection)
			{
				account.Connection.Notify(new Message.Module.Synchronize.Logout());
				account.Connection.Account = null;
			}
			account.Connection = connection;
			connection.Account = account;

			reply.Result = Login.ErrorCode.Success;
			reply.GUID = account.GUID;
			reply.UserNo = account.UserNo;
			connection.Response(notifier.Handle, reply);
		}

		/// <summary>
		/// The ids are the handles of requests the client still waits for; it sends them again once
		/// authenticated, so they are only acknowledged.
		/// </summary>
		protected override void OnHandShake(Notifier notifier, HandShake msg)
		{
			HandShake reply = new HandShake();
			reply.Ids.AddRange(msg.Ids);
			notifier.Sender.Response(notifier.Handle, reply);
		}

		protected override void OnUserInfo(Notifier notifier, UserInfo msg)
		{
			Account account = Accounts.Of(notifier);
			account.Refill();

			UserInfo reply = new UserInfo();
			reply.Name = account.Name;
			reply.UserLevel = account.UserLevel;
			reply.TutorialStep = account.TutorialStep;
			reply.PurchaseCount = account.PurchaseCount;
			reply.Inventory = account.Inventory;
			reply.Currency = account.Currency;
			reply.ExtensionCount = account.ExtensionCount;
			reply.Traps = account.Traps;
			reply.Spells = account.Spells;
			reply.Characters = account.Cards;
			reply.TrainingSlots = account.TrainingSlots;
			reply.SelectedPresetSlot = account.SelectedPresetSlot;
			reply.Presets = account.Presets;
			reply.Decorations = account.Decorations;
			reply.Ships = account.Ships;
			reply.Cannons = account.Cannons;
			reply.Themes = account.Themes;
			reply.Mails = account.Mails;
			reply.CannonAccuracy = account.CannonAccuracy;
			reply.CannonImpact = account.CannonImpact;
			reply.CannonPower = account.CannonPower;
			reply.HgihkrudLevel = account.HgihkrudLevel;
			notifier.Sender.Response(notifier.Handle, reply);
			Guild.SignIn((Connection)notifier.Sender);
			WorldMap.SendAchievements(account, (Connection)notifier.Sender);
			WorldMap.SendWanted(account, (Connection)notifier.Sender);
			Shop.SignIn((Connection)notifier.Sender);
			Synchronize.RewardDaily((Connection)notifier.Sender);
			Synchronize.SendMissions(account, (Connection)notifier.Sender);
		}

		/// <summary>
		/// The account is given up: no sign-in leads to it any more, so the next sign-in with the
		/// same id starts a new account; with a grace time, only once it has passed.
		/// </summary>
		protected override void OnWithdraw(Notifier notifier, Withdraw msg)
		{
			Connection connection = (Connection)notifier.Sender;
			if (Accounts.WithdrawGrace > TimeSpan.Zero)
				connection.Account.WithdrawUntil = DateTime.UtcNow.Add(Accounts.WithdrawGrace).Ticks;
			else
				Accounts.Unlink(connection.Account);
			connection.Account.Connection = null;
			connection.Response(notifier.Handle, new Withdraw() { Result = Schema.Enums.ErrorCode.Type.Success });
		}

		/// <summary>
		/// An account still within its grace time is kept: its next sign-in goes on as before.
		/// </summary>
		protected override void OnCancelWithdraw(Notifier notifier, CancelWithdraw msg)
		{
			Account account = Accounts.Of(notifier);
			if (account.WithdrawUntil > DateTime.UtcNow.Ticks)
				account.WithdrawUntil = 0;
			notifier.Sender.Response(notifier.Handle, new CancelWithdraw());
		}
	}
}
