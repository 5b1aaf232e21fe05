/*
 * Displays one item, or an empty slot, in a reusable widget whose parts are all optional inspector
 * references. Init stores the item, its owner pirate and the item's metadata, then Refresh redraws
 * each assigned part: coin, icon, type icon, enhance level, grade, name, stats, weapon skill, stat
 * bars and description. A null item gives empty or hidden visuals for most parts. ShowInfoPanel
 * and OnClick open the card info panel, and OnClick also turns on the upgrade and unequip buttons
 * when the owner pirate's Source is Server.
 */
using UnityEngine;
using UnityEngine.UI;
using Effect;
using Data;
using Enums;
using static Enums.CardMeta;

namespace UI
{
    public class ItemInfo : MonoBehaviour
    {
        #region VARIABLES
        /// <summary>
        /// Indexed by Data.GetRank() or metadata.Rank, so it needs a sprite at every rank value
        /// that can occur.
        /// </summary>
        [SerializeField]
        Sprite[] rankSprites;
        [SerializeField]
        Sprite[] classTypeSprites;
        [SerializeField]
        Sprite[] charTypeSprites;

        /// <summary>
        /// Optional: when it is assigned, Refresh creates a coin under it once and reuses that coin
        /// afterwards.
        /// </summary>
        [SerializeField]
        public Transform coinSpot;

        [SerializeField]
        Image itemImage;
        [SerializeField]
        Image typeImage;
        [SerializeField]
        UIImageText ehanceImageText;
        [SerializeField]
        Image gradeImage;
        [SerializeField]
        Text itemName;

        [SerializeField]
        UIImageText attackImgText;
        [SerializeField]
        UIImageText hpImgText;
        [SerializeField]
        UIImageText addAttackImgText;
        [SerializeField]
        UIImageText addHpImgText;

        [SerializeField]
        SkillInfo weaponSkillInfo;

        [SerializeField]
        Image itemMinusSpeedFieldImage;
        [SerializeField]
        Image itemPlusSpeedFieldImage;
        [SerializeField]
        Image itemMinusPushFieldImage;
        [SerializeField]
        Image itemPlusPushFieldImage;
        [SerializeField]
        Image itemMinusWeightFieldImage;
        [SerializeField]
        Image itemPlusWeightFieldImage;

        [SerializeField]
        Text explainText;


        /// <summary>
        /// Read only by OnClick to decide whether the extra panel buttons appear.
        /// </summary>
        Data.Card ownerPirate = null;
        Metadata.Card metadata = null;
        public Data.Item Data = null;

        /// <summary>
        /// Created lazily on the first Refresh that has a coinSpot and kept for later refreshes; it
        /// is hidden whenever Data is null.
        /// </summary>
        UICoinItem uiItemCoin;

        #endregion


        #region FUNCTIONS
        /// <summary>
        /// ownerPirate defaults to null for items shown outside a pirate, and OnClick then adds no
        /// extra buttons.
        /// </summary>
        public void Init(Data.Item data, Data.Card ownerPirate = null)
        {
            this.ownerPirate = ownerPirate;
            this.Data = data;
            // metadata follows the item, so Init(null) clears both and Refresh draws the empty
            // state.
            this.metadata = data == null ? null : data.metadata;
            Refresh();
        }

        public void Refresh()
        {
            if (coinSpot != null)
            {
                if (uiItemCoin == null)
                {
                    uiItemCoin = UIManager.Instance.Create<UICoinItem>(coinSpot);
                }

                if (Data == null)
                {
                    uiItemCoin.gameObject.SetActive(false);
                }
                else
                {
                    uiItemCoin.gameObject.SetActive(true);
                    uiItemCoin.Init(Data);
                }
            }

            if (itemImage != null)
            {
                if (metadata == null)
                {
                    // An invisible placeholder sprite keeps the Image in place while showing
                    // nothing.
                    itemImage.sprite = ResourceManagerNew.Instance.UnvisibleEmptyImage;
                }
                else
                {
                    itemImage.sprite = metadata.GetWeaponSpriteAsset();
                }
            }

            if (typeImage != null)
            {
                if (metadata == null)
                {
                    typeImage.sprite = ResourceManagerNew.Instance.UnvisibleEmptyImage;
                }
                else
                {
                    // Weapons index classTypeSprites by Class and other items index
                    // charTypeSprites by CharType.
                    if (metadata.CharType == CardType.Weapon)
                    {
                        typeImage.sprite = classTypeSprites[(int)metadata.Class];
                    }
                    else
                    {
                        typeImage.sprite = charTypeSprites[(int)metadata.CharType];
                    }
                }
            }

            if (ehanceImageText != null)
            {
                // A level of 0 or below hides the badge; for example, level 3 shows the badge with
                // 3.
                if (Data == null || Data.GetLevel() <= 0)
                {
                    ehanceImageText.gameObject.SetActive(false);
                }
                else
                {
                    ehanceImageText.gameObject.SetActive(true);
                    ehanceImageText.SetNum(Data.GetLevel());
                }
            }

            if (gradeImage != null)
            {
                // The item's own rank is used when there is an item, metadata.Rank when there is
                // none, and an empty sprite when both are null.
                if (Data != null)
                {
                    gradeImage.sprite = rankSprites[Data.GetRank()];
                }
                else
                {
                    if (metadata == null)
                    {
                        gradeImage.sprite = ResourceManagerNew.Instance.UnvisibleEmptyImage;
                    }
                    else
                    {
                        if (Data == null)
                        {
                            gradeImage.sprite = rankSprites[metadata.Rank];
                        }
                        else
                        {
                            gradeImage.sprite = rankSprites[Data.GetRank()];
                        }
                    }
                }
            }

            if (itemName != null)
            {
                if (metadata == null)
                {
                    itemName.text = string.Empty;
                }
                else
                {
                    // The name is rebuilt from empty on every refresh; level 2 with the name X
                    // yields "+2 X", while level 0 yields just X.
                    itemName.text = string.Empty;

                    if (Data.GetLevel() > 0)
                    {
                        itemName.text += "+" + Data.GetLevel().ToString() + " ";
                    }

                    if (metadata.Name != null)
                    {
                        itemName.text += metadata.Name.GetText();
                    }
                }
            }

            // Stat numbers are cast to int, so any fraction is dropped; with no item these widgets
            // keep their previous numbers.
            if (attackImgText != null && Data != null)
            {
                attackImgText.SetNum((int)Data.GetDisplayAttack());
            }
            if (hpImgText != null && Data != null)
            {
                hpImgText.SetNum((int)Data.GetDisplayHP());
            }
            if (addAttackImgText != null && Data != null)
            {
                addAttackImgText.SetNum((int)Data.GetDisplayAddAttack());
            }
            if (addHpImgText != null && Data != null)
            {
                addHpImgText.SetNum((int)Data.GetDisplayAddHP());
            }

            // With no item, or an item that is not a weapon, the skill widget is hidden.
            if (weaponSkillInfo != null)
            {
                if (Data != null && Data.metadata.CharType == CardType.Weapon)
                {
                    weaponSkillInfo.Init(Data.metadata.Skill, Enums.Skill.SkillSourceType.Weapon, false);
                }
                else
                {
                    weaponSkillInfo.gameObject.SetActive(false);
                }
            }

            // Each stat drives a minus bar and a plus bar. A negative value fills the minus bar by
            // its magnitude and empties the plus bar, so -0.3 gives 0.3 and 0, and 0.5 gives 0 and
            // 0.5. With no item the bars keep what they showed before.
            if (Data != null)
            {
                float amount = Data.GetDisplaySpeed();
                if (itemMinusSpeedFieldImage != null)
                {
                    itemMinusSpeedFieldImage.fillAmount = amount < 0 ? -amount : 0.0f;
                }
                if (itemPlusSpeedFieldImage != null)
                {
                    itemPlusSpeedFieldImage.fillAmount = amount < 0 ? 0.0f : amount;
                }

                amount = Data.GetDisplayPush();
                if (itemMinusPushFieldImage != null)
                {
                    itemMinusPushFieldImage.fillAmount = amount < 0 ? -amount : 0.0f;
                }
                if (itemPlusPushFieldImage != null)
                {
                    itemPlusPushFieldImage.fillAmount = amount < 0 ? 0.0f : amount;
                }

                amount = Data.GetDisplayWeight();
                if (itemMinusWeightFieldImage != null)
                {
                    itemMinusWeightFieldImage.fillAmount = amount < 0 ? -amount : 0.0f;
                }
                if (itemPlusWeightFieldImage != null)
                {
                    itemPlusWeightFieldImage.fillAmount = amount < 0 ? 0.0f : amount;
                }
            }

            if (explainText != null)
            {
                // Clears the description for an empty slot.
                explainText.text = Data == null ? string.Empty : Data.GetExplane();
            }
        }

        /// <summary>
        /// Opens the centred info panel for the item without the extra buttons, and does nothing
        /// for an empty slot.
        /// </summary>
        public void ShowInfoPanel()
        {
            if (Data == null)
            {
                return;
            }

            SimpleCardInfoPanel panel = UIManager.Instance.Show<SimpleCardInfoPanel>();
            panel.Init(Data, SimpleCardInfoPanel.CloseTypeEnum.All, SimpleCardInfoPanel.PosType.Center);
        }

        /// <summary>
        /// Opens the same panel as ShowInfoPanel, then adds the evolution, enhance and unequip
        /// buttons only when an owner pirate was given and its Source is Server.
        /// </summary>
        public void OnClick()
        {
            if (Data == null)
            {
                return;
            }

            SimpleCardInfoPanel panel = UIManager.Instance.Show<SimpleCardInfoPanel>();
            panel.Init(Data, SimpleCardInfoPanel.CloseTypeEnum.All, SimpleCardInfoPanel.PosType.Center);

            //여기에 닫기 버튼과 다른 버튼들을 넣어준다. 아이템을 누르면 아이템만 수정하지만...만약 동료를 통해서 들어왔다면 정보를 변경해준다.
            if (panel != null && ownerPirate != null && ownerPirate.Source == Enums.CardMeta.Source.Server)
            {
                panel.ActivateItemEvolutionButton();
                panel.ActivateEnhanceButton();
                panel.ActivatePirateItemUnEquipButtin();
            }
        }
        #endregion
    }
}
