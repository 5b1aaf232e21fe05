/*
 * Draws a non-character item as a coin. RefreshUI sets rank border and rank slot sprites and a
 * type icon, then picks one bottom display by card type: a piece counter colored by whether enough
 * are owned, an item level, a held count, a currency amount, or none. The main art is drawn only
 * once the item counts as loaded; until then an invisible sprite is used, and LoadAsset marks it
 * loaded and draws the art. UIOff and UIOn gray out and restore the images, and the click handler
 * opens SimpleCardInfoPanel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    [UIManager.UIAtt("UICoinItem")]
    public class UICoinItem : UI
    {
        [SerializeField] private Material offMaterial = null;
        /// <summary>
        /// Every rank-indexed array is read at GetRank() minus 1, so rank 1 maps to element 0.
        /// </summary>
        [SerializeField] private Sprite[] rankBordSprites = null;
        [SerializeField] private Sprite[] weaponTypeSprites = null;
        [SerializeField] private Sprite[] cardTypeSprites = null;
        [SerializeField] private Sprite[] rankLvSlotSprites = null;
        [SerializeField] private Sprite[] pieceBordSprits = null;

        [SerializeField] private Image rankBordImage = null;
        [SerializeField] private Image itemTypeImage = null;
        [SerializeField] public Image image = null;

        [SerializeField] private Image rankLvSlotImage = null;

        [SerializeField] private Image pieceBordImage = null;
        [SerializeField] private UIImageText pieceCounter = null;
        [SerializeField] private UIImageText pieceComplete = null;

        [SerializeField] private UIImageText levelImageText = null;

        [SerializeField] private Image cntBordImage = null;
        [SerializeField] private UIImageText countImageText = null;


        private Data.TrainingSlot trainingSlotData;

        public Data.Item Data;
        public Metadata.Card Metadata;
        public Schema.Data.Character Schemadata;
        public bool IsUserData;

        /// <summary>
        /// While false, RefreshUI draws the invisible placeholder instead of the item art; PostLoad
        /// sets it true.
        /// </summary>
        private bool isLoaded;

        public void Init(Data.Item data, bool isLoaded = true)
        {
            this.Data = data;
            if (this.Data != null)
            {
                this.Metadata = this.Data.metadata;
                this.Schemadata = this.Data.schemadata;
            }

            this.isLoaded = isLoaded;

            // Redraws at once, so Init with isLoaded false shows the placeholder until LoadAsset
            // runs.
            RefreshUI();
        }

        public void LoadAsset()
        {
            PostLoad();
        }

        private void PostLoad()
        {
            this.isLoaded = true;

            // Piece items whose card type is 0 show character art and all others weapon art;
            // RefreshUI applies the same rule.
            if(this.Data.pieceMetadata != null && this.Metadata.CharType == 0)
            {
                this.image.sprite = this.Data.metadata.GetCharacterSpriteAsset();
            }
            else
            {
                this.image.sprite = this.Data.metadata.GetWeaponSpriteAsset();
            }
        }

        public void SetTrainingData(Data.TrainingSlot data)
        {
            this.trainingSlotData = data;
        }

        public override void RefreshUI()
        {
            Metadata.Card metadata = this.Data.metadata;

            this.rankLvSlotImage.sprite = this.rankLvSlotSprites[this.Data.GetRank() - 1];
            this.rankBordImage.sprite = this.rankBordSprites[this.Data.GetRank() - 1];

            // Weapon, Pirate and Skin cards use the class icon; other types index cardTypeSprites
            // by their type value, logging an error and keeping the previous icon when the array
            // is too short.
            if (this.Metadata.CharType == Enums.CardMeta.CardType.Weapon || this.Metadata.CharType == Enums.CardMeta.CardType.Pirate || this.Metadata.CharType == Enums.CardMeta.CardType.Skin)
            {
                this.itemTypeImage.sprite = this.weaponTypeSprites[(int)this.Metadata.Class];
            }
            else
            {
                if (this.cardTypeSprites.Length > (int)metadata.CharType)
                {
                    this.itemTypeImage.sprite = this.cardTypeSprites[(int)metadata.CharType];
                }
                else
                {
                    Util.Debug.LogError("ItemCoin Have Not " + metadata.CharType + " Type Icon");
                }
            }


            // Piece data takes precedence over the type branches below: a piece item shows the
            // counter whatever its type.
            if (this.Data.pieceMetadata != null)
            {
                this.pieceBordImage.gameObject.SetActive(true);
                this.levelImageText.gameObject.SetActive(false);
                this.cntBordImage.gameObject.SetActive(false);

                this.pieceCounter.SetNum(Schemadata.Count);
                this.pieceComplete.SetNum(this.Data.pieceMetadata.Cost);

                // Green once owned pieces reach the cost, such as 10 of 10; red at 9 of 10.
                if(Schemadata.Count >= this.Data.pieceMetadata.Cost)
                {
                    this.pieceCounter.SetColor(Color.green);
                }
                else
                {
                    this.pieceCounter.SetColor(Color.red);
                }

                Sprite s = this.pieceBordSprits[this.Data.GetRank() - 1];

                if (s == null)
                {
                    s = ResourceManagerNew.Instance.UnvisibleEmptyImage;
                }
                this.pieceBordImage.sprite = s;
            }
            else if (metadata.CharType == Enums.CardMeta.CardType.Weapon
                  || metadata.CharType == Enums.CardMeta.CardType.Armor
                  || metadata.CharType == Enums.CardMeta.CardType.Accessory)
            {
                this.cntBordImage.gameObject.SetActive(false);
                this.pieceBordImage.gameObject.SetActive(false);
                // A level of 0 hides the level text, though the number is still set.
                levelImageText.gameObject.SetActive(this.Data.GetLevel() != 0);
                levelImageText.SetNum(this.Data.GetLevel());
            }
            else if(metadata.CharType == Enums.CardMeta.CardType.Exp
                 || metadata.CharType == Enums.CardMeta.CardType.SkillBook
                 || metadata.CharType == Enums.CardMeta.CardType.Scroll
                 || metadata.CharType == Enums.CardMeta.CardType.RandomBox)
            {
                // Consumables show the held count from schemadata on a rank board taken from
                // pieceBordSprits.
                this.pieceBordImage.gameObject.SetActive(false);
                this.levelImageText.gameObject.SetActive(false);

                this.cntBordImage.gameObject.SetActive(true);

                Sprite s = this.pieceBordSprits[this.Data.GetRank() - 1];

                if (s == null)
                {
                    s = ResourceManagerNew.Instance.UnvisibleEmptyImage;
                }
                this.cntBordImage.sprite = s;

                this.countImageText.SetNum(this.Data.schemadata.Count);
            }
            else if(metadata.CharType == Enums.CardMeta.CardType.Cash
                || metadata.CharType == Enums.CardMeta.CardType.Gold
                || metadata.CharType == Enums.CardMeta.CardType.MagicBeer
                || metadata.CharType == Enums.CardMeta.CardType.Rudder)
            {
                // Currency types show the metadata Cost as the amount instead of a held count.
                this.pieceBordImage.gameObject.SetActive(false);
                this.levelImageText.gameObject.SetActive(false);

                this.cntBordImage.gameObject.SetActive(true);


                Sprite s = this.pieceBordSprits[this.Data.GetRank() - 1];

                if (s == null)
                {
                    s = ResourceManagerNew.Instance.UnvisibleEmptyImage;
                }
                this.cntBordImage.sprite = s;
                this.countImageText.SetNum(this.Data.metadata.Cost);
            }
            else
            {
                // Any other type shows none of the three overlays.
                this.pieceBordImage.gameObject.SetActive(false);
                this.levelImageText.gameObject.SetActive(false);

                this.cntBordImage.gameObject.SetActive(false);
            }

            // Same art rule as PostLoad.
            if(isLoaded)
            {
                if (this.Data.pieceMetadata != null && this.Metadata.CharType == 0)
                {
                    this.image.sprite = this.Data.metadata.GetCharacterSpriteAsset();
                }
                else
                {
                    this.image.sprite = this.Data.metadata.GetWeaponSpriteAsset();
                }
            }
            else
            {
                this.image.sprite = ResourceManagerNew.Instance.UnvisibleEmptyImage;
            }
        }

        public void UIOff()
        {
            // Mask images are skipped; the rest get offMaterial and a 0.7 gray tint, which UIOn
            // undoes with the default material and white.
            Image[] images = this.transform.GetComponentsInChildren<Image>();

            foreach (var i in images)
            {
                if (i.GetComponent<Mask>() != null)
                {
                    continue;
                }

                i.material = offMaterial;
                i.color = new Color(0.7f, 0.7f, 0.7f);
            }
        }

        public void UIOn()
        {
            Image[] images = this.transform.GetComponentsInChildren<Image>();

            foreach (var i in images)
            {
                if (i.GetComponent<Mask>() != null)
                {
                    continue;
                }

                i.material = null;
                i.color = new Color(1, 1, 1);
            }
        }

        /// <summary>
        /// Unlike UICoin2D, this only refreshes the slot's data and shows no level from it.
        /// </summary>
        void Update()
        {
            if (this.trainingSlotData == null)
            {
                return;
            }

            this.trainingSlotData.RefreshCharacterData();
        }

        public void OnClickInformation()
        {
            SimpleCardInfoPanel panel = UIManager.Instance.Show<SimpleCardInfoPanel>();
            panel.Init(this.Data, SimpleCardInfoPanel.CloseTypeEnum.All, SimpleCardInfoPanel.PosType.Center);
        }
    }
}
