/*
 * Shows a detail panel for one card: a crew member (pirate) or an item. The panel runs in one of
 * four modes, set by whichever Init overload is called. Every Init stores the data, close style
 * and position, then calls RefreshUI. RefreshUI arranges the frame, builds the name line and hands
 * off to the refresh method for the chosen mode. The opener can then call Activate* methods to
 * reveal optional action buttons. Their OnClick* handlers send network messages, open popups or
 * hand off to other panels and states, using the card data and the callPirateData target stored
 * earlier.
 */
#region

using UI.PiratesManage;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace UI
{
    /// <summary>
    /// UIManager creates, finds and hides this panel, as Hide and Close show. Its fields stay set
    /// across Init calls on the same instance unless an Init overwrites them.
    /// </summary>
    [UIManager.UIAtt("SimpleCardInfoPanel")]
    public class SimpleCardInfoPanel : global::UI.UI
    {
        /// <summary>
        /// Picks which of the background and closeButton objects RefreshUI activates. The mapping
        /// is in RefreshUI's switch, not in these names.
        /// </summary>
        public enum CloseTypeEnum
        {
            BackGround,
            CloseButton,
            All,
            Nothing
        }

        /// <summary>
        /// The display mode chosen by Init. RefreshUI switches on it to choose one of the four
        /// Refresh*UI methods and the info block to show.
        /// </summary>
        private enum InfoTypeEnum
        {
            /// <summary>
            /// Set by Init(Data.Card); shows equipment slots, equip stat deltas and all four skill
            /// kinds.
            /// </summary>
            SchemaPirate,
            /// <summary>
            /// Set by both InitClientPirate overloads; shows explanation text and the character and
            /// awake skills only.
            /// </summary>
            ClientPirate,
            /// <summary>
            /// Set by Init(Data.Item) when the item has piece metadata and its card type is Pirate;
            /// mixes the item's coin and text with a generated pirate's stats and skills.
            /// </summary>
            PiratePiece,
            /// <summary>
            /// Every other item, including pieces whose type is not Pirate.
            /// </summary>
            Item
        }

        /// <summary>
        /// Where RefreshUI reparents infoParent. Center has no case there, so infoParent keeps
        /// whatever parent it already has.
        /// </summary>
        public enum PosType
        {
            Center,
            Top,
            Right
        }

        /// <summary>
        /// Pirate shown in pirate modes, or generated from the item's metadata id in piece mode.
        /// Pirate Inits do not clear itemData, and item Init replaces this only for pirate pieces,
        /// so a value from an earlier Init can stay.
        /// </summary>
        public Data.Card pirateData;
        public Data.Item itemData;
        /// <summary>
        /// Always assigned by Init: the pirate's metadata in pirate modes, the item's metadata in
        /// item and piece modes. RefreshUI reads its Name, and ActivateCollectionReviveButton reads
        /// its Id.
        /// </summary>
        public Metadata.Card metadata;
        private InfoTypeEnum InfoType;

        [SerializeField] private Transform topParent;
        [SerializeField] private Transform rightParent;
        [SerializeField] private Transform infoParent;
        [SerializeField] private GameObject schemaPirateInfos;
        [SerializeField] private GameObject clientPirateInfos;
        [SerializeField] private GameObject itemInfos;

        [SerializeField] private Transform coinParent;

        [SerializeField] private Text nameText;

        [SerializeField] private UIImageText attackText;
        [SerializeField] private UIImageText healthText;
        [SerializeField] private UIImageText addedAttackText;
        [SerializeField] private UIImageText addedHealthText;

        /* SchemaInfo */
        [SerializeField] private SkillInfo schemaPirateSkill;
        [SerializeField] private SkillInfo schemaPirateAwakeSkill;
        [SerializeField] private SkillInfo schemaPirateWheaponSkill;
        [SerializeField] private SkillInfo schemaPirateBookSkill;

        [SerializeField] private ItemInfo schemaPirateWeaphon;
        [SerializeField] private ItemInfo schemaPirateArmor;
        [SerializeField] private ItemInfo schemaPirateAccessory;

        /*ClientInfo*/
        [SerializeField] private Text clientPirateExplainText;
        [SerializeField] private SkillInfo clientPirateSkill;
        [SerializeField] private SkillInfo clientPirateAwakeSkill;

        /*ItemInfo*/
        [SerializeField] private Text itemExplainText;

        [SerializeField] private Image itemPlusSpeedFieldImage;
        [SerializeField] private Image itemMinusSpeedFieldImage;
        [SerializeField] private Image itemPlusPushFieldImage;
        [SerializeField] private Image itemMinusPushFieldImage;
        [SerializeField] private Image itemPlusWeightFieldImage;
        [SerializeField] private Image itemMinusWeightFieldImage;
        [SerializeField] private SkillInfo itemSkill;

        /* Button */
        [SerializeField] private GameObject pieceAssembleButton;

        [SerializeField] private GameObject userItemUseButton;

        [SerializeField] private Image itemEvolutionButtonImage;
        [SerializeField] private GameObject enhanceButton;
        [SerializeField] private GameObject unEquipButton;

        [SerializeField] private GameObject sellButton;

        [SerializeField] private GameObject pirateItemUseButton;
        [SerializeField] private GameObject pirateItemEquipButton;

        [SerializeField] private GameObject collectionReviveButton;
        [SerializeField] private Image reviveCurrencyImage;
        /// <summary>
        /// Indexed by the currency id chosen in ActivateCollectionReviveButton (0 for gold, 1 for
        /// cash). It needs at least two entries, like currencySprites.
        /// </summary>
        [SerializeField] private Color[] currencyColors;
        [SerializeField] private Sprite[] currencySprites;
        [SerializeField] private Text reviveText;

        /* 프레임 */
        [SerializeField] private GameObject background;
        [SerializeField] private GameObject closeButton;

        /// <summary>
        /// Set only by ActivateAssembleButton. Once set, RefreshItemUI and RefreshPiratePieceUI
        /// recompute the assemble button's visibility on every refresh; nothing here resets it.
        /// </summary>
        private bool isAssembleButtonActived;
        private Spine.Unity.SkeletonAnimation mainSpineObject;
        /// <summary>
        /// Schema-mode coin, created once and reused on later refreshes. The other modes create a
        /// new coin under coinParent each time.
        /// </summary>
        private UICoin2D pirateCoin;
        private PosType posType;
        private CloseTypeEnum closeType;
        private SpineObject spineCharcter = new SpineObject();
        /// <summary>
        /// Target pirate for item use and equip. It is stored by ActivatePirateItemUseButton or
        /// ActivatePirateItemEquipButton and read by their click handlers, so one of those must run
        /// first.
        /// </summary>
        private Data.Card callPirateData;

        public override bool IsStackable()
        {
            return true;
        }

        /// <summary>
        /// Escape takes the same animated close path as the close button.
        /// </summary>
        public override void OnClickEscape()
        {
            OnClickClose();
        }

        /// <summary>
        /// Schema pirate mode. The card's own metadata becomes the panel metadata before RefreshUI
        /// builds the name from it.
        /// </summary>
        public void Init(Data.Card pirateData, CloseTypeEnum closeType = CloseTypeEnum.CloseButton,
            PosType posType = PosType.Center)
        {
            this.pirateData = pirateData;
            metadata = pirateData.metadata;
            this.closeType = closeType;
            InfoType = InfoTypeEnum.SchemaPirate;

            this.posType = posType;

            RefreshUI();
        }

        /// <summary>
        ///     클라이언트 함선원 정보 초기화
        /// </summary>
        public void InitClientPirate(Data.Card pirateData, CloseTypeEnum closeType = CloseTypeEnum.CloseButton,
            PosType posType = PosType.Center)
        {
            this.pirateData = pirateData;
            metadata = pirateData.metadata;
            this.closeType = closeType;
            InfoType = InfoTypeEnum.ClientPirate;

            this.posType = posType;

            RefreshUI();
        }

        /// <summary>
        ///     클라이언트 함선원 정보 초기화 (Image Crew)
        /// </summary>
        public void InitClientPirate(Metadata.Card pirateMetadata, CloseTypeEnum closeType = CloseTypeEnum.CloseButton,
            PosType posType = PosType.Center)
        {
            // Builds a Data.Card from the metadata id alone, so stats and skills come from
            // generated data rather than a card the user owns.
            pirateData = Data.Card.GenerateDataWithSchemaData(pirateMetadata.Id, 1, 0);
            metadata = pirateData.metadata;
            this.closeType = closeType;
            InfoType = InfoTypeEnum.ClientPirate;

            this.posType = posType;

            RefreshUI();
        }

        /// <summary>
        ///     아이템 정보 초기화
        /// </summary>
        public void Init(Data.Item itemData, CloseTypeEnum closeType = CloseTypeEnum.CloseButton,
            PosType posType = PosType.Center)
        {
            this.itemData = itemData;

            metadata = itemData.metadata;
            this.closeType = closeType;

            // Only a pirate piece gets a generated pirateData, because its refresh shows crew
            // stats and skills. Any other piece, or a plain item, uses Item mode.
            if (itemData.pieceMetadata != null && itemData.metadata.CharType == Enums.CardMeta.CardType.Pirate)
            {
                pirateData = Data.Card.GenerateDataWithSchemaData(metadata.Id, 1, 0);
                InfoType = InfoTypeEnum.PiratePiece;
            }
            else
            {
                InfoType = InfoTypeEnum.Item;
            }

            this.posType = posType;

            RefreshUI();
        }

        /// <summary>
        /// Destroys the held main spine object's GameObject if there is one and swaps in a fresh
        /// SpineObject. RefreshUI calls this before rebuilding each mode.
        /// </summary>
        public void Clear()
        {
            if (mainSpineObject != null)
                Destroy(mainSpineObject.gameObject);

            if (spineCharcter != null)
                spineCharcter = new SpineObject();
        }


        public override void RefreshUI()
        {
            // Reparenting passes false so infoParent keeps its local layout under the new parent.
            switch (posType)
            {
                case PosType.Top:
                    infoParent.SetParent(topParent, false);
                    break;
                case PosType.Right:
                    infoParent.SetParent(rightParent, false);
                    break;
            }
            // CloseButton leaves only the background active, BackGround leaves only the close
            // button active, All shows both and Nothing hides both.
            switch (closeType)
            {
                case CloseTypeEnum.All:
                    background.SetActive(true);
                    closeButton.SetActive(true);
                    break;
                case CloseTypeEnum.CloseButton:
                    background.SetActive(true);
                    closeButton.SetActive(false);
                    break;
                case CloseTypeEnum.BackGround:
                    background.SetActive(false);
                    closeButton.SetActive(true);
                    break;
                case CloseTypeEnum.Nothing:
                    background.SetActive(false);
                    closeButton.SetActive(false);
                    break;
            }

            Clear();
            // The name is reset before anything is appended, so repeated refreshes do not stack
            // text.
            if (metadata.Name == null)
            {
                nameText.text = string.Empty;
            }
            else
            {
                nameText.text = string.Empty;
                if (InfoType == InfoTypeEnum.Item)
                {
                    // Only Item mode shows the level prefix. For example, level 3 gives a coloured
                    // "+3" followed by a space and the localized name; level 0 shows the name
                    // alone.
                    if (itemData.GetLevel() > 0)
                    {
                        nameText.text += "<color=#BBFF00FF>+" + itemData.GetLevel() + "</color> ";
                    }
                }
                nameText.text += metadata.Name.GetText();
            }


            switch (InfoType)
            {
                case InfoTypeEnum.SchemaPirate:
                    RefreshSchemaPirateUI();
                    break;
                case InfoTypeEnum.ClientPirate:
                    RefreshClientPirateUI();
                    break;
                case InfoTypeEnum.Item:
                    RefreshItemUI();
                    break;
                case InfoTypeEnum.PiratePiece:
                    RefreshPiratePieceUI();
                    break;
            }
        }

        /// <summary>
        /// Uses the clientPirateInfos block. The coin and explanation come from itemData; attack,
        /// HP and skills come from the generated pirateData.
        /// </summary>
        private void RefreshPiratePieceUI()
        {
            schemaPirateInfos.SetActive(false);
            clientPirateInfos.SetActive(true);
            itemInfos.SetActive(false);
            
            
            var coin = UIManager.Instance.Create<UICoinItem>(coinParent);
            coin.Init(itemData, true);
            
            clientPirateExplainText.text = itemData.GetExplane();
            
            attackText.SetNum((int)pirateData.GetDisplayAttack());
            healthText.SetNum((int)pirateData.GetDisplayHP());

            addedAttackText.gameObject.SetActive(false);
            addedHealthText.gameObject.SetActive(false);

            // The third argument is true only when a character skill exists and the rank grade is
            // below 3. For example, grade 2 with a skill passes true, and grade 3 passes false.
            clientPirateSkill.Init(pirateData.GetCharacterSkill(), Enums.Skill.SkillSourceType.Character,
                pirateData.GetCharacterSkill() != null && pirateData.Rank.Grade < 3);
            clientPirateAwakeSkill.Init(pirateData.GetAwakeSkill(), Enums.Skill.SkillSourceType.Awake, true);

            #region temporal ak skill meta

            // Appends all five awake-skill metadata slots after the awake skill's Init.
            clientPirateAwakeSkill.AddAwakeMeta(pirateData.metadata.A_Skill0);
            clientPirateAwakeSkill.AddAwakeMeta(pirateData.metadata.A_Skill1);
            clientPirateAwakeSkill.AddAwakeMeta(pirateData.metadata.A_Skill2);
            clientPirateAwakeSkill.AddAwakeMeta(pirateData.metadata.A_Skill3);
            clientPirateAwakeSkill.AddAwakeMeta(pirateData.metadata.A_Skill4);

            #endregion

            // Shown only when the owned count reaches the piece cost. For example, a count of 8
            // against a cost of 10 hides it, and 10 shows it.
            if (isAssembleButtonActived)
            {
                pieceAssembleButton.SetActive(itemData.schemadata.Count >= itemData.pieceMetadata.Cost);
            }
        }

        private void RefreshItemUI()
        {
            schemaPirateInfos.SetActive(false);
            clientPirateInfos.SetActive(false);
            itemInfos.SetActive(true);

            // A new UICoinItem is created under coinParent on every call.
            var coin = UIManager.Instance.Create<UICoinItem>(coinParent);
            coin.Init(itemData, true);

            if (itemData.GetExplane() == null)
            {
                itemExplainText.text = string.Empty;
            }
            else
            {
                itemExplainText.text = itemData.GetExplane();
            }

            attackText.SetNum((int)itemData.GetDisplayAttack());
            healthText.SetNum((int)itemData.GetDisplayHP());

            addedAttackText.gameObject.SetActive(false);
            addedHealthText.gameObject.SetActive(false);

            // Only weapons and skill books pass their metadata skill. Every other type clears the
            // skill view with null and Unknown.
            if (itemData.metadata.CharType == Enums.CardMeta.CardType.Weapon)
            {
                itemSkill.Init(itemData.metadata.Skill, Enums.Skill.SkillSourceType.Weapon, false);
            }
            else if (itemData.metadata.CharType == Enums.CardMeta.CardType.SkillBook)
            {
                itemSkill.Init(itemData.metadata.Skill, Enums.Skill.SkillSourceType.SkillBook, false);
            }
            else
            {
                itemSkill.Init(null, Enums.Skill.SkillSourceType.Unknown, false);
            }

            // Each stat drives two bars by sign: a positive value fills the plus bar and clears
            // the minus bar, and any other value fills the minus bar with its negation. For
            // example, push -0.4 fills the minus bar to 0.4; push 0 leaves both bars empty. Unity
            // clamps fillAmount to 0–1.
            var push = itemData.GetDisplayPush();
            if (push > 0f)
            {
                itemPlusPushFieldImage.fillAmount = push;
                itemMinusPushFieldImage.fillAmount = 0f;
            }
            else
            {
                itemPlusPushFieldImage.fillAmount = 0f;
                itemMinusPushFieldImage.fillAmount = -push;
            }
            var speed = itemData.GetDisplaySpeed();
            if (speed > 0f)
            {
                itemPlusSpeedFieldImage.fillAmount = speed;
                itemMinusSpeedFieldImage.fillAmount = 0f;
            }
            else
            {
                itemPlusSpeedFieldImage.fillAmount = 0f;
                itemMinusSpeedFieldImage.fillAmount = -speed;
            }
            var weight = itemData.GetDisplayWeight();
            if (weight > 0f)
            {
                itemPlusWeightFieldImage.fillAmount = weight;
                itemMinusWeightFieldImage.fillAmount = 0f;
            }
            else
            {
                itemPlusWeightFieldImage.fillAmount = 0f;
                itemMinusWeightFieldImage.fillAmount = -weight;
            }


            // Items that are not pieces stop here, so the assemble button is only touched for
            // pieces.
            if (itemData.pieceMetadata == null)
                return;

            if (isAssembleButtonActived)
            {
                pieceAssembleButton.SetActive(itemData.schemadata.Count >= itemData.pieceMetadata.Cost);
            }
        }

        private void RefreshSchemaPirateUI()
        {
            schemaPirateInfos.SetActive(true);
            clientPirateInfos.SetActive(false);
            itemInfos.SetActive(false);

            // The coin is created only on the first schema refresh and re-initialized with the
            // current pirate afterwards.
            if (pirateCoin == null)
            {
                pirateCoin = UIManager.Instance.Create<UICoin2D>(coinParent);
            }
            pirateCoin.Init(pirateData, true);

            // The three slot views read the card's current equipment.
            schemaPirateWeaphon.Init(pirateData.Weaphon, null);
            schemaPirateArmor.Init(pirateData.Armor, null);
            schemaPirateAccessory.Init(pirateData.Accessory, null);


            attackText.SetNum((int)pirateData.GetDisplayAttack());
            healthText.SetNum((int)pirateData.GetDisplayHP());


            // A negative equipment attack bonus is shown in orange and a positive one in
            // yellow-green. Zero hides the label, but SetNum still runs, so the text is current if
            // the label is shown later.
            if (pirateData.GetDisplayEquipAttack() < 0)
            {
                addedAttackText.FontColor = new Color(1f, 0.396f, 0f);
                addedAttackText.gameObject.SetActive(true);
            }
            else if (pirateData.GetDisplayEquipAttack() > 0)
            {
                addedAttackText.FontColor = new Color(0.7372f, 1f, 0f);
                addedAttackText.gameObject.SetActive(true);
            }
            else
            {
                addedAttackText.gameObject.SetActive(false);
            }
            addedAttackText.SetNum((int)pirateData.GetDisplayEquipAttack());


            // The HP bonus follows the same sign rule and colours as the attack bonus.
            if (pirateData.GetDisplayEquipHP() < 0)
            {
                addedHealthText.FontColor = new Color(1f, 0.396f, 0f);
                addedHealthText.gameObject.SetActive(true);
            }
            else if (pirateData.GetDisplayEquipHP() > 0)
            {
                addedHealthText.FontColor = new Color(0.7372f, 1f, 0f);
                addedHealthText.gameObject.SetActive(true);
            }
            else
            {
                addedHealthText.gameObject.SetActive(false);
            }
            addedHealthText.SetNum((int)pirateData.GetDisplayEquipHP());

            schemaPirateSkill.Init(pirateData.GetCharacterSkill(), Enums.Skill.SkillSourceType.Character,
                pirateData.GetCharacterSkill() != null && pirateData.Rank.Grade < 3);

            var awakeSkill = pirateData.GetAwakeSkill();
            // Here the last flag is true only when the pirate has no awake skill. The client and
            // piece modes always pass true.
            schemaPirateAwakeSkill.Init(pirateData.GetAwakeSkill(), Enums.Skill.SkillSourceType.Awake,
                awakeSkill == null);

            #region temporal ak skill meta

            schemaPirateAwakeSkill.AddAwakeMeta(pirateData.metadata.A_Skill0);
            schemaPirateAwakeSkill.AddAwakeMeta(pirateData.metadata.A_Skill1);
            schemaPirateAwakeSkill.AddAwakeMeta(pirateData.metadata.A_Skill2);
            schemaPirateAwakeSkill.AddAwakeMeta(pirateData.metadata.A_Skill3);
            schemaPirateAwakeSkill.AddAwakeMeta(pirateData.metadata.A_Skill4);

            #endregion

            schemaPirateWheaponSkill.Init(pirateData.GetWeaponSkill(), Enums.Skill.SkillSourceType.Weapon, false);
            schemaPirateBookSkill.Init(pirateData.GetBookSkillMetadata(), Enums.Skill.SkillSourceType.SkillBook, false);
        }


        /// <summary>
        /// The explanation is the group text followed by the metadata explanation. It is left empty
        /// when Explain is null.
        /// </summary>
        private void RefreshClientPirateUI()
        {
            schemaPirateInfos.SetActive(false);
            clientPirateInfos.SetActive(true);
            itemInfos.SetActive(false);
            
            var coin = UIManager.Instance.Create<UICoin2D>(coinParent);
            coin.Init(pirateData, true);

            if (metadata.Explain == null)
            {
                clientPirateExplainText.text = string.Empty;
            }
            else
            {
                clientPirateExplainText.text = metadata.GetGroupsText() + metadata.Explain.GetText();
            }

            attackText.SetNum((int)pirateData.GetDisplayAttack());
            healthText.SetNum((int)pirateData.GetDisplayHP());

            addedAttackText.gameObject.SetActive(false);
            addedHealthText.gameObject.SetActive(false);

            clientPirateSkill.Init(pirateData.GetCharacterSkill(), Enums.Skill.SkillSourceType.Character,
                pirateData.GetCharacterSkill() != null && pirateData.Rank.Grade < 3);
            clientPirateAwakeSkill.Init(pirateData.GetAwakeSkill(), Enums.Skill.SkillSourceType.Awake, true);

            #region temporal ak skill meta

            clientPirateAwakeSkill.AddAwakeMeta(pirateData.metadata.A_Skill0);
            clientPirateAwakeSkill.AddAwakeMeta(pirateData.metadata.A_Skill1);
            clientPirateAwakeSkill.AddAwakeMeta(pirateData.metadata.A_Skill2);
            clientPirateAwakeSkill.AddAwakeMeta(pirateData.metadata.A_Skill3);
            clientPirateAwakeSkill.AddAwakeMeta(pirateData.metadata.A_Skill4);

            #endregion
        }

        public void ActivatePirateItemUseButton(Data.Card callPirateData)
        {
            // Continues when either the item or the pirate (in that order of checks) exists and
            // comes from the server. It returns only when neither does, for example for a
            // generated crew card with no server item.
            if (itemData == null || itemData.Source != Enums.CardMeta.Source.Server)
            {
                if (pirateData == null || pirateData.Source != Enums.CardMeta.Source.Server)
                {
                    return;
                }
            }
            this.callPirateData = callPirateData;
            pirateItemUseButton.SetActive(true);
        }

        public void OnClickPirateItemUseButton()
        {
            // Asks for confirmation first. Only button 0 sends anything.
            var popup = UIManager.Instance.Create<UIPopup>(null).Init(UIPopup.PopupStyle.CommonOkCancel);
            popup.SetText(0, Enums.TextCategory.System, 187);

            popup.AddButtonEvent(0, delegate
            {
                // Only Exp items and skill books are sent, each with the item UID and the stored
                // target pirate's UID. Other item types produce no message.
                if (itemData.metadata.CharType == Enums.CardMeta.CardType.Exp)
                {
                    Galrolio.Network.Write(new Message.Module.Port.UseExpItem
                    {
                        UID = itemData.schemadata.UID,
                        TargetUID = callPirateData.schemadata.UID
                    }, true);
                }
                if (itemData.metadata.CharType == Enums.CardMeta.CardType.SkillBook)
                {
                    Galrolio.Network.Write(new Message.Module.Port.UseSkillBook
                    {
                        UID = itemData.schemadata.UID,
                        TargetUID = callPirateData.schemadata.UID
                    }, true);
                }
            }, true);
        }

        /// <summary>
        /// Uses the same server-source gate as the use button and records the pirate that will
        /// receive the equipment.
        /// </summary>
        public void ActivatePirateItemEquipButton(Data.Card callPirateData)
        {
            if (itemData == null || itemData.Source != Enums.CardMeta.Source.Server)
            {
                if (pirateData == null || pirateData.Source != Enums.CardMeta.Source.Server)
                {
                    return;
                }
            }
            this.callPirateData = callPirateData;
            pirateItemEquipButton.SetActive(true);
        }

        /// <summary>
        /// Sends without a confirmation popup. The card type picks the weapon, armor or accessory
        /// message; any other type sends nothing.
        /// </summary>
        public void OnClickPirateItemEquipConfimButton()
        {
            if (itemData.metadata.CharType == Enums.CardMeta.CardType.Weapon)
            {
                Galrolio.Network.Write(new Message.Module.Port.EquipWeapon
                {
                    WeaponUID = itemData.schemadata.UID,
                    CharacterUID = callPirateData.schemadata.UID
                }, true);
            }

            if (itemData.metadata.CharType == Enums.CardMeta.CardType.Armor)
            {
                Galrolio.Network.Write(new Message.Module.Port.EquipArmor
                {
                    ArmorUID = itemData.schemadata.UID,
                    CharacterUID = callPirateData.schemadata.UID
                }, true);
            }

            if (itemData.metadata.CharType == Enums.CardMeta.CardType.Accessory)
            {
                Galrolio.Network.Write(new Message.Module.Port.EquipAccessory
                {
                    AccessoryUID = itemData.schemadata.UID,
                    CharacterUID = callPirateData.schemadata.UID
                }, true);
            }
        }
        public void ActivatePirateItemUnEquipButtin()
        {
            
        }

        /// <summary>
        /// Only non-piece weapons and armor get the evolution button.
        /// </summary>
        public void ActivateItemEvolutionButton()
        {
            if (itemData.pieceMetadata != null) return;
            if (itemData.metadata.CharType != Enums.CardMeta.CardType.Weapon &&
                itemData.metadata.CharType != Enums.CardMeta.CardType.Armor)
                return;
            itemEvolutionButtonImage.gameObject.SetActive(true);
        }

        /// <summary>
        /// Without enough materials it returns silently. Otherwise it turns off the manage panel's
        /// spine, hides this panel and only then shows and fills the evolution panel with the same
        /// material list it checked.
        /// </summary>
        public void OnClickItemEvolutionButton()
        {
            var evolutionList = ItemEvolutionPanel.GetMaterialList(itemData);

            if (!ItemEvolutionPanel.HaveMaterial(itemData, evolutionList))
            {
                return;
            }

            UIManager.Instance.Get<PiratesManagePanel>().leftCurrentCharacterInfoTap.SetSpineActive(false);
            UIManager.Instance.Hide<SimpleCardInfoPanel>();
            var evolutionPanle = UIManager.Instance.Show<ItemEvolutionPanel>();
            evolutionPanle.Init(itemData, evolutionList);
        }

        /// <summary>
        /// Same gate as evolution: non-piece weapons and armor only.
        /// </summary>
        public void ActivateEnhanceButton()
        {
            if (itemData.pieceMetadata != null) return;
            if (itemData.metadata.CharType != Enums.CardMeta.CardType.Weapon &&
                itemData.metadata.CharType != Enums.CardMeta.CardType.Armor)
                return;

            enhanceButton.SetActive(true);
        }

        public void OnClickEnhanceButton()
        {
            // Enhancement flow is handed to ItemEnhanceState with the current item.
            ItemEnhanceState.TrySelectScrollPanelOpen(itemData);
        }

        /// <summary>
        /// Pack, Box and RandomBox items that are not pieces get the use button.
        /// </summary>
        public void ActivateUserItemUseButton()
        {
            if (itemData == null)
                return;

            if (itemData.pieceMetadata != null)
                return;

            if (itemData.metadata.CharType == Enums.CardMeta.CardType.Pack ||
                itemData.metadata.CharType == Enums.CardMeta.CardType.Box ||
                itemData.metadata.CharType == Enums.CardMeta.CardType.RandomBox)
            {
                userItemUseButton.SetActive(true);
            }
        }

        /// <summary>
        /// Each of the three usable types maps to its own message, sent with only the item UID.
        /// </summary>
        public void OnClickUserItemUseButton()
        {
            if (itemData == null)
                return;

            if (itemData.metadata.CharType == Enums.CardMeta.CardType.Pack)
            {
                Galrolio.Network.Write(new Message.Module.Port.UseBoostItem {UID = itemData.schemadata.UID}, true);
            }

            if (itemData.metadata.CharType == Enums.CardMeta.CardType.Box)
            {
                Galrolio.Network.Write(new Message.Module.Port.UseBoxItem {UID = itemData.schemadata.UID}, true);
            }

            if (itemData.metadata.CharType == Enums.CardMeta.CardType.RandomBox)
            {
                Galrolio.Network.Write(new Message.Module.Port.UseRandomBoxItem {UID = itemData.schemadata.UID}, true);
            }
        }

        /// <summary>
        /// Piece items only. It sets the initial visibility from count versus cost and sets the
        /// flag, so later refreshes keep that visibility up to date.
        /// </summary>
        public void ActivateAssembleButton()
        {
            if (itemData.pieceMetadata == null) return;

            pieceAssembleButton.SetActive(itemData.schemadata.Count >= itemData.pieceMetadata.Cost);
            isAssembleButtonActived = true;
        }

        public void OnClickPieceAssembleButton()
        {
            // Pirate pieces are blocked when crew storage is full. For example, 100 crew against a
            // size of 100 shows system text 330 and stops.
            if (itemData.metadata.CharType == Enums.CardMeta.CardType.Pirate)
            {
                if (UserDataManager.Instance.CharacterDatas.Count >= UserDataManager.Instance.PirateStoageSize)
                {
                    var popup = UIManager.Instance.Create<UIPopup>(null).Init(UIPopup.PopupStyle.CommonOk);
                    popup.SetText(0, Enums.TextCategory.System, 330);
                    return;
                }
            }
            else
            {
                // A stackable item the user already owns skips the item storage check, since the
                // assembled item joins an existing stack. Any other item is blocked once the item
                // count reaches item storage size.
                if (itemData.metadata.IsStackable() &&
                    UserDataManager.Instance.IsHaveItemID(itemData.schemadata.Id)) // 스택아이템 획득시에는 패스
                {
                }
                else
                {
                    if (UserDataManager.Instance.ItemDatas.Count >= UserDataManager.Instance.ItemStoageSize)
                    {
                        var popup = UIManager.Instance.Create<UIPopup>(null).Init(UIPopup.PopupStyle.CommonOk);
                        popup.SetText(0, Enums.TextCategory.System, 330);
                        return;
                    }
                }
            }

            // Runs only after the storage checks pass.
            ItemAssembleState.TryPieceAssemble(itemData);
        }


        /// <summary>
        /// Same server-source gate as the item use and equip buttons.
        /// </summary>
        public void ActivateSellButton()
        {
            if (itemData == null || itemData.Source != Enums.CardMeta.Source.Server)
            {
                if (pirateData == null || pirateData.Source != Enums.CardMeta.Source.Server)
                {
                    return;
                }
            }

            sellButton.SetActive(true);
        }

        public void OnClickSellButton()
        {
            // The sell flow in ItemSellState takes no argument from this panel.
            ItemSellState.OnTrySell();
        }

        /// <summary>
        /// Shown only for pirates the user does not own. The revival config is indexed by rank
        /// minus one, so rank 1 reads entry 0.
        /// </summary>
        public void ActivateCollectionReviveButton()
        {
            if (UserDataManager.Instance.IsHavePirate(metadata.Id))
                return;

            var currencyID = 0;

            // Gold maps to id 0 and Cash to 1. Any other currency keeps 0, the gold sprite and
            // colour.
            switch (Config.Revival.Ranks[pirateData.metadata.Rank - 1].Currency)
            {
                case Enums.Common.Currency.Gold:
                    currencyID = 0;
                    break;
                case Enums.Common.Currency.Cash:
                    currencyID = 1;
                    break;
            }

            reviveCurrencyImage.sprite = currencySprites[currencyID];
            reviveText.color = currencyColors[currencyID];
            reviveText.text = Config.Revival.Ranks[pirateData.metadata.Rank - 1].Price.ToString();
            collectionReviveButton.SetActive(true);
        }

        public void OnClickCollectionRevive()
        {
            var currency = Config.Revival.Ranks[pirateData.metadata.Rank - 1].Currency;
            var price = Config.Revival.Ranks[pirateData.metadata.Rank - 1].Price;

            // Checks funds before confirming. Too little gold shows system text 4, too little cash
            // shows system text 178, and either case returns. Other currencies skip the check.
            switch (currency)
            {
                case Enums.Common.Currency.Gold:
                    if (price > (int)UserDataManager.Instance.GameMoney)
                    {
                        var popup2 = UIManager.Instance.Create<UIPopup>(null).Init(UIPopup.PopupStyle.CommonOk);
                        popup2.SetText(0, Enums.TextCategory.System, 4);
                        return;
                    }
                    break;
                case Enums.Common.Currency.Cash:
                    if (price > (int)UserDataManager.Instance.CashMoney)
                    {
                        var popup3 = UIManager.Instance.Create<UIPopup>(null).Init(UIPopup.PopupStyle.CommonOk);
                        popup3.SetText(0, Enums.TextCategory.System, 178);
                        return;
                    }
                    break;
            }

            // The resource popup shows the price. Button 0 runs PopupCollectionReviveCallback, and
            // the text template for the currency gets the price substituted in. Currencies other
            // than gold and cash get no text.
            var popup = UIManager.Instance.Create<UIPopup>(null).Init(UIPopup.PopupStyle.CommonOkCancelResource) 
                as global::UI.Popup.CommonOkCancelResourcePopupStyle;
            popup.SetPrice(currency, price);
            popup.AddButtonEvent(0, PopupCollectionReviveCallback, true);
            switch (currency)
            {
                case Enums.Common.Currency.Gold:
                    popup.SetText(0,
                        TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 527))
                            .GetSubstituteText(price));
                    break;
                case Enums.Common.Currency.Cash:
                    popup.SetText(0,
                        TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 525))
                            .GetSubstituteText(price));
                    break;
            }
        }

        /// <summary>
        /// Hides the revive button before sending the request that names the pirate's metadata id.
        /// </summary>
        public void PopupCollectionReviveCallback()
        {
            collectionReviveButton.SetActive(false);
            Galrolio.Network.Write(new Message.Module.Shop.ReviveCollection
            {
                Id = pirateData.metadata.Id
            }, true);
        }

        public void OnClickClose()
        {
            // SyncAnimation plays the close animation on this object and is handed Hide as its
            // callback.
            SyncAnimation.OnCloseAnim(gameObject, Hide);
        }

        public void Hide()
        {
            // Hides through UIManager rather than deactivating the object directly.
            UIManager.Instance.Hide<SimpleCardInfoPanel>();
        }

        /// <summary>
        /// Static entry point: it finds the open panel through UIManager and runs its animated
        /// close. When no panel is found, it does nothing.
        /// </summary>
        public static void Close()
        {
            SimpleCardInfoPanel infoPanel = null;
            if (UIManager.Instance.TryGetPanel(out infoPanel))
            {
                infoPanel.OnClickClose();
            }
        }
    }
}
