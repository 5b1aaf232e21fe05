/*
 * Draws a character card as a coin: grade sprite, class icon, character art (the skin card's art
 * when a skin is set), weapon art, and either the level or, for piece cards, owned pieces against
 * their cost. Init stores the card and its tables and redraws through RefreshUI, while LoadAsset
 * only reapplies the character art. UIOff and UIOn gray out and restore the images, and a training
 * slot given through SetTrainingData keeps the level updated every frame. The click handlers open
 * SimpleCardInfoPanel for the card.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace UI
{
    [UIManager.UIAtt("UICoin2D")]
    public class UICoin2D : UI
    {
        [SerializeField] private Color[] maskColors = null;
        [SerializeField] private Sprite[] weaponTypeSprits = null;
        [SerializeField] private Sprite[] pieceBordSprits = null;
        /// <summary>
        /// Indexed by grade minus 1, so grade 1 uses element 0.
        /// </summary>
        [SerializeField] private Sprite[] coinSprits = null;
        [SerializeField] private Material offMaterial = null;

        [SerializeField] private Image coinImage = null;
        [SerializeField] private RawImage maskImage = null;
        [SerializeField] private Image weaponTypeIamge = null;
        [SerializeField] public Image weaponImage = null;
        [SerializeField] public Image characterImage = null;
        [SerializeField] public UIImageText levelImageText = null;
        [SerializeField] private Image pieceBordImage = null;
        [SerializeField] private UIImageText pieceCounter = null;
        [SerializeField] private UIImageText pieceComplete = null;

        private Data.TrainingSlot trainingSlotData;

        public Data.Card Data;
        public Metadata.Card Metadata;
        public Schema.Data.Character Schemadata;
        public bool IsUserData;
        public bool IsLoaded;

        SpineObject spineCharcter = new SpineObject();

        public void InitGrade(int grade)
        {
            // Hides the level; RefreshUI shows it again for non-piece cards after calling this.
            levelImageText.gameObject.SetActive(false);

            Sprite s = coinSprits[grade - 1];

            // An empty array slot gets the shared invisible sprite.
            if (s == null)
            {
                s = ResourceManagerNew.Instance.UnvisibleEmptyImage;
            }

            this.coinImage.sprite = s;
        }

        public void Init(Data.Card data, bool isLoaded = true)
        {
            this.Data = data;
            this.Metadata = this.Data.metadata;
            this.Schemadata = this.Data.schemadata;

            this.IsLoaded = isLoaded;

            RefreshUI();
        }

        public void UIOff()
        {
            // By default GetComponentsInChildren returns this object's own Image plus those on
            // active children.
            Image[] images = this.transform.GetComponentsInChildren<Image>();

            foreach (var i in images)
            {
                // Images carrying a Mask keep their material and color.
                if (i.GetComponent<Mask>() != null)
                {
                    continue;
                }

                i.material = offMaterial;
                // Gray-out is offMaterial plus a 0.7 tint; UIOn resets to the default material and
                // white.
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

        public void LoadAsset()
        {
            // A nonzero Skin id selects that card's metadata, falling back to the card's own when
            // the id is not in the table; RefreshUI repeats the same lookup.
            var metadata = this.Data.metadata;

            if (this.Data.schemadata.Skin != 0)
            {
                metadata = TableDataManager.GetMetadata<Metadata.Card>(this.Data.schemadata.Skin);

                if (metadata == null)
                {
                    metadata = this.Data.metadata;
                }
            }

            this.characterImage.sprite = metadata.GetCharacterSpriteAsset();
        }

        public void UnLoadAsset()
        {
        }

        public void SetTrainingData(Data.TrainingSlot data)
        {
            this.trainingSlotData = data;
        }

        public override void RefreshUI()
        {
            Metadata.Card metadata = this.Data.metadata;

            this.InitGrade((int)this.Data.Rank.Grade);

            // The Class value indexes the sprite array directly.
            this.weaponTypeIamge.sprite = this.weaponTypeSprits[(int)this.Data.metadata.Class];

            Metadata.Card skinMetadata = this.Data.metadata;

            if (this.Data.schemadata.Skin != 0)
            {
                skinMetadata = TableDataManager.GetMetadata<Metadata.Card>(this.Data.schemadata.Skin);

                if (skinMetadata == null)
                {
                    skinMetadata = this.Data.metadata;
                }
            }

            // Missing art falls back to the invisible sprite.
            if(skinMetadata.GetCharacterSpriteAsset() != null)
            {
                characterImage.sprite = skinMetadata.GetCharacterSpriteAsset();
            }
            else
            {
                characterImage.sprite = ResourceManagerNew.Instance.UnvisibleEmptyImage;
            }

            if (this.Data.Weaphon != null)
            {
                this.weaponImage.sprite = this.Data.Weaphon.metadata.GetWeaponSpriteAsset();
            }
            else
            {
                this.weaponImage.sprite = ResourceManagerNew.Instance.UnvisibleEmptyImage;
            }


            // Cards without piece metadata show their level; piece cards show the owned count from
            // Schemadata against the table cost, on a board picked by grade.
            if (this.Data.pieceMetadata == null)
            {
                this.levelImageText.gameObject.SetActive(true);
                this.pieceBordImage.gameObject.SetActive(false);

                this.levelImageText.SetNum(this.Data.Level);
            }
            else
            {
                this.levelImageText.gameObject.SetActive(false);
                this.pieceBordImage.gameObject.SetActive(true);

                this.pieceCounter.SetNum(Schemadata.Count);
                this.pieceComplete.SetNum(this.Data.pieceMetadata.Cost);

                Sprite s = this.pieceBordSprits[this.Data.Rank.Grade - 1];

                if (s == null)
                {
                    s = ResourceManagerNew.Instance.UnvisibleEmptyImage;
                }
                this.pieceBordImage.sprite = s;
            }
        }

        void Update()
        {
            // Runs only for coins given a training slot: each frame refreshes the slot's temporary
            // character and shows its level, replacing the level RefreshUI set.
            if (trainingSlotData == null)
            {
                return;
            }

            this.trainingSlotData.RefreshCharacterData();

            this.levelImageText.SetNum(this.trainingSlotData.TempCharacterData.Level);
        }

        /// <summary>
        /// Uses InitClientPirate; the colosseum handler below uses the panel's plain Init with the
        /// same close and position options.
        /// </summary>
        public void OnClickInformation()
        {
            SimpleCardInfoPanel panel = UIManager.Instance.Show<SimpleCardInfoPanel>();
            panel.InitClientPirate(this.Data, SimpleCardInfoPanel.CloseTypeEnum.All, SimpleCardInfoPanel.PosType.Center);
        }

        public void OnClickInformationColosseum()
        {
            SimpleCardInfoPanel panel = UIManager.Instance.Show<SimpleCardInfoPanel>();
            panel.Init(this.Data, SimpleCardInfoPanel.CloseTypeEnum.All, SimpleCardInfoPanel.PosType.Center);
        }
    }
}
