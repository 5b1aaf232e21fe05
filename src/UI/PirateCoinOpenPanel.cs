/*
 * Reveals a batch of newly granted pirate cards and items as coins on a board, with grade-based
 * effects and an optional premium retry for the last coin. Init turns the schema list into
 * CardList, picks a slot layout, builds the effect pools and then calls OnLoad, which creates one
 * hidden coin per entry. Coins appear in one of two ways: OnOpenCard plays an effect, and its
 * event callback reveals the coin and hides the slot, or OnPremiumLoad activates the coin
 * directly. Only after every coin is open does OnClose add the results to the pirates management
 * panel and hide this panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Effect;

namespace UI
{
	[UIManager.UIAtt("PirateCoinOpenPanel")]
    public class PirateCoinOpenPanel : UI, EffectEventReceiver
    {
        /// <summary>
        /// Slot layouts, each a CoinPosList whose listCoinPos holds the slot objects; the last
        /// layout is the default and the premium layout.
        /// </summary>
        [SerializeField]
        private List<CoinPosList> listCoinPos = new List<CoinPosList>();
		[SerializeField]
		private GameObject OpenBtn = null;
        [SerializeField]
        private Util.TableText OpenBtnText = null;
        /// <summary>
        /// Layout in use for this batch; coin and effect indexes line up with its slot indexes.
        /// </summary>
        private CoinPosList SelectCoinPoslist = null;

        /// <summary>
        /// Holds a mix of Data.Card and Data.Item entries, in the same order as the coins in
        /// listCoin2D.
        /// </summary>
        public ArrayList CardList = new ArrayList();
        private List<GameObject> listCoin2D = new List<GameObject>();
		/// <summary>
		/// Becomes true once no unopened slot is left or AllOpen runs, and it switches OnClose from
		/// opening the coins to committing them.
		/// </summary>
		private bool isAllOpen = false;

        /// <summary>
        /// Reveal effects in flight, stored by coin index so the event callback can find which coin
        /// to show; there are ten slots.
        /// </summary>
        private BaseEffect[] listEffect = new BaseEffect[10];
        /// <summary>
        /// Stays null when Init is asked to open instantly, so the box branch of the event callback
        /// never matches.
        /// </summary>
        private BaseEffect BoxOpenEffect = null;
        [SerializeField]
        private BaseEffect PrefabBoxOpenEffect = null;
        [SerializeField]
        private BaseEffect PrefabBoxOpenEffect2 = null;
        [SerializeField]
        private GameObject CoinBord = null;
        [SerializeField]
        private GameObject RefreshBtn = null;
        /// <summary>
        /// Only one press aura exists at a time; Update clears this on mouse release so the next
        /// press can make a new one.
        /// </summary>
        private BaseEffect AuraEffect = null;


        [SerializeField]
        private List<BaseEffect> PrefabFX_Employment = new List<BaseEffect>();
        [SerializeField]
        private List<BaseEffect> PrefabFX_Coin_Aura = new List<BaseEffect>();
        /// <summary>
        /// Instances made from the prefab lists in Init, looked up by index from a card grade.
        /// </summary>
        private List<BaseEffect> FX_Employment = new List<BaseEffect>();
        private List<BaseEffect> FX_Coin_Aura = new List<BaseEffect>();

        [SerializeField]
        private GameObject PremiumBg = null;

        /// <summary>
        /// Set only by OnLoad; OnClose does nothing until it is true.
        /// </summary>
        private bool IsLoadComplete = false;

        private bool instantlyOpen = false;

        private bool isPremium = false;
        /// <summary>
        /// When set, the open button starts hidden and OnLoad opens every coin at once.
        /// </summary>
        private bool autoOpen = false;

        /// <summary>
        /// Read once by OnPremiumLoad to decide whether the replacement coin starts visible, then
        /// reset there.
        /// </summary>
        private bool directOpen = false;

        public override bool IsStackable()
        {
            return true;
        }

        /// <summary>
        /// Escape is ignored while the coin board is still hidden or the open button is not shown,
        /// so it cannot skip the box animation.
        /// </summary>
        public override void OnClickEscape()
        {
            if (CoinBord.activeSelf==false)
            {
                return;
            }

            if (OpenBtn.activeSelf == false)
            {
                return;
            }

            OnClose();
        }

        /// <summary>
        /// Index 6 and above selects the second box prefab, and anything lower selects the first;
        /// the choice only takes effect at the next Init that does not open instantly.
        /// </summary>
        public void SetBoxEffect(int index)
        {
            if (index >= 6)
            {
                BoxOpenEffect = PrefabBoxOpenEffect2;
            }
            else
            {
                BoxOpenEffect = PrefabBoxOpenEffect;
            }
        }


        /// <summary>
        /// Appends to CardList and to both effect pools instead of resetting them, and finishes by
        /// calling OnLoad in the same call.
        /// </summary>
        public void Init(List<Schema.Data.Character> schemaList, bool instantlyOpen = false, bool premium = false, bool autoOpen = false)
		{
            this.autoOpen = autoOpen;

            IsLoadComplete = false;

            this.instantlyOpen = instantlyOpen;
            if (instantlyOpen == true)
            {
                BoxOpenEffect = null;
            }
            else
            {
                // Uses the first box prefab if SetBoxEffect was not called, then registers this
                // panel so the box event can show CoinBord.
                if (BoxOpenEffect == null)
                {
                    SetBoxEffect(0);
                }
                BoxOpenEffect.gameObject.SetActive(true);
                BoxOpenEffect.SetReceiver(this);
            }

            // The board stays hidden until the box effect reaches its event time; with instant
            // open its current state is kept.
            if (instantlyOpen ==false)
            {
                CoinBord.SetActive(false);
            }
            SelectCoinPoslist = listCoinPos[listCoinPos.Count - 1];
            foreach (Schema.Data.Character schemadata in schemaList)
            {
                // Entries without card metadata are skipped, so CardList can hold fewer entries
                // than schemaList.
                Metadata.Card metadata = TableDataManager.GetMetadata<Metadata.Card>(schemadata.Id);
                if (metadata == null)
                    continue;

                var card = UserDataManager.Instance.AddCard(schemadata);
                // When AddCard gives nothing back, a standalone object is built from the inventory
                // type; a stackable item is cut to a count of 1. Any other inventory type leaves
                // card null, and that null is still added.
                if (card == null)
                {
					switch (metadata.Inventory)
					{
					case Enums.CardMeta.InventoryType.Pirate:
							card = Data.Card.GenerateDataWithSchemaData(schemadata.Id, 1);
							break;
					case Enums.CardMeta.InventoryType.Item:
							card = new Data.Item();
							(card as Data.Item).Init(schemadata);
                            if ((card as Data.Item).IsStackable())
                            {
                                (card as Data.Item).CopyInit(schemadata);
                                (card as Data.Item).schemadata.Count = 1;
                                (card as Data.Item).Refresh();
                            }
							break;
					}
                }
                CardList.Add(card);
            }

            if (premium == true)
            {
                SelectCoinPoslist = listCoinPos[listCoinPos.Count - 1];
                SelectCoinPoslist.gameObject.SetActive(true);
                InitPremium();
            }
            else
            {
                // Picks the first layout whose slot count equals the number of cards; for example,
                // 5 cards pick the first layout with exactly 5 slots. If none matches, the last
                // layout stays selected but is not activated here.
                foreach (CoinPosList iter in listCoinPos)
                {
                    if (CardList.Count == iter.listCoinPos.Count)
                    {
                        SelectCoinPoslist = iter;
                        SelectCoinPoslist.gameObject.SetActive(true);
                        break;
                    }
                }
            }

            // User character data is refreshed only when at least one schema entry came in.
            if(schemaList.Count != 0)
            {
                UserDataManager.Instance.OnRefreshCharacterData();
            }

            if (autoOpen == true)
            {
                OpenBtn.SetActive(false);
            }
            else
            {
                OpenBtn.SetActive(true);
            }
            ResourceManagerNew.Instance.Load(CardList);

           

            // Each prefab is copied once, hidden and parented to the panel; later lookups index
            // these copies by grade.
            foreach (var FX in PrefabFX_Employment)
            {
                var effect = GameObject.Instantiate<BaseEffect>(FX);
                effect.gameObject.SetActive(false);
                effect.transform.SetParent(this.transform, false);
                FX_Employment.Add(effect);
            }

            foreach (var FX in PrefabFX_Coin_Aura)
            {
                var effect = GameObject.Instantiate<BaseEffect>(FX);
                effect.gameObject.SetActive(false);
                effect.transform.SetParent(this.transform, false);
                FX_Coin_Aura.Add(effect);
            }

            this.OnLoad();
        }

        /// <summary>
        /// Shows the premium background, and the flag makes Update consider the refresh button.
        /// </summary>
        public void InitPremium()
        {
            PremiumBg.SetActive(true);
            isPremium = true;
        }

        public void RetriesList()
        {

        }

        /// <summary>
        /// Shows the retry panel for the last entry in CardList, which must not be empty.
        /// </summary>
        public void OnRefreshPremium()
        {
            int emptyIndex = CardList.Count;

            Data.Card SelectedCard = CardList[emptyIndex - 1] as Data.Card;
            var panel = UIManager.Instance.Show<PremiumRetryBoostPanel>();
            panel.Init(SelectedCard);
        }

        /// <summary>
        /// Replaces the last card: it removes the old one from user data and from CardList, then
        /// adds the new one. If the new card has no metadata, the method returns after the removal,
        /// so CardList ends one entry shorter.
        /// </summary>
        public void DoRefreshPremium(Schema.Data.Character newChar)
        {
            int emptyIndex = CardList.Count;

            Data.Card CardData = CardList[emptyIndex - 1] as Data.Card;

            UserDataManager.Instance.RemoveCharacter(CardData.schemadata.UID);
            CardList.Remove(CardList[emptyIndex - 1]);

            Metadata.Card metadata = TableDataManager.GetMetadata<Metadata.Card>(newChar.Id);
            if (metadata == null)
                return;

            var card = UserDataManager.Instance.AddCard(newChar);
            if (card == null)
            {
                switch (metadata.Inventory)
                {
                    case Enums.CardMeta.InventoryType.Pirate:
                        card = Data.Card.GenerateDataWithSchemaData(newChar.Id, 1);
                        break;
                    case Enums.CardMeta.InventoryType.Item:
                        card = new Data.Item();
                        (card as Data.Item).Init(newChar);
                        break;
                }
            }
            CardList.Add(card);
            // Makes OnPremiumLoad create the replacement coin already visible, since no reveal
            // effect runs for it.
            directOpen = true;

            ResourceManagerNew.Instance.Load(newChar);

            OnPremiumLoad();

            int Grade = 0;
            if (card is Data.Card)
            {
                Grade = (card as Data.Card).Rank.Grade;
            }
            if (card is Data.Item)
            {
                Grade = (card as Data.Item).GetRank();
            }

            // Grades 1 to 6 map to pool indexes 0 to 5, and any other grade uses index 5, so
            // FX_Employment needs at least six entries.
            Effect.BaseEffect EmploymentEffect = FX_Employment[0];
            switch (Grade)
            {
                case 1:
                    EmploymentEffect = FX_Employment[0];
                    break;
                case 2:
                    EmploymentEffect = FX_Employment[1];
                    break;
                case 3:
                    EmploymentEffect = FX_Employment[2];
                    break;
                case 4:
                    EmploymentEffect = FX_Employment[3];
                    break;
                case 5:
                    EmploymentEffect = FX_Employment[4];
                    break;
                case 6:
                    EmploymentEffect = FX_Employment[5];
                    break;
                default:
                    EmploymentEffect = FX_Employment[5];
                    break;
            }

            PremiumRetryBoostPanel panel;
            // The effect and the new card are shown on the retry panel only if that panel is still
            // open.
            if (UIManager.Instance.TryGetPanel<PremiumRetryBoostPanel>(out panel) == true)
            {
                panel.CreateSeletedCard(card as Data.Card);
                panel.OpenEffect(EmploymentEffect);
            }
        }

        /// <summary>
        /// An index beyond the coin list or pointing at a null coin is ignored.
        /// </summary>
        public void OnOpenCard(int index)
        {
            if (listCoin2D.Count <= index)
                return;

            if (listCoin2D[index] == null)
                return;

            // Only a coin still hidden gets a reveal: its slot button is removed so it cannot be
            // clicked again, and an effect runs from the board to the coin.
            if (listCoin2D[index].activeSelf == false)
            {
                Destroy(SelectCoinPoslist.listCoinPos[index].gameObject.GetComponent<Button>());

                int Grade = 0;
                if (CardList[index] is Data.Card)
                {
                    Grade = (CardList[index] as Data.Card).Rank.Grade;
                }
                if (CardList[index] is Data.Item)
                {
                    Grade = (CardList[index] as Data.Item).GetRank();
                }

                // Grades 1 to 4 map to indexes 0 to 3, and grade 5, 6 or any other value uses
                // index 4.
                Effect.BaseEffect EmploymentEffect = FX_Employment[0];
                switch (Grade)
                {
                    case 1:
                        EmploymentEffect = FX_Employment[0];
                        break;
                    case 2:
                        EmploymentEffect = FX_Employment[1];
                        break;
                    case 3:
                        EmploymentEffect = FX_Employment[2];
                        break;
                    case 4:
                        EmploymentEffect = FX_Employment[3];
                        break;
                    case 5:
                        EmploymentEffect = FX_Employment[4];
                        break;
                    case 6:
                        EmploymentEffect = FX_Employment[4];
                        break;
                    default:
                        EmploymentEffect = FX_Employment[4];
                        break;
                }

                BaseEffect effect1 = BaseEffect.CreateEffectFromPrefab(EmploymentEffect.gameObject, CoinBord, listCoin2D[index].gameObject, this);
                listEffect[index] = effect1;
            }


            // The slot at index is skipped because Destroy removes its Button only at the end of
            // the frame. Without the skip, opening the last slot would still count that slot as
            // closed. If any other slot still has a button, the open button stays as it is.
            isAllOpen = true;
            for (int i = 0; i < SelectCoinPoslist.listCoinPos.Count; i++)
            {
                if (i == index)
                    continue;
                if (SelectCoinPoslist.listCoinPos[i].gameObject.GetComponent<Button>() != null)
                {
                    isAllOpen = false;
                }
            }
            if (isAllOpen == true)
            {
                OpenBtn.SetActive(true);
                OpenBtnText.Init(Enums.TextCategory.System, 140);
            }
        }

        /// <summary>
        /// Swaps the last coin for a new one at the same world position and scale, so the upward
        /// offset given in OnLoad is kept. CardList must already end with the replacement card.
        /// </summary>
        public void OnPremiumLoad()
        {
            Vector3 coinPos = listCoin2D[listCoin2D.Count - 1].transform.position;
            Vector3 coinScale = listCoin2D[listCoin2D.Count - 1].transform.localScale;
            var coinObj = listCoin2D[listCoin2D.Count - 1];
            listCoin2D.Remove(coinObj);
            Destroy(coinObj);

            UICoin2D newCard = UIManager.Instance.Create<UICoin2D>();
            newCard.transform.SetParent(CoinBord.transform, false);
            newCard.transform.position = coinPos;
            newCard.transform.localScale = coinScale;
            newCard.Init(CardList[CardList.Count - 1] as Data.Card, true);
            Button newCardBtn = newCard.gameObject.AddComponent<Button>();
            newCardBtn.onClick.AddListener(newCard.OnClickInformation);
            newCard.gameObject.SetActive(directOpen);
            listCoin2D.Add(newCard.gameObject);

            directOpen = false;
        }

        /// <summary>
        /// Makes one hidden coin per CardList entry, placed at the matching slot of the selected
        /// layout and raised by 4.5 local units; its button opens the card information. The layout
        /// needs at least as many slots as CardList has entries.
        /// </summary>
        public void OnLoad()
        {
            IsLoadComplete = true;
            this.RefreshUI();
            listCoin2D.Clear();
            int idx = 0;
            foreach (var card in CardList)
            {
				if (card is Data.Card)
				{
					UICoin2D newCard = UIManager.Instance.Create<UICoin2D>();
					newCard.transform.SetParent(CoinBord.transform, false);
					newCard.transform.position = SelectCoinPoslist.listCoinPos[idx].transform.position;
					newCard.transform.localPosition += new Vector3(0, 4.5f, 0);
					newCard.transform.localScale = SelectCoinPoslist.listCoinPos[idx].transform.localScale;
					newCard.Init(card as Data.Card, true);
					Button newCardBtn = newCard.gameObject.AddComponent<Button>();
					newCardBtn.onClick.AddListener(newCard.OnClickInformation);
					newCard.gameObject.SetActive(false);
					listCoin2D.Add(newCard.gameObject);
				}
				if (card is Data.Item)
				{
					UICoinItem newCard = UIManager.Instance.Create<UICoinItem>();
					newCard.transform.SetParent(CoinBord.transform, false);
					newCard.transform.position = SelectCoinPoslist.listCoinPos[idx].transform.position;
					newCard.transform.localPosition += new Vector3(0, 4.5f, 0);
					newCard.transform.localScale = SelectCoinPoslist.listCoinPos[idx].transform.localScale;
                    // For a stackable item the coin shows a separate single-count copy, so the
                    // CardList entry itself is not changed.
                    Data.Item toItem = card as Data.Item;
                    if (toItem.IsStackable())
                    {
                        toItem = new Data.Item();
                        toItem.CopyInit((card as Data.Item).schemadata);
                        toItem.schemadata.Count = 1;
                    }
					newCard.Init(toItem, true);
					Button newCardBtn = newCard.gameObject.AddComponent<Button>();
					newCardBtn.onClick.AddListener(newCard.OnClickInformation);
					newCard.gameObject.SetActive(false);
					listCoin2D.Add(newCard.gameObject);
				}
                idx++;
            }

            // Auto open reveals every coin right after they are built.
            if (autoOpen == true)
            {
                AllOpen();
            }
            
        }

        public override void RefreshUI()
        {
            
        }
        /// <summary>
        /// The first call while coins are still closed only opens them all; a later call adds the
        /// results to the management panel, if it is open, and then hides this panel.
        /// </summary>
        public void OnClose()
        {
            if (isAllOpen == true)
            {
                if (IsLoadComplete)
                {
                    global::UI.PiratesManage.PiratesManagePanel panel = null;
                    UIManager.Instance.TryGetPanel<global::UI.PiratesManage.PiratesManagePanel>(out panel);
                    if (panel != null)
                    {
                        foreach (var card in CardList)
                        {
							if (card is Data.Card)
							{
								panel.rightCharacterListTap.AddSlot(card as Data.Card, false);
							}
							if (card is Data.Item)
							{
                                Data.Item item = card as Data.Item;
								// An item already in the item tab is refreshed by UID; it is added
								// only if no slot was refreshed and it is not a skin.
								if (!panel.rightItemListTap.RefreshSlot(item.schemadata.UID) &&
                                    item.metadata.CharType != Enums.CardMeta.CardType.Skin)
								{
									panel.rightItemListTap.AddSlot(item, false);
								}
							}
                        }

                    }
                    UIManager.Instance.Hide<PirateCoinOpenPanel>();
                }
            }
            else
            {
                AllOpen();
            }
            
        }

        /// <summary>
        /// OnOpenCard may leave isAllOpen false within the same frame because of the deferred
        /// button removal, so the flag and the button are set here directly.
        /// </summary>
        private void AllOpen()
        {
            for (int i = 0; i < listCoin2D.Count; i++)
            {
                OnOpenCard(i);
            }
            isAllOpen = true;
            OpenBtn.SetActive(true);
            OpenBtnText.Init(Enums.TextCategory.System, 140);
        }

        /// <summary>
        /// Grade 1 gets no aura; grades 2 to 5 map to indexes 0 to 3, and every other grade,
        /// including 0, maps to 3. The aura is parented to the pressed slot and aimed at it.
        /// </summary>
        public void OnPointDown(int index)
        {
            if (AuraEffect == null)
            {
                int Grade = 0;
                if (CardList[index] is Data.Card)
                {
                    Grade = (CardList[index] as Data.Card).Rank.Grade;
                }
                if (CardList[index] is Data.Item)
                {
                    Grade = (CardList[index] as Data.Item).GetRank();
                }

                Effect.BaseEffect AuraAura = FX_Coin_Aura[0];
                switch (Grade)
                {
                    case 1:
                        AuraAura = null;
                        break;
                    case 2:
                        AuraAura = FX_Coin_Aura[0];
                        break;
                    case 3:
                        AuraAura = FX_Coin_Aura[1];
                        break;
                    case 4:
                        AuraAura = FX_Coin_Aura[2];
                        break;
                    case 5:
                        AuraAura = FX_Coin_Aura[3];
                        break;
                    default:
                        AuraAura = FX_Coin_Aura[3];
                        break;
                }

                if (AuraAura == null)
                {
                    return;
                }

                AuraEffect = BaseEffect.CreateEffectFromPrefab(AuraAura.gameObject, SelectCoinPoslist.listCoinPos[index].gameObject, SelectCoinPoslist.listCoinPos[index].gameObject, this);
            }
        }

        /// <summary>
        /// On left mouse release, particle looping is turned off so the aura plays out and ends by
        /// itself, and the reference is dropped.
        /// </summary>
        private void Update()
        {
            if (Input.GetMouseButtonUp(0))
            {
                if (AuraEffect != null)
                {
                    var chilfds = AuraEffect.GetComponentsInChildren<ParticleSystem>();
                    foreach (var pair in chilfds)
                    {
                        pair.loop = false;
                    }
                    AuraEffect = null;
                }
            }

            // The refresh button is shown only for a premium batch that is fully open, and only
            // while some stored retry boost has UID 0; this is checked again every frame.
            if (isPremium == true && isAllOpen == true && GlobalSave.Instance.listRetryBoost.Count > 0)
            {
                bool isActive = false;
                foreach (Schema.Data.RetryBoost Boost in GlobalSave.Instance.listRetryBoost)
                {
                    if (Boost.UID == 0)
                    {
                        isActive = true;
                    }
                }

                RefreshBtn.SetActive(isActive);
            }
            else
            {
                RefreshBtn.SetActive(false);
            }
            
        }

        public void HideCoinBack()
        {
            SelectCoinPoslist.gameObject.SetActive(false);
        }

        public void ShowCoinBack()
        {
            SelectCoinPoslist.gameObject.SetActive(true);
        }

		#region EffectEventReceiver
        public void OnEffectReachedTargetObject( Effect.BaseEffect effect, GameObject targer ) 
        {
        }
        /// <summary>
        /// Unity's overloaded equality makes this true once the panel object is destroyed, so
        /// callbacks arriving after that do nothing.
        /// </summary>
        public void OnEffectReachedEventTime( Effect.BaseEffect effect, int eventIndex, Effect.BaseEffect.TimeEvent timeEvent = null ) 
        {
            if (this == null)
            {
                return;
            }
            if (BoxOpenEffect == effect)
            {
                CoinBord.SetActive(true);
                return;
            }

            // Finds the coin whose reveal effect fired, shows the coin, hides its slot and clears
            // the entry, so each effect reveals one coin once.
            for (int idx = 0; idx < 10; ++idx)
            {
                if (listEffect[idx] == effect)
                {
                    listCoin2D[idx].gameObject.SetActive(true);
                    SelectCoinPoslist.listCoinPos[idx].gameObject.SetActive(false);
                    listEffect[idx] = null;
                    break;
                }
            }
        }
        public void OnEffectStarted( Effect.BaseEffect effect ) {}
		public void OnEffectFinished( Effect.BaseEffect effect ) {}
		#endregion  

        /// <summary>
        /// Relies on Unity's overloaded equality, so this also returns true for a destroyed panel
        /// whose reference is still held.
        /// </summary>
        public bool IsNull()
        {
            return this == null;
        }
    }
}
