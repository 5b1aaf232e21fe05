/*
 * Shows a pirate card on the right side of the management panel through pirateInfo, with its
 * favorite toggle and boarding mark. Init stores the card and gives pirateInfo either a preview
 * card or the real one. RefreshUI also starts the main panel's Opening animation when it is
 * neither animating nor open, which is how the panel reappears after a state-changing close.
 */
using Enums;
using Data;
using Schema;
using UnityEngine;

namespace UI.PiratesManage
{
	/// <summary>
	/// 海賊管理 右側的海賊訊息
	/// </summary>

	public class RightCharacterInfoTap : ChildPanel
	{
		private SchemaDataMatch<Schema.Data.TrainingSlot, Data.TrainingSlot> trainingSlotData;

		/// <summary>
		/// The combine check in PiratesManagePanel reads this card.
		/// </summary>
		public Card data;
		public Card virtualData;

		[SerializeField]
		private UnityEngine.UI.Toggle favoriteToggle;
		[SerializeField]
		private UnityEngine.GameObject boardingMark;

		[SerializeField]
		public PirateInfo pirateInfo;

		[SerializeField]
		private GameObject subButtons;

		private PiratesManagePanel mainPanel;

		/// <summary>
		/// A null card keeps the previously stored one and only refreshes. A virtualData card is
		/// only displayed; favorite and boarding state still come from data, and the virtualData
		/// field is not assigned here.
		/// </summary>
		public void Init(Card data, Card virtualData = null)
		{
			mainPanel = UIManager.Instance.Get<PiratesManagePanel>();
			if (data == null)
			{
				RefreshUI();
				return;
			}
			this.data = data;
			if (virtualData != null)
			{
				pirateInfo.Init(virtualData);
			}
			else
			{
				pirateInfo.Init(data);
			}
			RefreshUI();
		}
		public void Clear()
		{
			pirateInfo.Clear();
		}
		/// <summary>
		/// The argument is a System category text index shown in an OK popup.
		/// </summary>
		public void OnDetailInfo(int text)
		{
			var popup = UIManager.Instance.Create<UIPopup>();
			var ui = popup.Init(UIPopup.PopupStyle.CommonOk);
			ui.SetText(0, Enums.TextCategory.System, text);
		}

		/// <summary>
		/// mainPanel is fetched here when RefreshUI runs before Init has set it.
		/// </summary>
		public override void RefreshUI()
		{
			if (mainPanel == null)
			{
				mainPanel = UIManager.Instance.Get<PiratesManagePanel>();
			}

			if (!mainPanel.isAnimating && !mainPanel.isOpened)
			{
				mainPanel.PlayOpen();
			}
			if (pirateInfo != null)
			{
				pirateInfo.Refresh();
			}
			if (favoriteToggle != null && data != null)
			{
				favoriteToggle.isOn = data.schemadata.Favorite;
			}
			if (boardingMark != null && data != null)
			{
				boardingMark.SetActive(UserDataManager.Instance.BoardingCharacterDatas.ContainsKey(data.schemadata.UID));
			}
		}

		void Update()
		{			
			if (trainingSlotData == null)
			{
				return;
			}
		}
	}
}
