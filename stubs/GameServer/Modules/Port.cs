// Game-server stand-in: the port module (for now the preset choice the client sends at sign-in).
using Engine.Framework;
using Message.Module.Port;

namespace GameServer.Modules
{
	public partial class Port : Schema.Module.Port
	{
		/// <summary>
		/// Only a slot holding a preset can be selected; the reply names the slot now selected.
		/// </summary>
		protected override void OnSelectPreset(Notifier notifier, SelectPreset msg)
		{
			Account account = ((Connection)notifier.Sender).Account;
			if (account.Presets.Exists(preset => preset.Slot == msg.SelectSlot))
			{
				account.SelectedPresetSlot = msg.SelectSlot;
			}
			notifier.Sender.Response(notifier.Handle, new SelectPreset() { SelectSlot = account.SelectedPresetSlot });
		}

		/// <summary>
		/// The plunder mail's replay: the reply names it again when one of the account's mails holds
		/// it, and 0 when not.
		/// </summary>
		protected override void OnLoadWorldPvPReplay(Notifier notifier, LoadWorldPvPReplay msg)
		{
			Account account = ((Connection)notifier.Sender).Account;
			bool held = msg.UID > 0 && msg.UID <= Accounts.Replays.Count && account.Mails.Exists(mail => mail.Replay == msg.UID);
			notifier.Sender.Response(notifier.Handle, new LoadWorldPvPReplay() { UID = held ? msg.UID : 0 });
		}
	}
}
