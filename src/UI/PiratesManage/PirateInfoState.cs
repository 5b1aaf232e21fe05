/*
 * Shows one pirate's details in the left and right info tabs and the manage action buttons, and
 * hides them again on exit. OnStartState takes a card as data, notes whether it came from the list
 * state and grays out the combine button when the level or materials are short. If the previous
 * state was item use with an experience item, it builds a copy of the card at its pre-item exp.
 * Update then raises that copy toward the real exp each frame, refreshing both tabs and playing a
 * level-up effect on each level gained. PreState always returns to the list state.
 */
using UnityEngine;

namespace UI.PiratesManage
{
	public class PirateInfoState : BaseState 
	{
		/// <summary>
		/// Whether the list state was active when this state started; passed back to the list state
		/// as its start data.
		/// </summary>
		bool fromListPanel;
		Data.Card data;
		/// <summary>
		/// Copy of the card used only to animate exp after an experience item; null when there is
		/// nothing to animate.
		/// </summary>
		Data.Card virtualExpData;
		/// <summary>
		/// Unrounded animated exp, kept as a float so small per-frame steps add up.
		/// </summary>
		float expValue;
		float expSpeed;
		
		public PirateInfoState() : base()
		{
			
		}
		
		public override void PreState()
		{
			mainPanel.ChangeState(typeof(PirateListState), fromListPanel, true);
		}
		
		public override void OnExitState()
		{
			mainPanel.PiratesCombineStateButton.transform.parent.gameObject.SetActive(false);
			mainPanel.PiratesEvolutionStateButton.transform.parent.gameObject.SetActive(false);
			mainPanel.PiratesAwakeStateButton.transform.parent.gameObject.SetActive(false);

			mainPanel.PiratesEquipItemStateButton.gameObject.SetActive(false);
			mainPanel.PiratesUseItemStateButton.gameObject.SetActive(false);

			mainPanel.PiratesManageButtons.SetActive(false);
			
			mainPanel.preStateButton.SetActive(false);
		}
		
		public override void OnStartState(object data = null)
		{
			this.data = data as Data.Card;
			virtualExpData = null;

			// CurState is still the state being left at this point, which the item-use check below
			// also relies on.
			fromListPanel = mainPanel.CurState is PirateListState;

			mainPanel.SetTitle(34, PiratesManagePanel.UIPosType.Center);

			mainPanel.PiratesManageButtons.SetActive(true);
			
			mainPanel.preStateButton.SetActive(true);
			
			mainPanel.ChangeLeftPanel(mainPanel.leftCurrentCharacterInfoTap);
			mainPanel.ChangeRightPanel(mainPanel.rightCharacterInfoTap);
			// Grayed out when the user is below the combine open level or PirateCombinePanel_New
			// reports no material.
			mainPanel.PiratesCombineStateButton.material = (UserDataManager.Instance.UserLevel < Config.OpenLevel.Combine || !PirateCombinePanel_New.HaveMaterial(this.data, false)) ? mainPanel.grayScale : null;
			      
			if (mainPanel.CurState.GetType() == typeof(PirateItemUseState) && 
				(mainPanel.CurState as PirateItemUseState).curItemData != null &&
				(mainPanel.CurState as PirateItemUseState).curItemData.metadata.CharType == Enums.CardMeta.CardType.Exp)
			{
				OnStartStateExp();
			}
			else
			{
				virtualExpData = null;
				
				// Any exception from either Init is swallowed, so the buttons below still get
				// activated.
				try
				{
					mainPanel.rightCharacterInfoTap.Init(this.data);
				}
				catch{}
				try
				{
					mainPanel.leftCurrentCharacterInfoTap.Init(this.data);
				}
				catch{}
			}
			
			mainPanel.PiratesCombineStateButton.transform.parent.gameObject.SetActive(true);
			mainPanel.PiratesEvolutionStateButton.transform.parent.gameObject.SetActive(true);
			mainPanel.PiratesAwakeStateButton.transform.parent.gameObject.SetActive(true);
			
			mainPanel.PiratesEquipItemStateButton.gameObject.SetActive(true);
			mainPanel.PiratesUseItemStateButton.gameObject.SetActive(true);
		}

		public override void Update()
		{
			UpdateExp();
		}

		/// <summary>
		/// Starts the copy at OriExp from the item-use state. expSpeed is 30% of the gained exp per
		/// second, so the bar fills in about 3.3 seconds; for example, a gain of 1000 moves 300 exp
		/// per second.
		/// </summary>
		void OnStartStateExp()
		{
			virtualExpData = new Data.Card();
			Schema.Data.Character expSchema = Data.Data.DuplicateSchema(data.schemadata);
			expSchema.Exp = (mainPanel.CurState as PirateItemUseState).OriExp;
			
			expValue = expSchema.Exp;
			
			virtualExpData.Init(expSchema, null);

			mainPanel.rightCharacterInfoTap.Init(data, virtualExpData);
			mainPanel.leftCurrentCharacterInfoTap.Init(data, virtualExpData);
			
			expSpeed = (data.schemadata.Exp - expSchema.Exp) * 0.3f;
		}
		
		void UpdateExp()
		{
			if (virtualExpData == null)
				return;
			
			// Stops once the copy has caught up with the real exp, which also covers a zero gain
			// where expSpeed is 0.
			if (virtualExpData.schemadata.Exp >= data.schemadata.Exp)
				return;
			
			
			expValue += Time.deltaTime * expSpeed;
			
			int preLevel = virtualExpData.Level;
			
			// Truncates to int, then clamps to the real exp so the last frame does not overshoot.
			virtualExpData.schemadata.Exp = (int)expValue;
			if (virtualExpData.schemadata.Exp >= data.schemadata.Exp)
				virtualExpData.schemadata.Exp = data.schemadata.Exp;
			
			virtualExpData.Refresh();
			
			// Compares the level before and after Refresh, so a level-up effect plays on the level
			// image on each frame where the level rose.
			if (preLevel < virtualExpData.Level)
			{
				Effect.BaseEffect.CreateEffectFromPrefab ("effect.unity3d", "Effect_Level_Up",
				                                   mainPanel.rightCharacterInfoTap.pirateInfo.coin.levelImageText.gameObject,
				                                   mainPanel.rightCharacterInfoTap.pirateInfo.coin.levelImageText.gameObject);
				
			}

			mainPanel.leftCurrentCharacterInfoTap.RefreshUI();
			mainPanel.rightCharacterInfoTap.RefreshUI();
		}
	}
}
