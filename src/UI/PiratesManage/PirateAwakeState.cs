/*
 * Runs the pirate awakening screen as one state of the pirate manage panel. OnStartState remembers
 * the state being left and sets up the back button, the right character list, the class toggles
 * and a minimum rank of 3 on the left options; OnExitState clears those same settings. Picking a
 * slot opens the awaken sub panel and hides the spine character until that panel calls back.
 * PreState returns to the info or list state, whichever was recorded. HaveMaterial checks beer and
 * gold against the awaken config and opens a popup when either is short.
 */
using UnityEngine;
using UI.Popup;

namespace UI.PiratesManage
{
	public class PirateAwakeState : BaseState
	{
	
		/// <summary>
		/// Type of mainPanel.CurState when OnStartState ran; PreState compares it with the info and
		/// list states to choose where to go back to.
		/// </summary>
		private System.Type lastType;
		
		public PirateAwakeState() : base()
		{
			
		}
		
		public override void OnExitState()
		{
			#region 메인패널

			mainPanel.preStateButton.SetActive(false);
			mainPanel.PirateClassCullingToggles.SetActive(false);
			mainPanel.DisableAllCountBord();

			#endregion
			
			#region 타일 / 가이드텍스트

			mainPanel.TileText.text = string.Empty;
			mainPanel.GuideText.text = string.Empty;

			#endregion
			
			#region 왼쪽

			// Undoes the minimum rank of 3 set in OnStartState, so other states that share the
			// left options tab do not inherit it.
			mainPanel.leftCharacterListOptionTap.OptionalMinRank = -1;

			#endregion
			
			#region 중앙

			// Shows the spine character again, because OnSelectCoin hides it and exiting before
			// SubPanelCallBack runs would leave it hidden.
			mainPanel.leftCurrentCharacterInfoTap.SpineCharacterForUI.gameObject.SetActive(true);

			#endregion
		}

		/// <summary>
		/// Slot passed to the most recent OnSelectCoin.
		/// </summary>
		private UIPiratesManagePirateSlot awakeSlot;
		public override void OnStartState(object data = null)
		{
			lastType = mainPanel.CurState.GetType();
			
			#region 메인패널

			mainPanel.preStateButton.SetActive(true);
			mainPanel.ChangeRightPanel(mainPanel.rightCharacterListTap);
			mainPanel.ToggleActivate(mainPanel.PirateClassCullingToggles, PiratesManagePanel.UIPosType.Center);

			#endregion
			
			#region 왼쪽
			
			mainPanel.leftCharacterListOptionTap.OptionalMinRank = 3;

			#endregion
			
			#region 타일 / 가이드텍스트

			mainPanel.SetTitle(28, PiratesManagePanel.UIPosType.Left);
			mainPanel.GuideText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 440)).GetText();
			
			#endregion
			
			#region 오른쪽

			mainPanel.EnablePirateNum();

			#endregion
		}
		
		/// <summary>
		/// Static so it can be checked before entering this state. Returns true only when both
		/// MagicBeer and GameMoney meet Config.Awake; otherwise it fills a NeedMaterial popup with
		/// current and required amounts and returns false.
		/// </summary>
		public static bool HaveMaterial()
		{
			if (UserDataManager.Instance.MagicBeer >= Config.Awake.Beer && UserDataManager.Instance.GameMoney >= Config.Awake.Gold)
			{
				return true;
			}

			global::UI.Popup.NeedMaterial popup = UIManager.Instance.Create<UIPopup>().Init(UIPopup.PopupStyle.NeedMaterial) as global::UI.Popup.NeedMaterial;
			if (popup == null)
			{
				return false;	
			}
			
			// Row 0 is beer and row 1 is gold; the current amounts are cast to int for the popup.
			popup.SetPrice(0, Enums.Common.Currency.MagicBeer, (int)UserDataManager.Instance.MagicBeer, Config.Awake.Beer);
			popup.SetPrice(1, Enums.Common.Currency.Gold, (int)UserDataManager.Instance.GameMoney, Config.Awake.Gold);

			return false;
		}
		
		/// <summary>
		/// If lastType is neither the info nor the list state, the call does nothing and the state
		/// stays as it is.
		/// </summary>
		public override void PreState()
		{
			if (lastType == typeof(PirateInfoState))
			{
				mainPanel.ChangeState(typeof(PirateInfoState), null, true);
				return;
			}
			if (lastType == typeof(PirateListState))
			{
				mainPanel.ChangeState(typeof(PirateListState), null, true);
				return;
			}
			
		}

		public override void OnSelectCoin(UIPiratesManagePirateSlot slot)
		{
			awakeSlot = slot;

			// SubPanelCallBack is passed to the awaken panel so it can restore the spine character
			// hidden on the next line.
			var panel = UIManager.Instance.Show<PirateAwakePanel>();
			panel.Init(slot.Data, SubPanelCallBack);
			mainPanel.leftCurrentCharacterInfoTap.SpineCharacterForUI.gameObject.SetActive(false);
		}

		void SubPanelCallBack()
		{
			mainPanel.leftCurrentCharacterInfoTap.SpineCharacterForUI.gameObject.SetActive(true);
		}
	}
}
