/*
 * Lists the player's friends, or offers a sign-in button when
 * AuthenticationManager.RequestFriendList returns false. In the sign-in case, clicking that button
 * calls SignInFacebookPlatform. Otherwise the friend list state is opened, a FriendList reply
 * handler is registered, and rows are built right away from UserDataManager.FriendsDatas, keyed by
 * friend in friendSlots. Rows built from the server reply are added under the same parent. They
 * are not recorded in friendSlots.
 */
using System.Collections.Generic;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

namespace UI.Communication
{
	public class FriendTap : Tap
	{
		Button fabookLoginButton;
		State friendListState;
		/// <summary>
		/// Cached-friend rows keyed by the FriendsDatas key, kept in key order.
		/// </summary>
		SortedList<int, PlayerInfoSlot> friendSlots = new SortedList<int, PlayerInfoSlot>();
		

		public FriendTap()
			: base()
		{

		}
		//---------------------------------------------------------------//
		//---------------------------------------------------------------//
		public override Metadata.Text GetTapName()
		{
			return TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System,
				346));
		}

		//---------------------------------------------------------------//
		//---------------------------------------------------------------//
		public override void Init(CommunicationPanel mainPanel)
		{
			base.Init(mainPanel);

			// The return value picks between the sign-in button and the friend list.
			if (AuthenticationManager.Instance.RequestFriendList() == false)
			{
				fabookLoginButton = CreateButton(10, true, false, this);
			}
			else
			{
				TryOpenState(null, ref friendListState, 0, null);

				mainPanel.SetMessegeCallback<Message.Module.Social.FriendList>(CallbackFriendListMsg);
			}

			// Rows need the state's ListParent, so nothing is built when no friend list state
			// exists. That includes the sign-in branch, which never assigns it here.
			if (friendListState == null)
				return;

			foreach (var friendData in UserDataManager.Instance.FriendsDatas)
			{
				var userInfo = friendData.Value;

				var personInfoSlot = mainPanel.CreatePlayerInfoTap(friendListState.ListParent);
				personInfoSlot.Init(PlayerInfoSlot.SlotType.FriendList, userInfo);

				// SortedList.Add throws on a key that is already present, so each friend key can
				// be added only once for this tap.
				friendSlots.Add(friendData.Key, personInfoSlot);
			}
		}

		//---------------------------------------------------------------//
		//---------------------------------------------------------------//
		public override void OnClickButton(Button button)
		{
			base.OnClickButton(button);
			
			if(fabookLoginButton == button)
				AuthenticationManager.Instance.SignInFacebookPlatform();
		}

		//---------------------------------------------------------------//
		//---------------------------------------------------------------//
		void CallbackFriendListMsg(object msgObject)
		{
			var friendList = msgObject as Message.Module.Social.FriendList;

			// Rows from the reply are appended after any cached rows built in Init; none are
			// removed first.
			for(int i = 0; i < friendList.Infos.Count; ++i)
			{
				var userInfo = friendList.Infos[i];

				var userData = new Data.User();
				userData.Init(userInfo);

				var personInfoSlot = mainPanel.CreatePlayerInfoTap(friendListState.ListParent);
				personInfoSlot.Init(PlayerInfoSlot.SlotType.FriendList, userData);
			}
		}
	}
};
