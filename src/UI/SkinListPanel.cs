/*
 * Lets the player browse a character's skins. Init builds one SkinSlot per skin, base character
 * first, and marks the equipped one. Clicking a slot equips that skin locally and redraws the
 * preview. Closing the panel sends the choice to the server and tells the parent tab to confirm.
 * orignCard is the card being dressed and skinCard the current pick, where null means the base
 * look.
 */
using UnityEngine;

namespace UI
{
    [UIManager.UIAtt("SkinListPanel")]
    public class SkinListPanel : UI
    {
        [SerializeField]
        SkinSlot slotPrefap;

        [SerializeField]
        Transform invenParent;
        [SerializeField]
        Util.TableText skinNameText;

        PiratesManage.LeftCurrentCharacterTap parentClass;

        public SpineCharacterForUI SpineCharacterForUI;

        Data.Card orignCard;
        Metadata.Card skinCard;

        System.Collections.Generic.List<SkinSlot> skinList = new System.Collections.Generic.List<SkinSlot>();
        public override bool IsStackable()
        {
            return true;
        }

        public override void OnClickEscape()
        {
            Hide();
        }
        public void Hide()
        {
            UIManager.Instance.Hide<SkinListPanel>();
            if (parentClass != null && skinCard != null)
            {
                //마음대로 바꾸는게 아니라 메인페이지 스킨을 고를 수 있도록
                Message.Module.Port.EquipSkin sendMessage = new Message.Module.Port.EquipSkin();
                sendMessage.TargetUID = orignCard.schemadata.UID;
                SchemaDataMatch<Schema.Data.Character, Data.Item> skindata;
                bool haveSkin = false;
                // The message targets the original card's UID and carries the UID of the owned
                // skin item. When the picked skin is not in SkinDatas, 0 is sent and the local
                // pick is reset to the base card, so an unowned preview does not stay equipped.
                if (UserDataManager.Instance.SkinDatas.TryGetValue(skinCard.Id, out skindata))
                {
                    sendMessage.SkinUID = skindata.SchemaData.UID;
                    haveSkin = true;
                }
                else
                {
                    sendMessage.SkinUID = 0;
                    OnSkinClick(orignCard.metadata);
                }

                Galrolio.Network.Write(sendMessage, true);
            }
            parentClass.ConfirmSkin();
        }

        /// <summary>
        /// All slot highlights are cleared first; SkinSlot.OnClickSkin turns its own highlight back
        /// on after this method returns. A null skin equips id 0 and shows the base card's name.
        /// </summary>
        public void OnSkinClick(Metadata.Card skin)
        {
            for (int i = 0; i < skinList.Count; i++)
            {
                skinList[i].SetSelectActive(false);
            }
            skinCard = skin;
            int id = 0;
            if (skinCard != null) id = skinCard.Id;
            UserDataManager.Instance.EquipSkin(orignCard.schemadata.UID, id);
            SpineCharacterForUI.Init(orignCard);
            if (skinCard != null)
            {
                if (skinCard.Name != null)
                    skinNameText.Init(skinCard.Name);
            }
            else
            {
                skinNameText.Init(orignCard.metadata.Name);
            }
        }

        public void Init(Data.Card baseCard, PiratesManage.LeftCurrentCharacterTap leftTap)
        {
            orignCard = baseCard;
            int skinID = 0;
            // The card's stored Skin id is looked up. If no metadata matches, no skin is equipped
            // and skinID stays 0.
            skinCard = TableDataManager.GetMetadata<Metadata.Card>(orignCard.schemadata.Skin);
            if (skinCard != null)
            {
                if (skinCard.Name != null)
                    skinNameText.Init(skinCard.Name);
                skinID = skinCard.Id;
            }
            else
            {
                skinNameText.Init(orignCard.metadata.Name);
            }
            SpineCharacterForUI.Init(orignCard);
            parentClass = leftTap;
            System.Collections.Generic.List<int> skinIDs = new System.Collections.Generic.List<int>();
            skinIDs.Add(orignCard.metadata.Id);
            System.Collections.Generic.List<int> skinIDs2 = Metadata.Card.GetCharacterSkin(orignCard.metadata.Id);
            if (skinIDs2 != null)
            {
                foreach (int id in skinIDs2) { skinIDs.Add(id); }
            }
            
            for (int i = 0; i < skinIDs.Count; i++)
            {
                var skinSlot = Object.Instantiate<SkinSlot>(slotPrefap);
                if (skinSlot == null)
                {
                    continue;
                }
                SchemaDataMatch<Schema.Data.Character, Data.Item> skindata;
                var hasSkin = UserDataManager.Instance.SkinDatas.TryGetValue(skinIDs[i], out skindata);
                // The base character counts as owned even when SkinDatas has no entry for it.
                if (skinIDs[i] == orignCard.metadata.Id) hasSkin = true;

                Data.Card data = Data.Card.GenerateDataWithSchemaData(skinIDs[i], (int)Enums.Card.Level.One, (int)Enums.Character.Special.BASIC);

                skinSlot.skinListParent = this;
                skinSlot.gameObject.SetActive(true);
                skinSlot.Init(this, data, hasSkin);
                skinSlot.rectTransform.SetParent(invenParent, false);
                skinList.Add(skinSlot);
                // With no skin equipped, the base slot is highlighted; otherwise the slot whose id
                // equals skinID is. Example: base 100 with skins 201 and 202, and 202 equipped,
                // gives slots 100, 201 and 202 with the third highlighted.
                if (skinID == 0 && orignCard.metadata.Id == skinIDs[i]) skinSlot.SetSelectActive(true);
                else if (skinID == skinIDs[i]) skinSlot.SetSelectActive(true);
            }
        }
    }
}
