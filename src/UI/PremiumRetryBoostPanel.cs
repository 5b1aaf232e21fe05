/*
 * Shows the coins of a premium pack as a grid, plus one separately displayed chosen card, and lets
 * the player ask for a retry boost. Init first builds the chosen card through CreateSeletedCard,
 * then creates one UICoin2D per id in GlobalSave.Instance.listPremiumPack, each under the listPos
 * slot with the same index. A coin is selectable when GlobalSave.Instance.listRetryBoost holds an
 * entry for its card with UID 0. The number of UID-0 entries fills the status text and decides
 * whether the Onebtn or Twobtn group is shown. OnRetryBoost sends a RetryBoost message behind a
 * wait panel. OpenEffect hides the chosen card behind CoinBack while an effect plays, and the
 * effect's event-time callback shows the card again.
 */
namespace UI
{
    using Effect;
    using Enums;
    using Message;
    using Message.Module.Shop;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    [UIManager.UIAtt("PremiumRetryBoostPanel")]
    public class PremiumRetryBoostPanel : UI, EffectEventReceiver
    {
        /// <summary>
        /// Parent slots for the grid coins, indexed by the coin's position in listPremiumPack.
        /// </summary>
        [SerializeField]
        private GameObject[] listPos;

        [SerializeField]
        private Text text;

        [SerializeField]
        private GameObject Onebtn;

        [SerializeField]
        private GameObject Twobtn;

        [SerializeField]
        private Material grayScale;

        /// <summary>
        /// Instantiated under each selectable coin as a marker, centred and scaled to 0.75.
        /// </summary>
        [SerializeField]
        private GameObject SelecterPrefab;

        [SerializeField]
        private GameObject SelectedRewardPos;

        /// <summary>
        /// Shown only while an opening effect plays. OnEffectReachedEventTime and Init hide it.
        /// </summary>
        [SerializeField]
        private GameObject CoinBack;

        [SerializeField]
        private Text priceText;

        /// <summary>
        /// The single chosen card. CreateSeletedCard destroys it and creates a new one on each
        /// call.
        /// </summary>
        private UICoin2D SelectedReward;

        /// <summary>
        /// Coins built by Init. CreateSeletedCard searches them to hide the coin of the chosen
        /// card.
        /// </summary>
        private List<UICoin2D> listCoin = new List<UICoin2D>();

        private List<GameObject> listSelect = new List<GameObject>();

        public override bool IsStackable()
        {
            return true;
        }

        /// <summary>
        /// Escape takes the same animated close path as the close button.
        /// </summary>
        public override void OnClickEscape()
        {
            this.OnClickClose();
        }

        public void OnClickClose()
        {
            // The panel is hidden only when SyncAnimation invokes Close at the end of the
            // animation.
            SyncAnimation.OnCloseAnim(base.gameObject, new SyncAnimation.CloseEvent(this.Close));
        }

        private void Close()
        {
            UIManager.Instance.Hide<PremiumRetryBoostPanel>();
        }

        public void OnRetryBoost()
        {
            // The wait panel is shown before the request is written. The message is sent with no
            // fields set.
            UIManager.Instance.Show<NetworkPreWaitPanel>();
            Message.Module.Shop.RetryBoost boost = new Message.Module.Shop.RetryBoost();
            Galrolio.Network.Write<Message.Module.Shop.RetryBoost>(boost, true);
        }

        /// <summary>
        /// Replaces the chosen card and hides its coin in the grid. It then recounts the UID-0
        /// retry entries, refreshes the text and switches to the single-button group once none
        /// remain. When some remain, it leaves the buttons as they are.
        /// </summary>
        public void CreateSeletedCard(Data.Card card)
        {
            if (this.SelectedReward != null)
            {
                // Destroys the previous chosen card, so at most one exists under
                // SelectedRewardPos.
                Object.Destroy(this.SelectedReward.gameObject);
            }
            this.SelectedReward = UIManager.Instance.Create<UICoin2D>(this.SelectedRewardPos.transform);
            this.SelectedReward.Init(card, true);
            this.SelectedReward.LoadAsset();
            // Matching is by metadata Id, so every grid coin with the same Id as the card is
            // hidden.
            for (int i = 0; i < this.listCoin.Count; i++)
            {
                if (this.listCoin[i].Data.metadata.Id == card.metadata.Id)
                {
                    this.listCoin[i].gameObject.SetActive(false);
                }
            }
            // Example: three retry entries with UIDs 0, 0 and 5 give a count of 2, which is passed
            // to the text's substitution.
            int remainingCount = 0;
            foreach (Schema.Data.RetryBoost boost in GlobalSave.Instance.listRetryBoost)
            {
                if (boost.UID == 0)
                {
                    remainingCount++;
                }
            }
            this.text.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(TextCategory.System, 0x217)).GetSubstituteText(remainingCount);
            // When the count reaches zero, only Onebtn stays visible.
            if (remainingCount == 0)
            {
                this.Onebtn.SetActive(true);
                this.Twobtn.SetActive(false);
            }
        }

        /// <summary>
        /// Needs SelectedReward to exist already, so CreateSeletedCard or Init must have run first.
        /// The panel is passed as the effect's receiver, so its callbacks below fire.
        /// </summary>
        public void OpenEffect(BaseEffect fx)
        {
            this.SelectedReward.gameObject.SetActive(false);
            this.CoinBack.SetActive(true);
            BaseEffect.CreateEffectFromPrefab(fx.gameObject, this.SelectedRewardPos, this.SelectedRewardPos, this, null);
        }

        /// <summary>
        /// CreateSeletedCard runs before any coin is added to listCoin on this call, so its hiding
        /// step only sees coins from earlier Init calls. With an empty listRetryBoost the method
        /// returns early, and the price, buttons and grid stay untouched.
        /// </summary>
        public void Init(Data.Card card)
        {
            this.CreateSeletedCard(card);
            this.CoinBack.SetActive(false);
            if (GlobalSave.Instance.listRetryBoost.Count <= 0)
            {
                return;
            }
            this.priceText.text = Config.Boost.Retry.ToString();
            // These lines run after CreateSeletedCard and override its button choice whenever the
            // list is not empty.
            this.Onebtn.SetActive(false);
            this.Twobtn.SetActive(true);
            int remainingCount = 0;
            foreach (Schema.Data.RetryBoost boost in GlobalSave.Instance.listRetryBoost)
            {
                if (boost.UID == 0)
                {
                    remainingCount++;
                }
            }
            this.text.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(TextCategory.System, 0x217)).GetSubstituteText(remainingCount);
            int index = 0;
            foreach (int cardId in GlobalSave.Instance.listPremiumPack)
            {
                // The check runs before each coin is created, so coins are made only for indices 0
                // to 10, at most 11.
                if (index > 10)
                {
                    return;
                }
                // True when any retry entry names this card id and still has UID 0.
                bool isSelectable = false;
                foreach (Schema.Data.RetryBoost retryBoost in GlobalSave.Instance.listRetryBoost)
                {
                    if ((retryBoost.Card == cardId) && (retryBoost.UID == 0))
                    {
                        isSelectable = true;
                    }
                }
                UICoin2D item = UIManager.Instance.Create<UICoin2D>(this.listPos[index].transform);
                Data.Card coinCard = Data.Card.GenerateDataWithSchemaData(cardId, 1, 0);
                item.Init(coinCard, true);
                item.LoadAsset();
                this.listCoin.Add(item);
                // Selectable coins get a Button that opens their information and a marker overlay.
                // The others are switched off through UIOff.
                if (isSelectable)
                {
                    Button button = item.gameObject.AddComponent<Button>();
                    button.onClick.AddListener(new UnityAction(item.OnClickInformation));
                    GameObject selecter = Object.Instantiate<GameObject>(this.SelecterPrefab);
                    selecter.transform.SetParent(item.gameObject.transform);
                    selecter.transform.localPosition = Vector3.zero;
                    selecter.transform.localScale = Vector3.one * 0.75f;
                    selecter.SetActive(true);
                }
                else
                {
                    item.UIOff();
                }
                index += 1;
            }
        }

        public void OnEffectReachedTargetObject(BaseEffect effect, GameObject targer)
        {
        }

        public void OnEffectReachedEventTime(BaseEffect effect, int eventIndex, BaseEffect.TimeEvent timeEvent = null)
        {
            // Unity's overloaded equality reports a destroyed panel as null, so a late callback
            // after destruction returns here.
            if (this == null)
            {
                return;
            }
            this.CoinBack.SetActive(false);
            this.SelectedReward.gameObject.SetActive(true);
        }

        public void OnEffectStarted(BaseEffect effect)
        {
        }

        public void OnEffectFinished(BaseEffect effect)
        {
        }

        public bool IsNull()
        {
            return (this == null);
        }
    }
}
