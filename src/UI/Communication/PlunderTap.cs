using UnityEngine;

namespace UI.Communication
{
	/// <summary>
	/// Tab for the plunder ranking: the player's own entry on top and the personal ranking below,
	/// adding rows while the list is scrolled.
	/// </summary>
	public class PlunderTap : Tap
	{
		State mainRankingState;

		Message.Module.Plunder.PersnalRanking rakingDatas = null;
		/// <summary>
		/// Index of the next entry in rakingDatas.Infos to get a row. It also equals the number of
		/// rows already added.
		/// </summary>
		int lastOpenedRankerIndex = 0;

		public override void Init(CommunicationPanel mainPanel)
		{
			base.Init(mainPanel);

			TryOpenState(null, ref mainRankingState, 0, delegate ()
			{
				SendMainRankingMsg();
			});
		}

		public override void OnScrollChanged(State state, Vector3 value)
		{
			// Nothing is added before the ranking arrives, for other states, or while value.y is
			// above 0. Each qualifying call adds one row.
			if (rakingDatas == null || ReferenceEquals(state, mainRankingState) == false || value.y > 0)
				return;

			// Scrolling stops adding rows once 99 are shown or the received list is used up.
			if (lastOpenedRankerIndex >= 99 || lastOpenedRankerIndex >= rakingDatas.Infos.Count)
				return;

			OpenNextRankSlots();
		}

		void SendMainRankingMsg()
		{
			mainPanel.SetMessegeCallback<Message.Module.Plunder.PersnalInfo>(CallbackPersanlInfoMsg);
			mainPanel.SetMessegeCallback<Message.Module.Plunder.PersnalRanking>(CallbackMainRankingMsg);
			Galrolio.Network.Write(new Message.Module.Plunder.PersnalInfo());
			Galrolio.Network.Write(new Message.Module.Plunder.PersnalRanking());
		}

		void CallbackPersanlInfoMsg(object msgObject)
		{
			var userData = new Data.User();
			userData.Init(msgObject as Message.Module.Plunder.PersnalInfo);

			var personInfoSlot = mainPanel.CreatePlayerInfoTap(mainRankingState.InfoSlot);
			personInfoSlot.Init(PlayerInfoSlot.SlotType.PlunderRanking, userData);
		}

		void CallbackMainRankingMsg(object msgObject)
		{
			rakingDatas = msgObject as Message.Module.Plunder.PersnalRanking;

			// Six rows are shown at first, or fewer if the ranking holds fewer entries.
			for (int i = 0; i < 6; ++i)
				OpenNextRankSlots();
		}

		void OpenNextRankSlots()
		{
			if (lastOpenedRankerIndex >= rakingDatas.Infos.Count)
				return;

			var userData = new Data.User();
			userData.Init(rakingDatas.Infos[lastOpenedRankerIndex], Data.User.RankType.Plunder);

			var personInfoSlot = mainPanel.CreatePlayerInfoTap(mainRankingState.ListParent);
			personInfoSlot.Init(PlayerInfoSlot.SlotType.PlunderRanking, userData);

			lastOpenedRankerIndex++;
		}
	}
}
