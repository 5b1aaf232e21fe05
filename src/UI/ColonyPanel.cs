/*
 * Runs the colony guild war screen for one zone. Init resets the view, takes the zone from the
 * Colony metadata of the world map currently shown, clears old member slots and opens a
 * CommunicationPanel whose close callback hides both panels. The team buttons request a member
 * list for the opponent stored by SettingGuildName, and the reply goes to AddColonyGuildMember,
 * which rebuilds the slots. Update refreshes the countdown and the declaration button every frame.
 * BeginGuildWar asks for confirmation before OnDeclarationColony registers the zone.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Schema.Enums;
using UI.Communication;

namespace UI
{
	[UIManager.UIAtt("ColonyPanel")]
	public class ColonyPanel : UI
	{
		[SerializeField]
		private Text dDayText;
		[SerializeField]
		private ColonyInfoSlot slotPrefap;
		[SerializeField]
		private Transform listParent;
		[SerializeField]
		private Transform seasonDdayParent;
		[SerializeField]
		private Text seasonDdayText;
		[SerializeField]
		private Text DefGuildName;
		[SerializeField]
		private Text AtkGuildName;
		[SerializeField]
		private Text CurScore;
		[SerializeField]
		private GameObject ColonyDeclarObj;
		[SerializeField]
		private GameObject DisableObj;
		[SerializeField]
		private GameObject[] AtkChanceObj;
		[SerializeField]
		private GameObject GuideObj;
		[SerializeField]
		private GameObject vsPanel;
		[SerializeField]
		private GameObject emptyText;
		[SerializeField]
		private GameObject slecltBlue;
		[SerializeField]
		private GameObject slecltRed;

		/// <summary>
		/// Holds the slots currently shown. Every rebuild destroys these first so none are left
		/// behind.
		/// </summary>
		private List<ColonyInfoSlot> listGuildMember = new List<ColonyInfoSlot>();
		/// <summary>
		/// Holds the colony group of the current world map. Init sets it, and slots read it when
		/// they gate or send attacks.
		/// </summary>
		private int ZoneNumber;
		private Data.Guild myData;
		/// <summary>
		/// Holds the opponent guild set by SettingGuildName. Both team buttons do nothing while it
		/// is null.
		/// </summary>
		private Data.Guild OppenentData;

		/// <summary>
		/// Static entry point that refreshes the countdown and declaration button only if the panel
		/// is open.
		/// </summary>
		public static void ReciveMessege()
		{
			ColonyPanel panel;
			if (UIManager.Instance.TryGetPanel<ColonyPanel>(out panel))
			{
				panel.RefreshWantedPointInfoUI();
			}
		}

		public int GetZoneNumber()
		{
			return ZoneNumber;
		}

		public void Init()
		{
			slecltBlue.SetActive(false);
			slecltRed.SetActive(false);
			emptyText.SetActive(true);
			vsPanel.SetActive(false);

			WorldMapPanel panel;
			if (UIManager.Instance.TryGetPanel<WorldMapPanel>(out panel))
			{
				// ZoneNumber keeps its old value if no world map panel or metadata is found.
				var metadata = TableDataManager.GetMetadata<Metadata.Colony>(panel.GetCurWorldmapNum());
				if (metadata != null)
				{
					ZoneNumber = metadata.ColonyGroup;
				}
			}

			slotPrefap.gameObject.SetActive(false);
			seasonDdayText.text = Metadata.Text.GetDDayString(UserDataManager.Instance.PlunderEnd, Enums.TimeTextType.D_H_M_S);

			RefreshWantedPointInfoUI();

			// Member slots of an earlier list are removed with their coins.
			for (int i = 0; i < listGuildMember.Count; i++)
			{
				listGuildMember[i].OnDestory();
				GameObject.Destroy(listGuildMember[i].gameObject);
			}
			listGuildMember.Clear();
			RefreshUI();

			var panelCom = UIManager.Instance.Show<CommunicationPanel>();
			panelCom.Init(CommunicationPanel.Initer.Colony, OnClickCloseButton);
			// The season countdown is moved under the communication panel so it shows with that
			// panel.
			seasonDdayParent.SetParent(panelCom.transform);

			// This applies when there is no guild (null or number 0) or this zone is not one of
			// the guild's war zones. The guide then replaces the disabled overlay, and the
			// communication panel gets an extra text that differs between the no-guild case and
			// the unregistered-zone case.
			if (UserDataManager.Instance.GuildData == null || UserDataManager.Instance.GuildData.No == 0 || UserDataManager.Instance.GuildWarZones == null || !UserDataManager.Instance.GuildWarZones.Contains(ZoneNumber))
			{
				DisableObj.SetActive(false);
				GuideObj.SetActive(true);
				if (UserDataManager.Instance.GuildData == null || UserDataManager.Instance.GuildData.No == 0)
				{
					panelCom.SetColonyAddtionText(874, true);
				}
				else
				{
					panelCom.SetColonyAddtionText(897, true);
				}
			}
		}

		/// <summary>
		/// Shows 2 minus CurAtk marks, capped at the array length. With two marks, CurAtk 0 shows
		/// both and CurAtk 1 hides the second.
		/// </summary>
		public void UpdateAtkChance(int CurAtk)
		{
			int atk = 2 - CurAtk;

			if (atk > AtkChanceObj.Length)
				atk = AtkChanceObj.Length;

			for (int i = AtkChanceObj.Length - 1; i >= atk; i--)
			{
				AtkChanceObj[i].SetActive(false);
			}
			for (int i = atk - 1; i >= 0; i--)
			{
				AtkChanceObj[i].SetActive(true);
			}
		}

		/// <summary>
		/// Runs every frame so the countdown keeps ticking.
		/// </summary>
		private void Update()
		{
			RefreshWantedPointInfoUI();
		}

		public void AddColonyGuildMember(Message.Module.Guild.GetGuildWarsMemberList msg)
		{
			emptyText.SetActive(false);

			// 기존거 제거
			for (int i = 0; i < listGuildMember.Count; i++)
			{
				listGuildMember[i].OnDestory();
				GameObject.Destroy(listGuildMember[i].gameObject);
			}
			listGuildMember.Clear();

			foreach (var it in msg.Members)
			{
				// Each member gets a new slot cloned from the inactive prefab. The slot is
				// parented without keeping its world position and initialised with the list's
				// guild and attack flag.
				var slot = GameObject.Instantiate<ColonyInfoSlot>(slotPrefap);
				slot.transform.SetParent(listParent, false);
				slot.gameObject.SetActive(true);
				slot.Init(it, msg.GuildNo, msg.Attack);

				listGuildMember.Add(slot);
			}
            
            // The versus panel is hidden when the list belongs to the player's own guild.
            bool bSameGuild = UserDataManager.Instance.GuildData != null && UserDataManager.Instance.GuildData.No == msg.GuildNo;
            vsPanel.SetActive(!bSameGuild);

			// Blue marks a defence list and red marks an attack list.
			slecltBlue.SetActive(!msg.Attack);
			slecltRed.SetActive(msg.Attack);
		}

		public void RefreshWantedPointInfoUI()
		{
			// PlunderEnd is compared with UTC now. Once it has passed, the countdown shows "---"
			// and the declaration button is hidden.
			if (UserDataManager.Instance.PlunderEnd > System.DateTime.UtcNow)
			{
				dDayText.text = Metadata.Text.GetDDayString(UserDataManager.Instance.PlunderEnd, Enums.TimeTextType.D_H_M_S);
			}
			else
			{
				dDayText.text = "---";
				ColonyDeclarObj.SetActive(false);
				return;
			}

			// Otherwise the button appears only for a guild leader whose guild has not yet
			// registered this zone.
			if (UserDataManager.Instance.GuildMemberGrade != Schema.Enums.GuildGrade.Type.Leader)
			{
				ColonyDeclarObj.SetActive(false);
			}

			else if (UserDataManager.Instance.GuildWarZones != null && UserDataManager.Instance.GuildWarZones.Contains(ZoneNumber))
			{
				ColonyDeclarObj.SetActive(false);
			}
			else
			{
				ColonyDeclarObj.SetActive(true);
			}
		}

		public void OnClickCloseButton()
		{
			UIManager.Instance.Hide<ColonyPanel>();
			UIManager.Instance.Hide<CommunicationPanel>();
		}

		public void OnClickSeasonReward()
		{
			UIManager.Instance.Show<WantedRewardPanel>().Init();
		}

		public void OnClickWatedPointShop()
		{
			UIManager.Instance.Show<PirateCoinShopPanel>().InitNormalShop(0, 0);
		}

		public void OnClickDefTeam()
		{
			if (OppenentData == null)
				return;

			Galrolio.Network.Write<Message.Module.Guild.GetGuildWarsMemberList>(new Message.Module.Guild.GetGuildWarsMemberList()
			 {
				 GuildNo = OppenentData.No,
				 Attack = false,
				 Zone = GetZoneNumber()
			 });
		}

		public void OnClickAtkTeam()
		{
			if (OppenentData == null)
				return;

			Galrolio.Network.Write<Message.Module.Guild.GetGuildWarsMemberList>(new Message.Module.Guild.GetGuildWarsMemberList()
			 {
				 GuildNo = OppenentData.No,
				 Attack = true,
				 Zone = GetZoneNumber()
			 });
		}

		/// <summary>
		/// Needs the player's GuildData to be set, because its name is read without a check.
		/// </summary>
		public void SettingGuildName(Data.Guild oppenent)
		{
			DefGuildName.text = UserDataManager.Instance.GuildData.Name;
			AtkGuildName.text = oppenent.Name;
			OppenentData = oppenent;
			UpdateAtkChance(OppenentData.GuildAtkCnt);
		}

		public void SettingScore(int score)
		{
			CurScore.text = "x " + score.ToString();
		}

		public void BeginGuildWar()
		{
			if (UserDataManager.Instance.GuildWarZones != null)
			{
				// When the guild already holds Config.Colony.Zone zones or more, an OK popup is
				// shown and nothing is sent.
				if ( UserDataManager.Instance.GuildWarZones.Count >= Config.Colony.Zone )
				{
					var popupClear = UIManager.Instance.Create<UIPopup>();
					var popupClear_styleOk = popupClear.Init(UIPopup.PopupStyle.CommonOk);
					popupClear_styleOk.SetText(0, Enums.TextCategory.System, 871);
					return;
				}
			}

			WorldMapPanel panel;
			if (UIManager.Instance.TryGetPanel<WorldMapPanel>(out panel))
			{
				var metadata = TableDataManager.GetMetadata<Metadata.Colony>(panel.GetCurWorldmapNum());
				if (metadata != null)
				{
					// The confirm popup's text includes the region name and the zone limit, and
					// its first button calls OnDeclarationColony.
					var popupClear = UIManager.Instance.Create<UIPopup>();
					var popupClear_styleOk = popupClear.Init(UIPopup.PopupStyle.CommonOkCancel);
					var text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.RegionName, metadata.RegionName)).GetText();
					popupClear_styleOk.AddButtonEvent(0, OnDeclarationColony, true);
					popupClear_styleOk.SetText(0, TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 870)).GetSubstituteText(text, Config.Colony.Zone));
				}
			}
		}

		public void OnDeclarationColony()
		{
			Galrolio.Network.Write<Message.Module.Guild.RegistGuildWars>(new Message.Module.Guild.RegistGuildWars()
			 {
				 Zone = ZoneNumber
			 });
		}
	}
}
