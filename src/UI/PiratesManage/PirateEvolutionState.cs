/*
 * Runs pirate evolution as two phases sharing one state: first pick the pirate to evolve, then
 * pick same-grade material pirates. MainData and EvolutionMeta mark the phase.
 * SelectEvolutionPirate clears both for the first phase, and SelectMaterialPirate loads
 * EvolutionMeta from MainData's grade for the second. Start data that is a Data.Card skips
 * straight to the second phase. Each phase has a ScrollOpen method that sets the left list
 * filters, and OnScrollClosed calls the one for the current phase. PreState steps back from
 * materials to the first phase, or leaves the state. The static helpers check materials and gold
 * and show popups.
 */
using UnityEngine;
using System.Collections.Generic;
using UI.Popup;

namespace UI.PiratesManage
{
	public class PirateEvolutionState : BaseState
	{
		public List<UIPiratesManagePirateSlot> MaterialSlots = new List<UIPiratesManagePirateSlot>();
		public Metadata.Evolution EvolutionMeta;
		
		/// <summary>
		/// Pirate chosen for evolution; null while in the first phase.
		/// </summary>
		private Data.Card MainData;
		
		private System.Type lastType;
		/// <summary>
		/// Starts in the first phase with no pirate or evolution row selected.
		/// </summary>
		public override void Init(PiratesManagePanel mainPanel)
		{
			base.Init(mainPanel);
			
			EvolutionMeta = null;
			MainData = null;
		}

		public override void OnExitState()
		{
			#region 메인패널

			mainPanel.PirateClassCullingToggles.SetActive(false);

			#endregion

			#region 왼쪽

			mainPanel.leftCharacterListOptionTap.OptionalCullingRank = -1;
			mainPanel.leftCharacterListOptionTap.OptionalMaxRank = -1;
			mainPanel.leftCharacterListOptionTap.OptionalCulling1 = LeftCharacterListOptionTap.OptionalCullingType.None;
			mainPanel.leftCharacterListOptionTap.OptionalCulling2 = LeftCharacterListOptionTap.OptionalCullingType.None;
			// Removes MainData, which ScrollOpenWithSelectMaterialPirate added to CullingDatas, so
			// it is not hidden from lists in other states.
			mainPanel.leftCharacterListOptionTap.CullingDatas.Clear();
			mainPanel.leftCharacterListOptionTap.Init();
			
			#endregion
			
			#region 버튼
			
			mainPanel.preStateButton.SetActive(false);
			mainPanel.DisableAllCountBord();
			mainPanel.ConfirmButton.SetActive(false);

			#endregion
			
			#region 타일 / 가이드텍스트

			mainPanel.TileText.text = string.Empty;
			mainPanel.GuideText.text = string.Empty;

			#endregion
			
			#region 가운데

			mainPanel.rightCharacterListTap.Clear();
			
			#endregion
			
			#region 중앙

			// Shows the spine character again, since OnConfirm hides it until SubPanelCallBack
			// runs.
			mainPanel.leftCurrentCharacterInfoTap.SpineCharacterForUI.gameObject.SetActive(true);

			#endregion
		}
		
		public override void OnStartState(object data = null)
		{
			mainPanel.preStateButton.SetActive(true);
			
			lastType = mainPanel.CurState.GetType();
			mainPanel.SetTitle(27, PiratesManagePanel.UIPosType.Left);
			// A card passed in, for example from the info state, starts in the material phase for
			// that pirate; anything else, including null, starts with pirate selection.
			MainData = data as Data.Card;
			
			if (MainData == null)
			{
				SelectEvolutionPirate();
				ScrollOpenWithSelectEvolutionPirate();
			}
			else
			{
				SelectMaterialPirate();
				ScrollOpenWithSelectMaterialPirate();
			}
		}

		public override void PreState()
		{
			if (lastType == typeof(PirateInfoState))
			{
				mainPanel.ChangeState(typeof(PirateInfoState), null, true);
				return;
			}
			// A null EvolutionMeta means the first phase is active, so going back leaves for the
			// list state; otherwise it drops back to the first phase.
			if (EvolutionMeta == null)
			{
				mainPanel.ChangeState(typeof(PirateListState), null, true);
				return;
			}
			SelectEvolutionPirate();
			mainPanel.PlayClose();
		}
		
		/// <summary>
		/// Builds the candidate list from the panel's slots and applies the same check as the
		/// overload below.
		/// </summary>
		public static bool HaveMaterial(Data.Card pirateData)
		{
			List<Data.Card> materialList = GetMaterialList(pirateData);
			return HaveMaterial(pirateData, materialList);
		}
		
		/// <summary>
		/// Looks up the Evolution row for the pirate's grade. Returns true when the candidate count
		/// reaches meta.Material and GameMoney reaches meta.Gold; otherwise it fills a NeedMaterial
		/// popup. Row 0 is the rank text with meta.Rank substituted, showing candidates against the
		/// required count, and row 1 is gold. If the rank text row is missing, it returns false
		/// with the prices unset.
		/// </summary>
		public static bool HaveMaterial(Data.Card pirateData, List<Data.Card> materialList)
		{
			Metadata.Evolution meta = TableDataManager.GetMetadata<Metadata.Evolution>(pirateData.Rank.Grade);
			
			if (materialList.Count >= meta.Material && UserDataManager.Instance.GameMoney >= meta.Gold)
			{
				return true;
			}
			
			global::UI.Popup.NeedMaterial popup = UIManager.Instance.Create<UIPopup>().Init(UIPopup.PopupStyle.NeedMaterial) as global::UI.Popup.NeedMaterial;
			if (popup == null)
			{
				return false;
			}
			
			Metadata.Text rankText = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 634));
			if (rankText == null)
			{
				return false;
			}
			
			popup.SetText(0, Enums.TextCategory.System, 639);
			popup.SetPrice(0, rankText.GetSubstituteText(meta.Rank), materialList.Count, meta.Material);
			popup.SetPrice(1, Enums.Common.Currency.Gold, (int)UserDataManager.Instance.GameMoney, meta.Gold);
			
			return false;
		}
		
		/// <summary>
		/// Returns null when the panel or its AcquireSlots list is missing. Otherwise it keeps
		/// slots of the same grade that are not the pirate itself, not boarded or preset, and not
		/// favorited. Example: six same-grade slots, one being the pirate and one a favorite, give
		/// four materials.
		/// </summary>
		public static List<Data.Card> GetMaterialList(Data.Card pirateData)
		{
			PiratesManagePanel pirateManagePanel = null;
			List<Data.Card> materialList = new List<Data.Card>();
			
			pirateManagePanel = UIManager.Instance.Get<PiratesManagePanel>();
			if (pirateManagePanel == null)
			{
				return null;
			}
			
			List<UIPiratesManagePirateSlot> allSlotList = pirateManagePanel.rightCharacterListTap.AcquireSlots;
			if (allSlotList == null)
			{
				return null;
			}
			
			for(int i = 0; i < allSlotList.Count; i++)
			{
				// Compared by reference, so only the very same Data object is skipped.
				if (allSlotList[i].Data == pirateData) //진화 시키는 자기 자신
				{
					continue;
				}
				else if (allSlotList[i].isBoardedOrPreseted == true)
				{
					continue;
				}
				else if (allSlotList[i].Data.Rank.Grade != pirateData.Rank.Grade)
				{
					continue;
				}
				else if (allSlotList[i].Data.schemadata.Favorite == true) //즐겨찾기 까지 확인
				{
					continue;
				}
				
				materialList.Add(allSlotList[i].Data);
			}
			
			return materialList;
		}
		
		public override void OnSelectCoin(UIPiratesManagePirateSlot slot)
		{
			// First phase: a pirate without enough materials or gold only gets the popup from
			// HaveMaterial and is not chosen.
			if (MainData == null)
			{
				if (HaveMaterial(slot.Data) == false)
					return;
				
				MainData = slot.Data;
				
				SelectMaterialPirate();
				// SelectMaterialPirate has already set the panels and guide text; the material
				// filters come from ScrollOpenWithSelectMaterialPirate, which OnScrollClosed calls
				// once MainData is set.
				mainPanel.PlayClose();
			}
			else
			{
				if (slot.isSelected)
				{
					mainPanel.rightCharacterListTap.RemoveSelectedCharacter(slot);
					slot.Deselect();
				}
				else
				{
					// Second phase caps the selection at EvolutionMeta.Material; extra taps are
					// ignored.
					if (mainPanel.rightCharacterListTap.SelectSlotList.Count >= EvolutionMeta.Material)
					{
						return;
					}
					else
					{
						mainPanel.rightCharacterListTap.AddSelectedCharacter(slot);
						slot.Select(UIPiratesManagePirateSlot.SelecterType.Purple);
					}
					
				}
			}
		}
		
		public override void OnConfirm()
		{
			// Both checks guard against confirming while still in the first phase.
			if (MainData == null)
			{
				return;
			}
			if (EvolutionMeta == null)
			{
				return;
			}

			if (mainPanel.rightCharacterListTap.SelectSlotList.Count >= EvolutionMeta.Material)
			{
				var panel = UIManager.Instance.Show<PirateEvolutionPanel>();
				
				panel.SetEvolutionPirate(MainData);
				
				foreach (var curMaterial in mainPanel.rightCharacterListTap.SelectSlotList)
				{
					panel.AddMaterialPirate(curMaterial.Data);
				}
				
				panel.RefreshUI();
				// The callback re-shows the spine character that the next line hides while the
				// evolution panel is open.
				panel.SetCallback(SubPanelCallBack);
				
				mainPanel.leftCurrentCharacterInfoTap.SpineCharacterForUI.gameObject.SetActive(false);
			}
		}

		void SubPanelCallBack()
		{
			mainPanel.leftCurrentCharacterInfoTap.SpineCharacterForUI.gameObject.SetActive(true);
		}

		public override void OnScrollClosed()
		{
			if (MainData == null)
			{
				ScrollOpenWithSelectEvolutionPirate();
			}
			else
			{
				ScrollOpenWithSelectMaterialPirate();
			}
		}

		/// <summary>
		/// Resets to the first phase: guide text, both markers, count boards, confirm button and
		/// the right list's selection. It leaves the list filters alone.
		/// </summary>
		void SelectEvolutionPirate()
		{
			mainPanel.GuideText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 438)).GetText();
			
			EvolutionMeta = null;
			MainData = null;
			mainPanel.DisableAllCountBord();
			mainPanel.ConfirmButton.SetActive(false);
			mainPanel.rightCharacterListTap.Clear();
			mainPanel.ToggleActivate(mainPanel.PirateClassCullingToggles, PiratesManagePanel.UIPosType.Center);
		}

		void ScrollOpenWithSelectEvolutionPirate()
		{
			mainPanel.ChangeLeftPanel(mainPanel.leftCharacterListOptionTap);
			mainPanel.ChangeRightPanel(mainPanel.rightCharacterListTap);
			
			mainPanel.leftCharacterListOptionTap.OptionalCullingRank = -1;
			// Uses the number of Evolution rows as the max rank; for example, 5 rows give a max
			// rank of 5.
			mainPanel.leftCharacterListOptionTap.OptionalMaxRank = TableDataManager.GetMetadatas<Metadata.Evolution>().Count;
			mainPanel.leftCharacterListOptionTap.OptionalCulling1 = LeftCharacterListOptionTap.OptionalCullingType.None;
			mainPanel.leftCharacterListOptionTap.OptionalCulling2 = LeftCharacterListOptionTap.OptionalCullingType.None;
			mainPanel.leftCharacterListOptionTap.CullingDatas.Clear();

			mainPanel.leftCharacterListOptionTap.Init();
		}

		/// <summary>
		/// Needs MainData set, since the Evolution row is looked up by MainData.Rank.Grade and its
		/// Material sets the selection count shown.
		/// </summary>
		void SelectMaterialPirate()
		{
			mainPanel.GuideText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 439)).GetText();

			EvolutionMeta = TableDataManager.GetMetadata<Metadata.Evolution>(MainData.Rank.Grade);
			mainPanel.ChangeLeftPanel(mainPanel.leftCurrentCharacterInfoTap);
			mainPanel.ChangeRightPanel(mainPanel.rightCharacterListTap);
			mainPanel.leftCurrentCharacterInfoTap.Init(MainData);
			mainPanel.EnableSelectionNum(EvolutionMeta.Material);
			mainPanel.ConfirmButton.SetActive(true);
			mainPanel.ToggleActivate(mainPanel.PirateClassCullingToggles, PiratesManagePanel.UIPosType.Left);
		}

		void ScrollOpenWithSelectMaterialPirate()
		{
			// Filters by MainData's grade and by the Boarding and Favorite culling types, and adds
			// MainData to CullingDatas. These match the exclusions in GetMaterialList.
			mainPanel.leftCharacterListOptionTap.OptionalCullingRank = MainData.Rank.Grade;
			mainPanel.leftCharacterListOptionTap.OptionalMaxRank = -1;
			mainPanel.leftCharacterListOptionTap.OptionalCulling1 = LeftCharacterListOptionTap.OptionalCullingType.Boarding;
			mainPanel.leftCharacterListOptionTap.OptionalCulling2 = LeftCharacterListOptionTap.OptionalCullingType.Favorite;
			mainPanel.leftCharacterListOptionTap.CullingDatas.Add(MainData);
			
			mainPanel.leftCharacterListOptionTap.Init();
		}

		public static void LimitPopup()
		{
			var warringPopup = UIManager.Instance.Create<UIPopup>().Init(UIPopup.PopupStyle.CommonOk);
			warringPopup.SetText(0, Enums.TextCategory.System, 121);
		}
	}
}
