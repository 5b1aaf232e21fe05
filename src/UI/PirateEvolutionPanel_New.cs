/*
 * Drives an evolution screen where the player picks material coins for one pirate. Init stores the
 * pirate and its candidates, and RefreshUI builds the current and next-rank previews, one slot per
 * candidate and a pool of selection markers sized to the table's material count. Slot clicks reach
 * OnSelectCoin, which lends markers from the pool and tracks the picked slots. OnClickConfirm
 * sends the EvolutionEx request, and the static OnReciveMsg hook runs CompleteCoroutine, which
 * clears the slots, plays the effects and rebuilds the list from GetMaterialList.
 */
using UnityEngine;
using UnityEngine.UI;
using Galrolio;
using Schema;
using System;
using System.Collections;
using System.Collections.Generic;

namespace UI
{
	[UIManager.UIAtt("PirateEvolutionPanel_New")]
	public class PirateEvolutionPanel_New : UI
	{
		[SerializeField] private PirateEvolutionSlot_New slotPrefap;
		[SerializeField] private Util.SyncPosition selecterPrefap;

		[SerializeField] private UIImageText selectCountImgText;

		[SerializeField] private UIImageText needCountImgText;
		[SerializeField] private GameObject skillGetExplain;

		[SerializeField] private PirateInfo nowInfo;
		[SerializeField] private PirateInfo nextInfo;

		[SerializeField] private UIImageText cost;
		[SerializeField] private GameObject needMaterialButton;
		[SerializeField] private UnityEngine.UI.Image buttonImage;
		[SerializeField] private Material grayScale;

		[SerializeField] private Transform slotParent;
		[SerializeField] private Transform listParent;
		[SerializeField] private Transform selecterParent;
		
		[SerializeField] private GameObject buttonCorver;
		[SerializeField] private GameObject effectPos;

		[SerializeField] private Transform shakeBord;
		
		private Data.Card curCoinData;
		private Data.Card nextCoinData;

		private List<Data.Card> materialList;
		private List<PirateEvolutionSlot_New> slotList = new List<PirateEvolutionSlot_New>();
		private List<PirateEvolutionSlot_New> selectedSlotList = new List<PirateEvolutionSlot_New>();
		/// <summary>
		/// Pool of unused selection markers. Selected slots hold theirs, and markers return here on
		/// deselect or when slots are torn down, so the pool size plus the selected count always
		/// equals the number of markers created.
		/// </summary>
		private List<Util.SyncPosition> selecterList = new List<Util.SyncPosition>();
		private Metadata.Evolution evolutionMeta;

		private bool completed;

		private float oscillationTime;
        private float shakePower;

        [SerializeField]
        private UIImageText resourceGold;

        public override bool IsStackable()
        {
            return true;
        }

        public override void OnClickEscape()
        {
			OnClickClose();
        }

		/// <summary>
		/// The button starts gray because nothing is selected yet. materialList must not be null,
		/// since RefreshUI reads its Count.
		/// </summary>
		public void Init(Data.Card curCoinData, List<Data.Card> materialList)
		{
			this.curCoinData = curCoinData;
			this.materialList = materialList;
			buttonImage.material = grayScale;
			RefreshUI();
		}

		public override void RefreshUI()
		{
			if(curCoinData == null)
				return;

			// The table row is keyed by grade. The early returns leave the rest of the screen as
			// it was when the pirate or the current info widget is missing.
			evolutionMeta = TableDataManager.GetMetadata<Metadata.Evolution>(curCoinData.Rank.Grade);

			if(nowInfo == null)
				return;
			if(nowInfo.Data != curCoinData){
				nowInfo.Init(curCoinData);
			}else{
				nowInfo.Refresh();
			}

			if(evolutionMeta == null){
				UIManager.Instance.Create<UIPopup>(null).Init(UIPopup.PopupStyle.CommonOk).SetText(0, Enums.TextCategory.System, 121);
				return;
			}

			cost.SetNum(evolutionMeta.Gold);

			if(nextInfo == null)
				return;

			// The next-rank preview reuses one nextCoinData card. It is initialised from
			// DuplicateSchema's result with Rank raised by one.
			if(nextCoinData == null)
				nextCoinData = new Data.Card();

			Schema.Data.Character DuplicatedSchema = Data.Data.DuplicateSchema(nowInfo.Data.schemadata);
			if(DuplicatedSchema == null)
				return;
			DuplicatedSchema.Rank ++;
			nextCoinData.Init(DuplicatedSchema, null);
			nextInfo.Init(nextCoinData);

			// Old slots are torn down first. A marker held by a selected slot goes back to the
			// pool hidden, so no marker is lost across refreshes.
			for(int i = 0; i < slotList.Count; ++i){
				PirateEvolutionSlot_New slotInfo = slotList[i];
				if(slotInfo == null)
					continue;

				if(slotInfo.IsSelected){
					selecterList.Add(slotInfo.selecter);
					slotInfo.selecter.gameObject.SetActive(false);
				}
				
				Destroy(slotInfo.gameObject);
			}

			slotList.Clear();

			selectedSlotList.Clear();
			selectCountImgText.SetNum(0);

			for(int i = 0; i < materialList.Count; ++i){
				Data.Card cardData = materialList[i];
				if(cardData == null)
					continue;

				PirateEvolutionSlot_New slotInfo = Instantiate(slotPrefap) as PirateEvolutionSlot_New;
				if(slotInfo == null)
					continue;

				slotInfo.transform.SetParent(listParent, false);
				slotInfo.Init(cardData);
				slotInfo.SetPanel(this);
				slotList.Add(slotInfo);
			}

			// The pool only grows. With Material 3 and one pooled marker, two more are created,
			// and extras from an earlier, larger requirement are kept.
			while(evolutionMeta.Material > selecterList.Count){
				Util.SyncPosition selecter = Instantiate(selecterPrefap) as Util.SyncPosition;
				selecter.transform.SetParent(selecterParent, false);
				selecter.gameObject.SetActive(false);
				selecterList.Add(selecter);
			}

			needCountImgText.SetNum(evolutionMeta.Material);
			skillGetExplain.SetActive(evolutionMeta.Rank == 2);

			// The shortage shortcut appears only when there are fewer candidates than the table
			// requires.
			needMaterialButton.SetActive(slotList.Count < evolutionMeta.Material);
		}

		void Update(){

            if (resourceGold != null)
            {
                resourceGold.SetNum((int)UserDataManager.Instance.GameMoney);
            }

			UpdateShake();
			return;
		}

		/// <summary>
		/// A selected slot is toggled off and its marker goes to the end of the pool. Otherwise a
		/// slot is picked only while fewer than Material are selected, and it takes the marker at
		/// index 0; because markers number at least Material, the pool cannot be empty at that
		/// point. The button loses its gray material only at exactly Material picks.
		/// </summary>
		public void OnSelectCoin(PirateEvolutionSlot_New slot)
		{
			if(slot.IsSelected)
			{
				selectedSlotList.Remove (slot);
				selecterList.Add(slot.OnDeselect());
			}
			else
			{
				if(selectedSlotList.Count < evolutionMeta.Material)
				{
					selectedSlotList.Add(slot);

					slot.OnSelect(selecterList[0]);
					selecterList.RemoveAt(0);
				}
			}

			selectCountImgText.SetNum(selectedSlotList.Count);

			if(selectedSlotList.Count == evolutionMeta.Material)
			{
				buttonImage.material = null;
			}
			else
			{
				buttonImage.material = grayScale;
			}
		}

		/// <summary>
		/// Needs the table row, a full selection and enough gold. The cover then blocks further
		/// input until CompleteCoroutine hides it.
		/// </summary>
		public void OnClickConfirm()
		{
			if(evolutionMeta == null)
				return;

			if(selectedSlotList.Count < evolutionMeta.Material)
				return;

			if((int)UserDataManager.Instance.GameMoney < evolutionMeta.Gold){
				UIManager.Instance.Create<UIPopup>(null).Init(UIPopup.PopupStyle.CommonOk).SetText(0, Enums.TextCategory.System, 4);
				return;
			}

			buttonCorver.gameObject.SetActive(true);
			
			Message.Module.Port.EvolutionEx request =  new Message.Module.Port.EvolutionEx();
			request.Type = Schema.Enums.CharType.Type.PIRATE;
			request.UID = curCoinData.schemadata.UID;

			foreach(PirateEvolutionSlot_New slot in selectedSlotList){
				request.Materials.Add(slot.Data.schemadata.UID);
			}

			Galrolio.Network.Write(request, true);
		}

		/// <summary>
		/// Static hook that does nothing unless the panel is open; otherwise it starts the
		/// completion sequence on that instance.
		/// </summary>
		public static void OnReciveMsg(){
			PirateEvolutionPanel_New panel;
			if (!UIManager.Instance.TryGetPanel<PirateEvolutionPanel_New>(out panel)){
				return;
			}
			panel.StartCoroutine(panel.CompleteCoroutine());
		}

		/// <summary>
		/// The used slots are torn down before the effects, the same way as in RefreshUI, so the
		/// consumed coins disappear while the hammer plays.
		/// </summary>
		public IEnumerator CompleteCoroutine(){
			completed = true;

			selectedSlotList.Clear();
			selectCountImgText.SetNum(0);

			for(int i = 0; i < slotList.Count; ++i){
				PirateEvolutionSlot_New slotInfo = slotList[i];
				if(slotInfo == null)
					continue;

				if(slotInfo.IsSelected){
					selecterList.Add(slotInfo.selecter);
					slotInfo.selecter.gameObject.SetActive(false);
				}
				
				Destroy(slotInfo.gameObject);
			}

			slotList.Clear();

			Effect.BaseEffect.CreateEffectFromPrefab ("effect.unity3d", "Effect_Promotion_Hammer", effectPos, effectPos);

			yield return new WaitForSeconds (0.3f);

			ShackPanel ();

			yield return new WaitForSeconds (0.6f);

			// evolutionMeta still holds the row from before this refresh. Rank 1 to 6 plays
			// Employment_2 to Employment_7, one number higher, and other ranks play nothing.
			switch(evolutionMeta.Rank){
			case 1 :
				Effect.BaseEffect.CreateEffectFromPrefab ("effect.unity3d", "Effect_Promotion_Employment_2", slotParent.gameObject, slotParent.gameObject);
				break;
			case 2 :
				Effect.BaseEffect.CreateEffectFromPrefab ("effect.unity3d", "Effect_Promotion_Employment_3", slotParent.gameObject, slotParent.gameObject);
				break;
			case 3 :
				Effect.BaseEffect.CreateEffectFromPrefab ("effect.unity3d", "Effect_Promotion_Employment_4", slotParent.gameObject, slotParent.gameObject);
				break;
			case 4 :
				Effect.BaseEffect.CreateEffectFromPrefab ("effect.unity3d", "Effect_Promotion_Employment_5", slotParent.gameObject, slotParent.gameObject);
				break;
			case 5 :
				Effect.BaseEffect.CreateEffectFromPrefab ("effect.unity3d", "Effect_Promotion_Employment_6", slotParent.gameObject, slotParent.gameObject);
				break;
			case 6 :
				Effect.BaseEffect.CreateEffectFromPrefab ("effect.unity3d", "Effect_Promotion_Employment_7", slotParent.gameObject, slotParent.gameObject);
				break;
			}

			// Candidates are gathered again from the management panel. RefreshUI empties the
			// selection, so the button ends gray unless the requirement is zero.
			materialList = GetMaterialList(curCoinData);
			RefreshUI();
			buttonCorver.gameObject.SetActive(false);

			if(evolutionMeta != null && selectedSlotList.Count == evolutionMeta.Material)
			{
				buttonImage.material = null;
			}
			else
			{
				buttonImage.material = grayScale;
			}
		}

		public void ShackPanel()
		{
			oscillationTime = 0.8f;
			shakePower = 120f;
		}
		
		/// <summary>
		/// The offset range is the remaining time squared times shakePower. Just after ShackPanel
		/// that is 0.8 squared times 120, or 76.8, so the board jumps within ±38.4 and settles as
		/// time runs out.
		/// </summary>
		private void UpdateShake()
		{
			if(oscillationTime > 0) 
			{
				oscillationTime -= Time.deltaTime;
				float damper = oscillationTime * oscillationTime * shakePower;
				
				// 진동
				float x = UnityEngine.Random.Range(-damper * 0.5f, damper * 0.5f);
				float y = UnityEngine.Random.Range(-damper * 0.5f, damper * 0.5f);

				if(shakeBord != null)
					shakeBord.localPosition = new Vector3(x, y, 0);
			} 
			else if(shakeBord != null)
			{					
				shakeBord.localPosition = new Vector3(0, 0, 0); 
			}
		}

		public void OnClickNeedMaterial()
		{
			ShowNeedMaterialPopup(evolutionMeta, slotList.Count);
		}

		public void OnClickClose()
		{
			Close();
		}

		/// <summary>
		/// Returns the management panel to its pirate list state before hiding this panel.
		/// </summary>
		void Close()
		{
			UIManager.Instance.Get<global::UI.PiratesManage.PiratesManagePanel>().ChangeState (typeof(global::UI.PiratesManage.PirateListState), null, true);
			UIManager.Instance.Hide<PirateEvolutionPanel_New>();
		}

		public static bool HaveMaterial(Data.Card pirateData)
		{
			List<Data.Card> materialList = GetMaterialList(pirateData);
			return HaveMaterial(pirateData, materialList);
		}

		/// <summary>
		/// Returns true only with at least Material candidates and at least Gold money. Any
		/// shortfall opens the need-material popup before returning false, and a missing table row
		/// opens an error popup instead.
		/// </summary>
		public static bool HaveMaterial(Data.Card pirateData, List<Data.Card> materialList)
		{
			Metadata.Evolution metadata = TableDataManager.GetMetadata<Metadata.Evolution>(pirateData.Rank.Grade);
			if(metadata == null){
				UIManager.Instance.Create<UIPopup>(null).Init(UIPopup.PopupStyle.CommonOk).SetText(0, Enums.TextCategory.System, 121);
				return false;
			}

			if(materialList.Count >= metadata.Material && (int)UserDataManager.Instance.GameMoney >= metadata.Gold){
				return true;
			}
			
			ShowNeedMaterialPopup(metadata, materialList.Count);

			return false;
		}

		/// <summary>
		/// Row 0 shows the material count against the requirement, labelled by a table text with
		/// the rank substituted in. Row 1 shows current gold against the cost. If the label text is
		/// missing, the popup is destroyed instead.
		/// </summary>
		public static void ShowNeedMaterialPopup(Metadata.Evolution evolutionMeta, int haveCoin)
		{
			UIPopup popup = UIManager.Instance.Create<UIPopup>(null);
			Popup.NeedMaterial needMaterial = popup.Init(UIPopup.PopupStyle.NeedMaterial) as Popup.NeedMaterial;
			if(needMaterial == null){
				return;
			}

			Metadata.Text textData = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 634));
			if(textData == null){
				Destroy(popup.gameObject);
				return;
			}
			needMaterial.SetText(0, Enums.TextCategory.System, 639);
			needMaterial.SetPrice(0, textData.GetSubstituteText(evolutionMeta.Rank), haveCoin, evolutionMeta.Material);
			needMaterial.SetPrice(1, Enums.Common.Currency.Gold, (int)UserDataManager.Instance.GameMoney, evolutionMeta.Gold);
		}

		/// <summary>
		/// Candidates are acquired pirates that share this card's grade, are not this exact card,
		/// and are neither boarded or preset nor marked favorite. Returns null, not an empty list,
		/// when the management panel or its slot list is missing.
		/// </summary>
		public static List<Data.Card> GetMaterialList(Data.Card pirateData)
		{
			global::UI.PiratesManage.PiratesManagePanel manage = null;
			List<Data.Card> newMaterialList = new List<Data.Card>();

			manage = UIManager.Instance.Get<global::UI.PiratesManage.PiratesManagePanel>();
			if(manage == null){	return null;}

			List<global::UI.PiratesManage.UIPiratesManagePirateSlot> slot = manage.rightCharacterListTap.AcquireSlots;
			if(slot == null){ return null;}

			for(int i = 0; i < slot.Count; ++i){
				if(slot[i].Data == pirateData)
					continue;

				if(slot[i].isBoardedOrPreseted)
					continue;

				if(slot[i].Data.Rank.Grade != pirateData.Rank.Grade)
					continue;

				if(slot[i].Data.schemadata.Favorite)
					continue;

				newMaterialList.Add(slot[i].Data);
			}
			
			return newMaterialList;
		}

        public void OnClickResourceShop()
        {
            PirateCoinShopPanel panel = UIManager.Instance.Show<PirateCoinShopPanel>();
            panel.InitNormalShop(1, 1);
        }
    }
}
