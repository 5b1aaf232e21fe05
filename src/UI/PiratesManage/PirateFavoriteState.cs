/*
 * Lets the user toggle pirates as favorites on the server from the manage panel's character list.
 * OnStartState marks every character in UserDataManager's favorites as selected. OnSelectCoin
 * flips a slot's highlight right away, sends a ToggleFavorite request with the inverted flag and
 * sets the panel's network callback. RecieveMessege then matches the reply's data to a slot and
 * syncs the highlight with the stored Favorite value. A second static pair does the same toggle
 * for the character shown on the info tab and refreshes both info tabs on reply.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace UI.PiratesManage
{
	public class PirateFavoriteState : BaseState
	{
		System.Type lastType;
		/// <summary>
		/// Slots with a toggle request sent and no reply handled yet; RecieveMessege removes each
		/// as it arrives, and exit clears the rest.
		/// </summary>
		List<UIPiratesManagePirateSlot> refreshSlots = new List<UIPiratesManagePirateSlot>();
		
		public PirateFavoriteState() : base()
		{
			
		}
		
		public override void OnExitState()
		{
			#region 메인패널

			mainPanel.preStateButton.SetActive(false);
			mainPanel.PirateClassCullingToggles.SetActive(false);

			#endregion
			
			#region 타일 / 가이드텍스트

			mainPanel.TileText.text = string.Empty;
			mainPanel.GuideText.text = string.Empty;

			#endregion
			
			#region 중앙

			mainPanel.rightCharacterListTap.Clear();
			
			#endregion
			
			refreshSlots.Clear();
		}
		
		public override void OnStartState(object data)
		{
			lastType = mainPanel.CurState.GetType();
			
			#region 메인패널

			mainPanel.preStateButton.SetActive(true);
			mainPanel.ChangeLeftPanel(mainPanel.leftCharacterListOptionTap);
			mainPanel.ChangeRightPanel(mainPanel.rightCharacterListTap);

			#endregion
			
			#region 즐겨찾기된 녀석들 표시
			
			foreach(var curData in UserDataManager.Instance.FavoriteCharacterDatas)
			{
				// Favorites without a slot in the right list are skipped.
				UIPiratesManagePirateSlot slot = mainPanel.rightCharacterListTap.GetSlot(curData.Value.Data.schemadata.UID);
				if( slot == null)
					continue;

				slot.Select(UIPiratesManagePirateSlot.SelecterType.Purple);
				mainPanel.rightCharacterListTap.AddSelectedCharacter(slot);
			}
			
			#endregion

			#region 타일 / 가이드텍스트

			mainPanel.ToggleActivate(mainPanel.PirateClassCullingToggles, PiratesManagePanel.UIPosType.Center);

			mainPanel.SetTitle(18, PiratesManagePanel.UIPosType.Left);
			mainPanel.GuideText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 135)).GetText();

			#endregion
		}
		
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
		
		/// <summary>
		/// The highlight changes before the server answers; RecieveMessege later corrects it if the
		/// stored Favorite value disagrees.
		/// </summary>
		public override void OnSelectCoin(UIPiratesManagePirateSlot slot)
		{
			if (mainPanel == null)
			{
				return;
			}
			
			if (slot.isSelected)
			{
				slot.Deselect();
				
				// Sends the inverse of the currently stored flag, so a favorite is un-favorited
				// and the other way round.
				Galrolio.Network.Write(new Message.Module.Port.ToggleFavorite(){CharacterUID = slot.Data.schemadata.UID, Favorite = !slot.Data.schemadata.Favorite});
			}
			else
			{
				slot.Select(UIPiratesManagePirateSlot.SelecterType.Purple);
				mainPanel.rightCharacterListTap.AddSelectedCharacter(slot);
				
				Galrolio.Network.Write(new Message.Module.Port.ToggleFavorite(){CharacterUID = slot.Data.schemadata.UID, Favorite = !slot.Data.schemadata.Favorite});
			}
			
			if (refreshSlots.Contains(slot) == false)
			{
				refreshSlots.Add(slot);
			}
			
			// The panel keeps a single callback, so each tap replaces whatever callback was set
			// before.
			mainPanel.NetworkCalback = RecieveMessege;
		}
		
		void RecieveMessege()
		{
			// Slots are matched by reference to mainPanel.MessegeData. Only the first match is
			// handled, then the method returns.
			foreach(UIPiratesManagePirateSlot slot in mainPanel.rightCharacterListTap.AcquireSlots)
			{
				if (mainPanel.MessegeData != slot.Data)
					continue;

				slot.RefreshUI();

				refreshSlots.Remove(slot);
				
				// Example: the highlight was removed but the server still reports Favorite true,
				// so the slot is selected again in purple.
				if (slot.isSelected != slot.Data.schemadata.Favorite)
				{
					if (slot.Data.schemadata.Favorite == true)
					{
						slot.Select(UIPiratesManagePirateSlot.SelecterType.Purple);
					}
					else
					{
						slot.Deselect();
					}
				}
				
				
				return;
			}
		}
		
		
		/// <summary>
		/// 이녀석은 링크된 피겨 인포때문에 특수하게 사용
		/// </summary>
		public static void SendFavoriteMessege()
		{
			// Returns without sending anything when the manage panel is not open.
			PiratesManagePanel mainPanel;
			if (UIManager.Instance.TryGetPanel<PiratesManagePanel>(out mainPanel) == false)
			{
				return;	
			}
			
			// Toggles the flag of the character currently shown on the left info tab and sends the
			// inverse of its stored value.
			Galrolio.Network.Write(new Message.Module.Port.ToggleFavorite(){CharacterUID = mainPanel.leftCurrentCharacterInfoTap.data.schemadata.UID, Favorite = !mainPanel.leftCurrentCharacterInfoTap.data.schemadata.Favorite});
			mainPanel.NetworkCalback = RecieveMessegeForInfoState;
		}
		
		/// <summary>
		/// Static reply handler that looks the panel up again and refreshes both info tabs to show
		/// the new favorite state.
		/// </summary>
		static void RecieveMessegeForInfoState()
		{
			PiratesManagePanel mainPanel;
			if (UIManager.Instance.TryGetPanel<PiratesManagePanel>(out mainPanel) == false)
			{
				return;	
			}

			mainPanel.leftCurrentCharacterInfoTap.RefreshUI();
			mainPanel.rightCharacterInfoTap.RefreshUI();
			
		}
	}
}
