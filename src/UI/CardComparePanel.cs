/*
 * Shows the item a card currently wears next to a candidate item for the same slot and, on
 * confirm, asks the server to equip the candidate. Init must run first: it stores the card and the
 * candidate, looks up the equipped item by the candidate's type, and hides the panel instead when
 * any of them is missing. The equip handlers then read those stored fields to build the network
 * message.
 */
using Message.Module.Port;
using UnityEngine;
using static UIManager;

namespace UI
{
    [UIAtt("CardComparePanel")]
    public class CardComparePanel : MonoBehaviour
    {
        [SerializeField]
        private ItemInfo leftItemInfo;

        [SerializeField]
        private ItemInfo rightItemInfo;

        private Data.Card curPirateData;
        private Data.Item equipedItemData;
        private Data.Item selectedItemData;

        public void Init(Data.Card curPirateData, Data.Item itemData)
        {
            if(curPirateData == null)
            {
                UIManager.Instance.Hide<CardComparePanel>();
                return;
            }

            if(itemData == null)
            {
                UIManager.Instance.Hide<CardComparePanel>();
                return;
            }

            this.curPirateData = curPirateData;
            this.selectedItemData = itemData;

            // Weapon, armor and accessory types each read the matching slot of the card; when that
            // slot is empty, the check below hides the panel.
            switch(itemData.metadata.CharType)
            {
                case Enums.CardMeta.CardType.Weapon:
                    equipedItemData = curPirateData.Weaphon;
                    break;

                case Enums.CardMeta.CardType.Armor:
                    equipedItemData = curPirateData.Armor;
                    break;

                case Enums.CardMeta.CardType.Accessory:
                    equipedItemData = curPirateData.Accessory;
                    break;
            }

            if (equipedItemData == null)
            {
                UIManager.Instance.Hide<CardComparePanel>();
                return;
            }

            // The left side shows the equipped item and the right side the candidate; both are
            // initialised with a null second argument.
            leftItemInfo.Init(equipedItemData, null);
            rightItemInfo.Init(itemData, null);
        }

        public void OnClickCloseButton()
        {
            UIManager.Instance.Hide<CardComparePanel>();
        }

        public void OnClickEquipButton()
        {
            OnPopupEquipConfim();
        }

        /// <summary>
        /// Sends the one message that matches the candidate's type, carrying the candidate item UID
        /// and the card UID. The panel stays open, and a type other than the three slots sends
        /// nothing.
        /// </summary>
        public void OnPopupEquipConfim()
        {
            if (selectedItemData.metadata.CharType == Enums.CardMeta.CardType.Weapon)
            {
                var message = new EquipWeapon()
                {
                    WeaponUID = selectedItemData.schemadata.UID,
                    CharacterUID = curPirateData.schemadata.UID
                };
                Galrolio.Network.Write(message, true);
            }
            if (selectedItemData.metadata.CharType == Enums.CardMeta.CardType.Armor)
            {
                var message = new EquipArmor()
                {
                    ArmorUID = selectedItemData.schemadata.UID,
                    CharacterUID = curPirateData.schemadata.UID
                };
                Galrolio.Network.Write(message, true);
            }

            if (selectedItemData.metadata.CharType == Enums.CardMeta.CardType.Accessory)
            {
                var message = new EquipAccessory()
                {
                    AccessoryUID = selectedItemData.schemadata.UID,
                    CharacterUID = curPirateData.schemadata.UID
                };
                Galrolio.Network.Write(message, true);
            }
        }
    }
}
