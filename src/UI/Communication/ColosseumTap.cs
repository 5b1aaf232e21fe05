/*
 * Shows Colosseum rankings in tabs for players, guilds and friends. The player tab, opened from
 * Init or its button, registers handlers for PersnalInfo and PersnalRanking and then writes a
 * PersnalRanking request. The PersnalInfo reply builds the player's own row in InfoSlot. The
 * ranking reply is kept in rakingDatas and six rows are built at once. After that, each scroll
 * event with value.y at zero or below adds one row, up to the 99 cap or the end of Infos, with
 * lastOpenedRankerIndex as the shared cursor. The guild tab writes a GuildRanking request and
 * builds every row of its reply at once. Before it does so, it adds the player's own guild row
 * when the player's guild number is not 0.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

namespace UI.Communication
{
	public class ColosseumTap : Tap
	{
		Button mainRankingButton;
		State mainRankingState;

		bool createCo = false;

		/// <summary>
		/// Latest player ranking reply; OnScrollChanged does nothing while it is null.
		/// </summary>
		Message.Module.Colosseum.PersnalRanking rakingDatas = null;
		/// <summary>
		/// Index of the next player entry to show, and therefore the number of player rows built so
		/// far.
		/// </summary>
		int lastOpenedRankerIndex = 0;

		Button guildRankingButton;
		State guildRankingState;

		Button friendRankingButton;
		State friendRankingState;

		public ColosseumTap()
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
			else if (button == guildRankingButton)
				TryOpenState(guildRankingButton, ref guildRankingState, UserDataManager.Instance.GuildData.No == 0 ? 1 : 0, delegate ()
				{
					SendGuildRankingMsg();
				});
			else if (button == friendRankingButton)
				TryOpenState(friendRankingButton, ref friendRankingState, 0, delegate ()
				{
					SendFriendRankingMsg();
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

				// One row is added per qualifying scroll, so rows stop at index 98: with the
				// cursor at 98 one more is built, and at 99 this returns.
				if (lastOpenedRankerIndex >= 99 || lastOpenedRankerIndex >= rakingDatas.Infos.Count)
					return;

				OpenNextRankSlots();

				return;
			}
		}
		//---------------------------------------------------------------//
		//---------------------------------------------------------------//
		void SendMainRankingMsg()
		{
			// No PersnalInfo request is written here. This handler builds the own-player row only
			// if that reply arrives.
			mainPanel.SetMessegeCallback<Message.Module.Colosseum.PersnalInfo>(CallbackPersanlInfoMsg);
			mainPanel.SetMessegeCallback<Message.Module.Colosseum.PersnalRanking>(CallbackMainRankingMsg);
			var msgObject = new Message.Module.Colosseum.PersnalRanking();
			Galrolio.Network.Write(msgObject);

		}
		//---------------------------------------------------------------//
		//---------------------------------------------------------------//
		void CallbackPersanlInfoMsg(object msgObject)
		{
			var personalInfo = msgObject as Message.Module.Colosseum.PersnalInfo;

			var userData = new Data.User();
			userData.Init(personalInfo);

			// The own-player row goes under InfoSlot, apart from the ranked list under ListParent.
			var personInfoSlot = mainPanel.CreatePlayerInfoTap(mainRankingState.InfoSlot);
			personInfoSlot.Init(PlayerInfoSlot.SlotType.ColosseumRanking, userData);
		}

		//---------------------------------------------------------------//
		//---------------------------------------------------------------//
		IEnumerator ShowPersnalRanking()
		{
			createCo = true;

			int i = lastOpenedRankerIndex;
			for (; i < lastOpenedRankerIndex + 20 && i < rakingDatas.Infos.Count; ++i)
			{
				var userInfo = rakingDatas.Infos[i];

				var userData = new Data.User();
				userData.Init(userInfo, Data.User.RankType.Colosseum);

				var personInfoSlot = mainPanel.CreatePlayerInfoTap(mainRankingState.ListParent);
				personInfoSlot.Init(PlayerInfoSlot.SlotType.ColosseumRanking, userData);

				yield return new WaitForEndOfFrame();
			}
			lastOpenedRankerIndex = i;

			createCo = false;
		}
		//---------------------------------------------------------------//
		//---------------------------------------------------------------//
		void CallbackMainRankingMsg(object msgObject)
		{
			// Any coroutine still running on the panel is stopped before rakingDatas is replaced,
			// so nothing keeps reading the old reply.
			mainPanel.StopAllCoroutines();
			rakingDatas = msgObject as Message.Module.Colosseum.PersnalRanking;

			// Each call adds at most one row and moves the cursor. Six calls show up to six
			// entries starting at the current cursor, and fewer if Infos runs out.
			OpenNextRankSlots();
			OpenNextRankSlots();
			OpenNextRankSlots();
			OpenNextRankSlots();
			OpenNextRankSlots();
			OpenNextRankSlots();
		}
		//---------------------------------------------------------------//
		//---------------------------------------------------------------//
		public void OpenNextRankSlots()
		{
			int i = lastOpenedRankerIndex;
			// The bound is the cursor plus one, so this loop runs at most once per call; at the
			// end of Infos it breaks and the cursor stays put.
			for(; i < lastOpenedRankerIndex + 01 + 00; ++i)
			{
				if (i >= rakingDatas.Infos.Count)
					break;

				var userInfo = rakingDatas.Infos[i];

				var userData = new Data.User();
				userData.Init(userInfo, Data.User.RankType.Colosseum);

				var personInfoSlot = mainPanel.CreatePlayerInfoTap(mainRankingState.ListParent);
				personInfoSlot.Init(PlayerInfoSlot.SlotType.ColosseumRanking, userData);
			}
			// After a built row, i is the old cursor plus one; after a break it is unchanged.
			lastOpenedRankerIndex = i;
		}
		//---------------------------------------------------------------//
		//---------------------------------------------------------------//
		void SendGuildRankingMsg()
		{
			// Stops panel coroutines before switching to the guild request.
			mainPanel.StopAllCoroutines();
			mainPanel.SetMessegeCallback<Message.Module.Colosseum.GuildRanking>(CallbackGuildRankingMsg);
			var msgObject = new Message.Module.Colosseum.GuildRanking();
			Galrolio.Network.Write(msgObject);
		}
		//---------------------------------------------------------------//
		//---------------------------------------------------------------//
		void CallbackGuildRankingMsg(object msgObject)
		{
			mainPanel.StopAllCoroutines();

			var rankingData = msgObject as Message.Module.Colosseum.GuildRanking;
			// A guild number of 0 is treated as having no guild, so the own-guild row is added
			// only for a nonzero number. It uses the stored GuildData directly instead of a new
			// Data.Guild.
			if (UserDataManager.Instance.GuildData.No != 0)
			{
				var guildInfoSlot = mainPanel.CreateGuildInfoTap(guildRankingState.InfoSlot);
				guildInfoSlot.Init(GuildInfoSlot.SlotType.ColosseumRanking, UserDataManager.Instance.GuildData);
			}
			// Unlike the player list, guild rows are not paged: every entry in the reply is built
			// at once.
			for (int i = 0; i < rankingData.Infos.Count; ++i)
			{
				var guildInfo = rankingData.Infos[i];

				var guildData = new Data.Guild();
				guildData.Init(guildInfo, Data.Guild.RankType.Colosseum);

				{
					var guildInfoSlot = mainPanel.CreateGuildInfoTap(guildRankingState.ListParent);
					guildInfoSlot.Init(GuildInfoSlot.SlotType.ColosseumRanking, guildData);
				}
			}
		}
		//---------------------------------------------------------------//
		//---------------------------------------------------------------//
		void SendFriendRankingMsg()
		{

		}

		//---------------------------------------------------------------//
		//---------------------------------------------------------------//
		void CallbackFriendInfoMsg(object msgObject)
		{

		}
		//---------------------------------------------------------------//
		//---------------------------------------------------------------//
		void CallbackFriendRankingMsg(object msgObject)
		{

		}
	}
};
