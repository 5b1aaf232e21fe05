/*
 * Fills a pirate detail view from a Card: portrait coin, name, description, level and experience,
 * the three equipped item slots, stats, stat bars and five skill widgets. Init(int) builds a card
 * from the id and passes it to Init(Card), which stores it and calls Refresh. Refresh destroys the
 * previous coin through Clear before creating a new one. Each equipment slot is an ItemInfo that
 * receives this card as its owner.
 */
using UnityEngine;
using UnityEngine.UI;
using Effect;
using Enums.Skill;
using Data;

namespace UI
{
    public class PirateInfo : MonoBehaviour
    {
        [SerializeField]
        Sprite[] weaponTypeSprites;

        [SerializeField]
        Image weaponTypeImage;

        [SerializeField]
        Transform spinParent;

        [SerializeField]
        Transform coinParent;

        /// <summary>
        /// Recreated on every Refresh that has a coinParent, after Clear has destroyed the old one.
        /// </summary>
        public UICoin2D coin;

        [SerializeField]
        Text nameText;

        [SerializeField]
        Text explainText;

        [SerializeField]
        UIImageText levelImageText;

        [SerializeField]
        Image expImage;

        [SerializeField]
        ItemInfo equipedWeaphon;
        [SerializeField]
        ItemInfo equipedArmor;
        [SerializeField]
        ItemInfo equipedAccessory;

        [SerializeField]
        UIImageText attackText;

        [SerializeField]
        UIImageText healthText;

        [SerializeField]
        UIImageText addedAttackText;

        [SerializeField]
        UIImageText addedHealthText;


        [SerializeField]
        Image speedFieldImage;

        [SerializeField]
        Image pushFieldImage;

        [SerializeField]
        Image weightFieldImage;


        [SerializeField]
        SkillInfo pirateSkill;

        [SerializeField]
        SkillInfo awakeSkill;

        [SerializeField]
        SkillInfo weaponSkill;

        [SerializeField]
        SkillInfo lifeSkill;

        [SerializeField]
        SkillInfo skillBookSkill;


        public Card Data = null;

        /// <summary>
        /// 해골해적단 pirate info 창에 대한 초기화.
        /// </summary>
        /// <param name="id">해적 id</param>
        public void Init(int id)
        {
            Card card = Card.GenerateDataWithSchemaData(id, 1);

            Init(card);
        }

        /// <summary>
        /// 해적에 대한 정보 초기화.
        /// </summary>
        /// <param name="data">해적 정보</param>
        public void Init(Data.Card data)
        {
            Data = data;
            Refresh();
        }

        /// <summary>
        /// 해적 정보 초기화.
        /// </summary>
        public void Clear()
        {
            // Only the coin is cleared; texts and other widgets are simply overwritten by Refresh.
            if (coin != null)
            {
                GameObject.Destroy(coin.gameObject);
            }
        }

        /// <summary>
        /// 해적 정보 갱신.
        /// </summary>
        public void Refresh()
        {
            // Until a card is set nothing is redrawn, and the old coin is not cleared either.
            if (Data == null)
            {
                return;
            }

            Clear();

            if (weaponTypeImage != null)
            {
                // Indexed by the integer value of metadata.Class, so it needs one sprite for each
                // class value.
                weaponTypeImage.sprite = weaponTypeSprites[(int)Data.metadata.Class];
            }

            if (coinParent != null)
            {
                coin = UIManager.Instance.Create<UICoin2D>(coinParent);
                coin.Init(Data);
            }

            if (nameText != null)
            {
                nameText.text = Data.GetName();
            }

            if (explainText != null)
            {
                if (Data.metadata != null)
                {
                    // The group text is placed before the description only when metadata exists.
                    explainText.text = Data.metadata.GetGroupsText() + Data.GetExplane();
                }
                else
                {
                    explainText.text = Data.GetExplane();
                }
            }

            if (levelImageText != null)
            {
                levelImageText.SetNum(Data.Level);
            }

            if (expImage != null)
            {
                expImage.fillAmount = Data.GetExpRate();
            }

            // Each slot gets this card as its owner; a null item draws that slot's empty state.
            if (equipedWeaphon != null)
            {
                equipedWeaphon.Init(Data.Weaphon, Data);
            }
            if (equipedArmor != null)
            {
                equipedArmor.Init(Data.Armor, Data);
            }
            if (equipedAccessory != null)
            {
                equipedAccessory.Init(Data.Accessory, Data);
            }

            if (attackText != null)
            {
                attackText.SetNum((int)Data.GetDisplayAttack());
            }

            if (healthText != null)
            {
                healthText.SetNum((int)Data.GetDisplayHP());
            }

            // The equipment bonus shows in one colour when negative and another when positive, and
            // it is hidden at zero; for example, a bonus of -12.7 is set as -12 in the negative
            // colour.
            if (addedAttackText != null)
            {
                if (Data.GetDisplayEquipAttack() < 0.0f)
                {
                    addedAttackText.FontColor = new Color(1.0f, 0.396f, 0.0f);
                    addedAttackText.gameObject.SetActive(true);
                }
                else if (Data.GetDisplayEquipAttack() > 0.0f)
                {
                    addedAttackText.FontColor = new Color(0.7372f, 1.0f, 0.0f);
                    addedAttackText.gameObject.SetActive(true);
                }
                else
                {
                    addedAttackText.gameObject.SetActive(false);
                }

                addedAttackText.SetNum((int)Data.GetDisplayEquipAttack());
            }

            if(addedHealthText != null)
            {
                if (Data.GetDisplayEquipHP() < 0.0f)
                {
                    addedHealthText.FontColor = new Color(1.0f, 0.396f, 0.0f);
                    addedHealthText.gameObject.SetActive(true);
                }
                else if (Data.GetDisplayEquipHP() > 0.0f)
                {
                    addedHealthText.FontColor = new Color(0.7372f, 1.0f, 0.0f);
                    addedHealthText.gameObject.SetActive(true);
                }
                else
                {
                    addedHealthText.gameObject.SetActive(false);
                }

                addedHealthText.SetNum((int)Data.GetDisplayEquipHP());
            }
            
            // Unlike the split bars in ItemInfo, each stat here uses a single bar filled directly
            // with the display value.
            if (speedFieldImage != null)
            {
                speedFieldImage.fillAmount = Data.GetDisplaySpeed();
            }
            if (pushFieldImage != null)
            {
                pushFieldImage.fillAmount = Data.GetDisplayPush();
            }
            if (weightFieldImage != null)
            {
                weightFieldImage.fillAmount = Data.GetDisplayWeight();
            }

            if (pirateSkill != null)
            {
                // The third argument is true only when a character skill exists and Rank.Grade is
                // below 3; for example, grade 2 with a skill passes true and grade 3 passes false.
                pirateSkill.Init(Data.GetCharacterSkill(), Enums.Skill.SkillSourceType.Character, Data.GetCharacterSkill() != null && Data.Rank.Grade < 3);
            }
            if (awakeSkill != null)
            {
                // The third argument is true when there is no awake skill, and all five awake
                // skill metadata fields are added either way.
                Metadata.Skill skill = Data.GetAwakeSkill();
                awakeSkill.Init(skill, Enums.Skill.SkillSourceType.Awake, skill == null);
                awakeSkill.AddAwakeMeta(Data.metadata.A_Skill0);
                awakeSkill.AddAwakeMeta(Data.metadata.A_Skill1);
                awakeSkill.AddAwakeMeta(Data.metadata.A_Skill2);
                awakeSkill.AddAwakeMeta(Data.metadata.A_Skill3);
                awakeSkill.AddAwakeMeta(Data.metadata.A_Skill4);
            }
            if (weaponSkill != null)
            {
                weaponSkill.Init(Data.GetWeaponSkill(), Enums.Skill.SkillSourceType.Weapon, false);
            }
            if (lifeSkill != null)
            {
                // The life skill widget is always initialised with no skill.
                lifeSkill.Init(null, Enums.Skill.SkillSourceType.Life, false);
            }
            if (skillBookSkill != null)
            {
                skillBookSkill.Init(Data.GetBookSkillMetadata(), Enums.Skill.SkillSourceType.SkillBook, false);
            }
        }
    }
}
