using UnityEngine;

namespace UI.Communication.WantedPoint
{
	/// <summary>
	/// Tab for the wanted point ranking: the player's own entry on top and the ranking below,
	/// adding rows while the list is scrolled.
	/// </summary>
	public class WantedPoint : Tap
	{
		State mainRankingState;

		Message.Module.Synchronize.PersnalWantedRanking rakingDatas = null;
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
			if (rakingDatas == null || ReferenceEquals(state, mainRankingState) == false || value.y > 0)
				return;

			if (lastOpenedRankerIndex >= 99 || lastOpenedRankerIndex >= rakingDatas.Infos.Count)
				return;

			OpenNextRankSlots();
		}

		void SendMainRankingMsg()
		{
			mainPanel.SetMessegeCallback<Message.Module.Synchronize.PersnalWantedRanking>(CallbackMainRankingMsg);
			Galrolio.Network.Write(new Message.Module.Synchronize.PersnalWantedRanking());
		}

		void CallbackMainRankingMsg(object msgObject)
		{
			rakingDatas = msgObject as Message.Module.Synchronize.PersnalWantedRanking;

			// The own rank and score were stored by the message handler before it got here.
			var myData = new Data.User();
			myData.InitUserData();
			mainPanel.CreatePlayerInfoTap(mainRankingState.InfoSlot).Init(PlayerInfoSlot.SlotType.WantedPointRanking, myData);

			for (int i = 0; i < 6; ++i)
				OpenNextRankSlots();
		}

		void OpenNextRankSlots()
		{
			if (lastOpenedRankerIndex >= rakingDatas.Infos.Count)
				return;

			var userData = new Data.User();
			userData.Init(rakingDatas.Infos[lastOpenedRankerIndex], Data.User.RankType.WantedPoint);

			var personInfoSlot = mainPanel.CreatePlayerInfoTap(mainRankingState.ListParent);
			personInfoSlot.Init(PlayerInfoSlot.SlotType.WantedPointRanking, userData);

			lastOpenedRankerIndex++;
		}
	}
}
