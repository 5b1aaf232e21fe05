/*
 * Runs the pirate combine screen, in which the user picks material pirates up to the count set by
 * a Combine metadata entry passed in as start data. OnStartState clears earlier picks and filters
 * the left list by the combine rank, with the Boarding and Favorite culling types. It also shows
 * the required selection count and the confirm button. OnSelectCoin toggles a slot into or out of
 * the right list's selection and keeps MaterialSlots in step. OnConfirm opens the combine panel
 * only once enough slots are picked. OnExitState resets the filters, clears the list and hides the
 * buttons again.
 */
using UnityEngine;
using System.Collections.Generic;
using UI.Popup;

namespace UI.PiratesManage
{
	public class PirateCombineState : BaseState
	{
		/// <summary>
		/// Mirrors the slots selected in OnSelectCoin and is emptied at every start; OnConfirm
		/// reads the right list's SelectSlotList instead.
		/// </summary>
		public List<UIPiratesManagePirateSlot> MaterialSlots = new List<UIPiratesManagePirateSlot>();
		/// <summary>
		/// Set from the start data; its Rank drives the list filter and its Material is the number
		/// of slots required.
		/// </summary>
		public Metadata.Combine CombineMeta;
		
		private System.Type lastType;
		
		public PirateCombineState() : base()
		{
			
		}
		
		public override void OnExitState()
		{
			#region 메인패널

			mainPanel.preStateButton.SetActive(false);
			mainPanel.PirateClassCullingToggles.SetActive(false);

			#endregion
			
			#region 왼쪽

			mainPanel.leftCharacterListOptionTap.OptionalCulling1 = LeftCharacterListOptionTap.OptionalCullingType.None;
			mainPanel.leftCharacterListOptionTap.OptionalCulling2 = LeftCharacterListOptionTap.OptionalCullingType.None;
			mainPanel.leftCharacterListOptionTap.OptionalCullingRank = -1;
			// Init is called again so the cleared culling settings take effect on the list.
			mainPanel.leftCharacterListOptionTap.Init();
			mainPanel.DisableAllCountBord();
			
			#endregion
			
			#region 타일 / 가이드텍스트

			mainPanel.TileText.text = string.Empty;
			mainPanel.GuideText.text = string.Empty;

			#endregion
			
			#region 가운데

			mainPanel.rightCharacterListTap.Clear();
			
			#endregion
			
			#region 버튼

			mainPanel.ConfirmButton.SetActive(false);
			
			#endregion
		}
		
		public override void OnStartState(object data = null)
		{
			lastType = mainPanel.CurState.GetType();
			
			#region 메인패널

			mainPanel.preStateButton.SetActive(true);
			mainPanel.ChangeLeftPanel(mainPanel.leftCharacterListOptionTap);
			mainPanel.ChangeRightPanel(mainPanel.rightCharacterListTap);
			mainPanel.ToggleActivate(mainPanel.PirateClassCullingToggles, PiratesManagePanel.UIPosType.Left);

			#endregion
			
			MaterialSlots.Clear();
			// The start data must be a Metadata.Combine, because CombineMeta.Rank and
			// CombineMeta.Material are read right after this without a null check.
			CombineMeta = data as Metadata.Combine;

			#region 왼쪽

			mainPanel.leftCharacterListOptionTap.OptionalCulling1 = LeftCharacterListOptionTap.OptionalCullingType.Boarding;
			mainPanel.leftCharacterListOptionTap.OptionalCulling2 = LeftCharacterListOptionTap.OptionalCullingType.Favorite;
			mainPanel.leftCharacterListOptionTap.OptionalCullingRank = CombineMeta.Rank;
			mainPanel.leftCharacterListOptionTap.Init();
			
			#endregion

			#region 타일 / 가이드텍스트

			mainPanel.SetTitle(208, PiratesManagePanel.UIPosType.Left);
			mainPanel.GuideText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 439)).GetText();

			#endregion
			
			#region 가운데

			mainPanel.EnableSelectionNum(CombineMeta.Material);

			#endregion
			
			#region 버튼

			mainPanel.ConfirmButton.SetActive(true);
			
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
		
		public override void OnSelectCoin(UIPiratesManagePirateSlot slot)
		{
			if (mainPanel == null)
			{
				return;
			}
			// A second tap on a selected slot removes it from the right list, from MaterialSlots
			// and from its red highlight.
			if (slot.isSelected)
			{
				mainPanel.rightCharacterListTap.RemoveSelectedCharacter(slot);
				slot.Deselect();
				MaterialSlots.Remove(slot);
			}
			else
			{
				// The count cap: with Material 3 and three slots already selected, a fourth tap is
				// ignored.
				if (mainPanel.rightCharacterListTap.SelectSlotList.Count >= CombineMeta.Material)
				{
					return;
				}
				else
				{
					MaterialSlots.Add(slot);
					mainPanel.rightCharacterListTap.AddSelectedCharacter(slot);
					slot.Select(UIPiratesManagePirateSlot.SelecterType.Red);
				}
			}
		}

		public override void OnConfirm()
		{
			if (CombineMeta == null)
			{
				return;
			}
			// Fewer selections than Material leaves the tap with no effect; the panel receives
			// each selected slot's Data, then RefreshUI.
			if (mainPanel.rightCharacterListTap.SelectSlotList.Count >= CombineMeta.Material)
			{
				var panel = UIManager.Instance.Show<PirateCombinePanel>();
				
				foreach (var curMaterial in mainPanel.rightCharacterListTap.SelectSlotList)
				{
					panel.AddMaterialPirate(curMaterial.Data);
				}
				
				panel.RefreshUI();
			}
		}
	}
}
