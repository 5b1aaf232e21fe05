/*
 * Lists guild rankings for the zone that the ColonyPanel reports, building the rows a few at a
 * time. Init and the ranking button both pass TryOpenState a delegate that registers
 * CallbackMainRankingMsg and writes a GetGuildWarsGuildList request. The reply is kept in
 * rakingDatas and fifteen rows are built at once. After that, each scroll event whose value.y is
 * zero or less adds one more row, until the cursor reaches 99 or the list ends. If the player's
 * own guild is in the list, it also gets a row in the state's InfoSlot and sends its score to the
 * ColonyPanel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Communication
{
	public class ColonyTap : Tap
	{
		Button mainRankingButton;
		State mainRankingState;

		bool createCo = false;

		/// <summary>
		/// Latest ranking reply, null until the first reply arrives, which makes OnScrollChanged
		/// ignore scrolling until then.
		/// </summary>
		Message.Module.Guild.GetGuildWarsGuildList rakingDatas = null;
		/// <summary>
		/// Cursor shared by every row-building call: the index of the next guild to show, and also
		/// the number of rows built so far.
		/// </summary>
		int lastOpenedRankerIndex = 0;
		GuildInfoSlot myDataSlot;

		public ColonyTap()
			: base()
		{

		}
		//---------------------------------------------------------------//
		//---------------------------------------------------------------//
		public override Metadata.Text GetTapName()
		{
			return TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System,
				345));
		}

		//---------------------------------------------------------------//
		//---------------------------------------------------------------//
		public override void Init(CommunicationPanel mainPanel)
		{
			base.Init(mainPanel);

			TryOpenState(null, ref mainRankingState, 0, delegate ()
			{
				SendMainRankingMsg();
			});
		}

		//---------------------------------------------------------------//
		//---------------------------------------------------------------//
		public override void OnClickButton(Button button)
		{
			base.OnClickButton(button);
			if(button == mainRankingButton)
				TryOpenState(mainRankingButton, ref mainRankingState, 0, delegate ()
				{
					SendMainRankingMsg();
				});
		}
		//---------------------------------------------------------------//
		//---------------------------------------------------------------//
		public override void OnScrollChanged(State state, Vector3 value)
		{
			if (rakingDatas == null)
				return;

			if (ReferenceEquals(state, mainRankingState) == true)
			{
				if (value.y > 0)
					return;

				// With the cursor at 98, one more row is built and the cursor becomes 99, so later
				// scrolls stop here and the last row built has index 98.
				if (lastOpenedRankerIndex >= 99 || lastOpenedRankerIndex >= rakingDatas.Guilds.Count)
					return;

				OpenNextRankSlots();

				return;
			}
		}
		//---------------------------------------------------------------//
		//---------------------------------------------------------------//
		void SendMainRankingMsg()
		{
			// The callback is registered even when no ColonyPanel is found, but in that case no
			// request is written.
			mainPanel.SetMessegeCallback<Message.Module.Guild.GetGuildWarsGuildList>(CallbackMainRankingMsg);
			ColonyPanel colonyPanel;
			if(UIManager.Instance.TryGetPanel<ColonyPanel>(out colonyPanel))
			{
				Galrolio.Network.Write(new Message.Module.Guild.GetGuildWarsGuildList()
				{
					Zone = colonyPanel.GetZoneNumber()
				});
			}
		}
		//---------------------------------------------------------------//
		//---------------------------------------------------------------//
		void CallbackMainRankingMsg(object msgObject)
		{
			rakingDatas = msgObject as Message.Module.Guild.GetGuildWarsGuildList;

			// The empty flag is set first and every row built clears it again, so it stays set
			// only when the reply holds no guilds.
			mainPanel.SetEmpty(true);

			for (int i = 0; i < 01 + 14; ++i)
				OpenNextRankSlots();
		}
		//---------------------------------------------------------------//
		//---------------------------------------------------------------//
		public void OpenNextRankSlots()
		{
			int i = lastOpenedRankerIndex;
			// The bound is the cursor plus one, so each call builds at most one row; past the end
			// of Guilds it breaks and leaves the cursor where it was.
			for(; i < lastOpenedRankerIndex + 01 + 00; ++i)
			{
				if (i >= rakingDatas.Guilds.Count)
					break;

				var guildInfo = rakingDatas.Guilds[i];

				mainPanel.SetEmpty(false);
				var userData = new Data.Guild();
				userData.Init(guildInfo);
				// Only one row is built per call, so this equals i + 1: index 0 becomes rank 1.
				userData.ColoRanking = (lastOpenedRankerIndex+1);

				var personInfoSlot = mainPanel.CreateGuildInfoTap(mainRankingState.ListParent);
				personInfoSlot.Init(GuildInfoSlot.SlotType.ColonyRanking, userData);

				// Without guild data the own-guild check is skipped, but the list row above has
				// already been built.
				if (null == UserDataManager.Instance.GuildData)
					continue;

				if (UserDataManager.Instance.GuildData.No == guildInfo.GuildNo)
				{
					myDataSlot = mainPanel.CreateGuildInfoTap(mainRankingState.InfoSlot);
					myDataSlot.Init(GuildInfoSlot.SlotType.ColonyRanking, userData);

					ColonyPanel colonyPanel;
					if (UIManager.Instance.TryGetPanel<ColonyPanel>(out colonyPanel))
					{
						colonyPanel.SettingScore(userData.ColoScore);
					}
				}
			}
			lastOpenedRankerIndex = i;
		}
	}
}
