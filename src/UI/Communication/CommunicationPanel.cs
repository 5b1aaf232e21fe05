/*
 * Hosts a set of tab controllers (Tap subclasses) inside one stackable panel and switches between
 * them. Init picks a layout (left or center board) and which tab toggles are visible from the
 * Initer value, then starts a tab either by calling OpenTap directly or by turning a toggle on.
 * Tabs are created once per type, cached by full type name, handed this panel through Init, and
 * only one at a time is held as CurTap. Tabs use the Create methods to instantiate prefabs under
 * the panel. Server messages reach them through the static OnReceiveServerMessege, which forwards
 * to callbacks registered per message type with SetMessegeCallback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galrolio;

namespace UI.Communication
{
	[UIManager.UIAtt("CommunicationPanel")]
	public class CommunicationPanel : UI
	{
		//===== Delegate & Event =====//

		public delegate void ClickEvent();
		/// <summary>
		/// Callbacks receive the message as object, so each handler must cast it back to the
		/// message type it registered for.
		/// </summary>
		public delegate void MsgCallback(object msg);

		//===== Inspector =====//

		[SerializeField]
		private Util.TableText titleTableText;
		[SerializeField]
		private State statePrefap = null;
		[SerializeField]
		private PlayerInfoSlot playerInfoSlotPrefap = null;
		[SerializeField]
		private GuildInfoSlot guildInfoSlotPrefap = null;
		[SerializeField]
		private GameObject refreshIconSlotPrefap;

		[SerializeField]
		private Button buttonPrefap = null;

		[SerializeField]
		private Transform leftBordParent;
		[SerializeField]
		private Transform centerBordParent;
		[SerializeField]
		private Transform mainTransform;

		[SerializeField]
		private Toggle colosseumTapToggle;
		[SerializeField]
		private Toggle plunderTapToggle;
		[SerializeField]
		private Toggle friendTapToggle;
		[SerializeField]
		private Toggle guildTapToggle;

		[SerializeField]
		private Transform stateParent;
		[SerializeField]
		private Transform buttonParent;
		[SerializeField]
		private Image BackGroundImg;

		[SerializeField]
		private GameObject colonyTip;
		[SerializeField]
		private Util.TableText ColonyAdditionText = null;

		[SerializeField]
		private GameObject EMPTY = null;

		//===== Public Variable =====//

		//===== Private Variable =====//

		private SortedList<string,MsgCallback> callBacks = new SortedList<string, MsgCallback>();

		/// <summary>
		/// Cache of tab instances keyed by Type.FullName; an entry stays until RemoveTap, so
		/// reopening a tab reuses the same instance and whatever state it holds.
		/// </summary>
		private SortedList<string, Tap> opendTapController = new SortedList<string, Tap>();
        /// <summary>
        /// Null entries in this list and in playerGuildMemberSlots are pruned by the refresh
        /// methods before the slots are used.
        /// </summary>
        public List<GuildInfoSlot> playerGuildSlots = new List<GuildInfoSlot>();
        public List<PlayerInfoSlot> playerGuildMemberSlots = new List<PlayerInfoSlot>();

        /// <summary>
        /// Tab currently open; null until the first OpenTap call.
        /// </summary>
        public Tap CurTap;
		public Initer initer;

		/// <summary>
		/// Optional close override set by Init; when present OnClickClose invokes it instead of the
		/// animated close and hide.
		/// </summary>
		private ClickEvent onClcickClose=null;

        //===== Inspector =====//

        public enum Initer
		{
			Colosseum = 0,

			WantedPoint = 1,
			Plunder = 2,
			Communication = 3,
			Arena = 4,

			Colony = 5
		}

		// 패널 위치 타입
		public enum PanelPostionType
		{
			// 왼쪽
			Left = 0,
			// 중앙
			Center = 1
		}

		//===== unity Event =====//

		//===== Event =====//

		//===== Public Method =====//

		public override bool IsStackable()
		{
			return true;
		}

		/// <summary>
		/// Checks ColosseumInfoPanel, WantedPointInfoPanel and ColonyPanel in that order and closes
		/// only the first one found; this panel closes only when none of them is open.
		/// </summary>
		public override void OnClickEscape()
		{
			ColosseumInfoPanel CIP;
			WantedPointInfoPanel WIP;
			ColonyPanel CP;
			if (UIManager.Instance.TryGetPanel<ColosseumInfoPanel>(out CIP))
			{
				CIP.OnClickCloseButton();
			}
			else if (UIManager.Instance.TryGetPanel<WantedPointInfoPanel>(out WIP))
			{
				WIP.OnClickCloseButton();
			}
            else if (UIManager.Instance.TryGetPanel<ColonyPanel>(out CP))
            {
                CP.OnClickCloseButton();
            }
            else
			{
				OnClickClose();
			}
		}

		// 콜로니 부가효과 텍스트
		public void SetColonyAddtionText(int tableId, bool active)
		{
			// The text is initialised even when hidden, so it already holds the table text if it
			// is shown later.
			ColonyAdditionText.gameObject.SetActive(active);
			ColonyAdditionText.Init(Enums.TextCategory.System, tableId);
		}

		// 아무것도 없는 곳 메시지 처리
		public void SetEmpty(bool act)
		{
			EMPTY.SetActive(act);
		}

		/// <summary>
		/// 비밀길드 슬롯 정보 갱신
		/// </summary>
		public void RefreshGuildSlot()
        {
			// Remove(null) drops a single entry per call, so the loop repeats until Contains finds
			// none; only then is RefreshUI called on every remaining slot.
			while (playerGuildSlots.Contains(null))
			{
				playerGuildSlots.Remove(null);
			}
            for (int i = 0; i < playerGuildSlots.Count; i++)
            {
                playerGuildSlots[i].RefreshUI();
            }
        }

		/// <summary>
		/// 토글이 켜진 길드 멤버 수
		/// </summary>
		public int GetToggleCnt()
        {
            // Counts member slots whose UserData.OnOff is ON; an empty list gives 0.
            int Cnt = 0;
            for (int i = 0; i < playerGuildMemberSlots.Count; i++)
            {
                if(playerGuildMemberSlots[i].UserData.OnOff == Schema.Enums.Toggle.Type.ON)
			    {
				    Cnt++;
			    }
            }
            return Cnt;
        }

        public void RefreshUserSlot()
        {
			while (playerGuildMemberSlots.Contains(null))
			{
				playerGuildMemberSlots.Remove(null);
			}
			for (int i =0; i < playerGuildMemberSlots.Count; i++)
            {
                playerGuildMemberSlots[i].RefreshUI();
            }
        }

		/// <summary>
		/// Broadcasts the index and state to every member slot; each slot's RecieveToggleBtn
		/// decides how to react.
		/// </summary>
		public void OnReceiveToggle(int idx,bool toggle)
		{
		    for (int i =0; i < playerGuildMemberSlots.Count; i++)
            {
                playerGuildMemberSlots[i].RecieveToggleBtn(idx,toggle);
            }
        }

		/// <summary>
		/// Every Initer value has a case: each one parents mainTransform to the left or center
		/// board, hides the tab toggles, then opens the starting tab. Example: Initer.Plunder
		/// activates the center board, hides the left one and sets plunderTapToggle on.
		/// </summary>
		public void Init(Initer initer,ClickEvent onClcickClose=null)
		{
			this.initer = initer;

			// Initer에 따라 좌리 상단 버튼및 배치 바뀜
			switch (initer)
			{
				case Initer.WantedPoint:
					leftBordParent.gameObject.SetActive(true);
					centerBordParent.gameObject.SetActive(false);
					// worldPositionStays false keeps local coordinates relative to the new board,
					// and the following line puts the content at the board's origin.
					mainTransform.SetParent(leftBordParent, false);
					mainTransform.localPosition = Vector3.zero;
					colosseumTapToggle.gameObject.SetActive(false);
					plunderTapToggle.gameObject.SetActive(false);
					guildTapToggle.gameObject.SetActive(false);
					friendTapToggle.gameObject.SetActive(false);
					// Opened through OpenTap directly, which also sets the title from the tab's
					// name.
					OpenTap<WantedPoint.WantedPoint>();
					break;
				case Initer.Colosseum:
					leftBordParent.gameObject.SetActive(true);
					centerBordParent.gameObject.SetActive(false);
					mainTransform.SetParent(leftBordParent, false);
					mainTransform.localPosition = Vector3.zero;
					colosseumTapToggle.gameObject.SetActive(false);
					plunderTapToggle.gameObject.SetActive(false);
					guildTapToggle.gameObject.SetActive(false);
					friendTapToggle.gameObject.SetActive(false);
					// Colosseum starts by setting its hidden toggle on rather than calling
					// OpenTap.
					colosseumTapToggle.isOn = true;
					break;
				case Initer.Arena:
					leftBordParent.gameObject.SetActive(true);
					centerBordParent.gameObject.SetActive(false);
					mainTransform.SetParent(leftBordParent, false);
					mainTransform.localPosition = Vector3.zero;
					colosseumTapToggle.gameObject.SetActive(false);
					plunderTapToggle.gameObject.SetActive(false);
					guildTapToggle.gameObject.SetActive(false);
					friendTapToggle.gameObject.SetActive(false);
					OnClickArenaTap(true);
					// Only the Arena mode tints the background image.
					this.BackGroundImg.color = new UnityEngine.Color(0, 0.75f, 1);
					break;
				case Initer.Plunder:
					leftBordParent.gameObject.SetActive(false);
					centerBordParent.gameObject.SetActive(true);
					mainTransform.SetParent(centerBordParent, false);
					mainTransform.localPosition = Vector3.zero;
					colosseumTapToggle.gameObject.SetActive(false);
					plunderTapToggle.gameObject.SetActive(false);
					guildTapToggle.gameObject.SetActive(false);
					friendTapToggle.gameObject.SetActive(false);
					plunderTapToggle.isOn = true;
					break;
				case Initer.Colony:
					leftBordParent.gameObject.SetActive(true);
					centerBordParent.gameObject.SetActive(false);
					mainTransform.SetParent(leftBordParent, false);
					mainTransform.localPosition = Vector3.zero;
					colosseumTapToggle.gameObject.SetActive(false);
					plunderTapToggle.gameObject.SetActive(false);
					guildTapToggle.gameObject.SetActive(false);
					friendTapToggle.gameObject.SetActive(false);
					OnClickColonyTap(true);
					break;
				case Initer.Communication:
					leftBordParent.gameObject.SetActive(false);
					centerBordParent.gameObject.SetActive(true);
					mainTransform.SetParent(centerBordParent, false);
					mainTransform.localPosition = Vector3.zero;
					colosseumTapToggle.gameObject.SetActive(false);
					plunderTapToggle.gameObject.SetActive(false);
					guildTapToggle.gameObject.SetActive(true);
					friendTapToggle.gameObject.SetActive(true);
					friendTapToggle.gameObject.SetActive(false);//친구기능 비활성화
					guildTapToggle.isOn = true;
					break;
			}

			// Stored after the layout; passing null keeps the default animated close.
			this.onClcickClose = onClcickClose;

		}

		/// <summary>
		/// Non-generic form for a runtime Type: ignores types not derived from Tap, and unlike the
		/// generic form does not update the title text. Activator.CreateInstance needs a public
		/// parameterless constructor.
		/// </summary>
		public void OpenTap(Type type)
		{
			if (type.IsSubclassOf(typeof(Tap)) == false) { return; }

			Tap tap = null;
			
			if (opendTapController.TryGetValue(type.FullName, out tap) == false)
			{
				tap = Activator.CreateInstance(type) as Tap;
				opendTapController.Add(type.FullName, tap);
				tap.Init(this);
			}

			// Opening the tab that is already current does nothing, so Close and TryOpenTap are
			// not run on it again.
			if (CurTap == tap) { return; }

			// The previous tab is closed before the new one opens; it stays in the cache for
			// reuse.
			if (CurTap != null) { CurTap.Close(); }

			tap.TryOpenTap();

			CurTap = tap;
		}

		/// <summary>
		/// After switching tabs, sets the title from GetTapName; a null name leaves the previous
		/// title showing.
		/// </summary>
		private void OpenTap<T>() where T : Tap
        {
			Tap tap = null;

			if (opendTapController.TryGetValue(typeof(T).FullName, out tap) == false)
            {
				tap = Activator.CreateInstance<T>() as Tap;
				opendTapController.Add(typeof(T).FullName, tap);
				tap.Init(this);
            }

			if (CurTap == tap) { return; }

			if (CurTap != null) { CurTap.Close(); }

			tap.TryOpenTap();

			CurTap = tap;

			var tapNameText = CurTap.GetTapName();
			if(tapNameText != null)
			{
				titleTableText.Init(tapNameText);
			}
		}

		/// <summary>
		/// Calls Remove on the cached tab and drops it from the cache, so the next OpenTap of that
		/// type builds a fresh instance; unknown types are ignored.
		/// </summary>
		public void RemoveTap<T>() where T:Tap
        {
			Tap tap = null;

			if (opendTapController.TryGetValue(typeof(T).FullName, out tap) == false)
			{
				return;
			}

			if (tap != null)
			{
				tap.Remove();
			}

			opendTapController.Remove(typeof(T).FullName);
		}

		/// <summary>
		/// Stops listening for the two colosseum ranking and info messages before closing, either
		/// through the Init callback or through the close animation followed by Hide.
		/// </summary>
		public void OnClickClose()
		{
			Galrolio.Network.Ignore<Message.Module.Colosseum.PersnalRanking>();
			Galrolio.Network.Ignore<Message.Module.Colosseum.PersnalInfo>();

			if(onClcickClose !=null)
			{
				onClcickClose();
			}
			else
			{
				SyncAnimation.OnCloseAnim(this.gameObject, Close);
			}
		}

		private void Close()
		{
			UIManager.Instance.Hide<CommunicationPanel>();
		}

		//===== Private Method =====//

		//==================================================//
		//==   Create and Destory Methods				  ==//
		//==================================================//

		public State CreateState(Tap tap, int size)
		{
			// The new state is placed under stateParent and given its owning tab and size.
			var instance = Instantiate(statePrefap);
			instance.transform.SetParent(stateParent, false);
			instance.transform.localPosition = Vector3.zero;
			instance.Init(tap, size);
			return instance;
		}

		/// <summary>
		/// The caller chooses the parent; the slot is not initialised here and is not added to
		/// playerGuildMemberSlots.
		/// </summary>
		public PlayerInfoSlot CreatePlayerInfoTap(Transform parent)
		{
			var instance = Instantiate(playerInfoSlotPrefap);
			instance.transform.SetParent(parent, false);
			instance.transform.localPosition = Vector3.zero;
			return instance;
		}

		public GuildInfoSlot CreateGuildInfoTap(Transform parent)
		{
			var instance = Instantiate(guildInfoSlotPrefap);
			instance.transform.SetParent(parent, false);
			instance.transform.localPosition = Vector3.zero;
			return instance;
		}

		public Button CreateButton()
		{
			var instance = Instantiate(buttonPrefap);
			instance.transform.SetParent(buttonParent, false);
			instance.transform.localPosition = Vector3.zero;
			return instance;
		}

		/// <summary>
		/// Created with no parent and inactive, so the caller must place and show it.
		/// </summary>
		public GameObject CreateRefreshIconSlot()
		{
			var instance = Instantiate(refreshIconSlotPrefap);
			instance.gameObject.SetActive(false);
			return instance;
		}

		//==================================================//
		//==   Event Callback Methods					  ==//
		//==================================================//

		public void OnClickColosseumTap(bool isOn)
		{
			// Toggle handlers run on both on and off; only the on event opens a tab.
			if (isOn == false) { return; }

			OpenTap<ColosseumTap>();
		}

		public void OnClickFriendTap(bool isOn)
		{
			if (isOn == false) { return; }

			OpenTap<FriendTap>();
		}

		public void OnClickGuildTap(bool isOn)
		{
			if (isOn == false) { return; }
			// A guild number of 0 opens JoinGuildTap; any other number opens MemberGuildTap.
			if (UserDataManager.Instance.GuildData.No == 0)
			{
				OpenTap<JoinGuildTap>();
			}
			else
			{
				OpenTap<MemberGuildTap>();
			}
		}

		public void OnClickPlunderTap(bool isOn)
		{
			if (isOn == false) { return; }

			OpenTap<PlunderTap>();
		}
		public void OnClickArenaTap(bool isOn)
		{
			if (isOn == false) { return; }
			OpenTap<ArenaTap>();
		}
		public void OnClickColonyTap(bool isOn)
		{
			if (isOn == false) { return; }
			OpenTap<ColonyTap>();
		}
		/// <summary>
		/// One callback per message type name; registering again for the same type replaces the
		/// earlier callback.
		/// </summary>
		public void SetMessegeCallback<T>(MsgCallback callback)
		{
			MsgCallback call = null;
			if (callBacks.TryGetValue(typeof(T).FullName, out call) == true)
			{
				callBacks[typeof(T).FullName] = callback;
			}
			else
			{
				callBacks.Add(typeof(T).FullName, callback);
			}
		}

		/// <summary>
		/// Messages whose type has no registered callback are dropped.
		/// </summary>
		public void OnReceiveMessege<T>(T msg)
		{
            MsgCallback callback = null;
            if (callBacks.TryGetValue(typeof(T).FullName, out callback) == false)
            {
                return;
            }
            callback(msg);
        }

		public void OnTipClose()
		{
			// Hides the tip and saves the flag, so CheckColoyTip keeps it hidden from then on.
			colonyTip.SetActive(false);
			ClientOption.Instance.colonyTip = true;
			ClientOption.Instance.Save();
		}

		/// <summary>
		/// The tip is considered only for a guild master whose level is at least
		/// Config.OpenLevel.Colony (a level equal to it passes), and shows until dismissed through
		/// OnTipClose.
		/// </summary>
		public void CheckColoyTip()
        {
			if (UserDataManager.Instance.GuildMemberGrade != Schema.Enums.GuildGrade.Type.MASTER)
			{
				return;
			}
			if (Config.OpenLevel.Colony > UserDataManager.Instance.UserLevel)
			{
				return;
			}

			colonyTip.SetActive(!ClientOption.Instance.colonyTip);
		}

		/// <summary>
		/// Static entry point for network handlers; does nothing when no CommunicationPanel is
		/// open.
		/// </summary>
		public static void OnReceiveServerMessege<T>(T msg)
		{
			CommunicationPanel CP;
			if (UIManager.Instance.TryGetPanel(out CP) == false) { return; }

			CP.OnReceiveMessege<T>(msg);
		}
	}
}
