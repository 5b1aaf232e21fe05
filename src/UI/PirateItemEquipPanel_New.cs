/*
 * Lists a pirate card's equippable items as slots and drives equipping them. Init builds one slot
 * per non-null item, and GetMaterialList can supply such a list from the user's non-piece weapons,
 * armor and accessories. OnSelectCoin opens either an info panel or a compare panel. The static
 * OnReciveMsg then runs CompleteCoroutine on the open instance. curItemSlot carries the selected
 * slot from selection to completion, and equiped tells Close whether the managing panel's
 * character tabs need refreshing.
 */
using Client.Unity;
using Schema;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace UI
{
   [UIManager.UIAtt("PirateItemEquipPanel_New")]
   public class PirateItemEquipPanel_New : UI
   {
      [SerializeField]
      PirateInfo curPirateInfo = null;
      [SerializeField]
      ItemInfo curItemInfo = null;
      [SerializeField]
      Transform listParent = null;
      [SerializeField]
      PirateItemEquipItemSlot_New itemSlotPrefap = null;
      [SerializeField]
      GameObject buttonCorver = null;
      [SerializeField]
      Animator[] effectAnimators = null;

      List<PirateItemEquipItemSlot_New> slotList = new List<PirateItemEquipItemSlot_New>();

      List<Data.Item> materialList;

      PirateItemEquipItemSlot_New curItemSlot;

      Data.Card curPirateData;

      bool equiped;

      PiratesManage.PiratesManagePanel mainPanel;

      public override bool IsStackable()
      {
         return true;
      }

      public override void OnClickEscape()
      {
         OnClickClose();
      }

      /// <summary>
      /// Caches the managing panel once; CompleteCoroutine reads its item and character tabs
      /// through this field.
      /// </summary>
      void Awake()
      {
         UIManager.Instance.TryGetPanel<PiratesManage.PiratesManagePanel>(out mainPanel);
      }

      /// <summary>
      /// A null card returns before anything is built; otherwise materialList is read directly, so
      /// it must be non-null.
      /// </summary>
      public void Init(Data.Card curCoinData, List<Data.Item> materialList)
      {
         if (curCoinData == null)
         {
            return;
         }

         this.curPirateData = curCoinData;
         this.materialList = materialList;

         for (int i = 0; i < materialList.Count; i++)
         {
            Data.Item material = materialList[i];
            if (material == null)
            {
               continue;
            }

            PirateItemEquipItemSlot_New coin = Instantiate(itemSlotPrefap);

            if (coin == null)
            {
               continue;
            }

            coin.transform.SetParent(listParent, false);
            coin.Init(material, true);

            // Weapons whose class differs from the pirate's are still listed but get UIOff on
            // their coin; OnSelectCoin applies the same class test when deciding whether to offer
            // equipping.
            if (material.metadata.CharType == Enums.CardMeta.CardType.Weapon)
            {
               if (material.metadata.Class != curPirateData.metadata.Class)
               {
                  coin.Coin.UIOff();
               }
            }

            // Each slot is kept in slotList so CompleteCoroutine can find it by UID and destroy
            // it.
            coin.SetPanel(this);
            slotList.Add(coin);
         }

         RefreshUI();
      }

      public override void RefreshUI()
      {
         curPirateInfo.Init(curPirateData);
      }

      /// <summary>
      /// Chooses the popup for the selected slot. The third ShowSimplePanel argument is true when
      /// the pirate already has that part, which switches to the compare panel. For example,
      /// selecting armor while GetArmorMetadata is non-null opens CardComparePanel; otherwise
      /// SimpleCardInfoPanel opens with an equip button. Mismatched-class weapons and unlisted
      /// types get the info panel without the button, and Exp items always get the button.
      /// </summary>
      public void OnSelectCoin(PirateItemEquipItemSlot_New itemSlot)
      {
         Enums.CardMeta.CardType prevType = Enums.CardMeta.CardType.Unknown;

         if (curItemSlot != null)
         {
            prevType = curItemSlot.Data.metadata.CharType;
         }

         // Stored before the popup opens so the completion step knows which item was equipped.
         curItemSlot = itemSlot;

         switch (itemSlot.Data.metadata.CharType)
         {
            case Enums.CardMeta.CardType.Weapon:
            if (itemSlot.Data.metadata.Class != curPirateData.metadata.Class)
            {
               ShowSimplePanel(itemSlot, false, false);
               break;
            }

            ShowSimplePanel(itemSlot, true, curPirateData.GetWeaphonMetadata() != null);
            break;

            case Enums.CardMeta.CardType.Armor:
            ShowSimplePanel(itemSlot, true, curPirateData.GetArmorMetadata() != null);
            break;

            case Enums.CardMeta.CardType.Accessory:
            ShowSimplePanel(itemSlot, true, curPirateData.GetAccessoryMetadata() != null);
            break;

            case Enums.CardMeta.CardType.SkillBook:
            ShowSimplePanel(itemSlot, true, curPirateData.GetBookMetadata() != null);
            break;

            case Enums.CardMeta.CardType.Exp:
            ShowSimplePanel(itemSlot, true, false);
            break;

            default:
            ShowSimplePanel(itemSlot, false, false);
            break;
         }
      }

      public void OnClickConfirm()
      {

      }

      /// <summary>
      /// When samePartEquiped is true the equipable flag is ignored and only the comparison panel
      /// is shown.
      /// </summary>
      void ShowSimplePanel(PirateItemEquipItemSlot_New itemSlot, bool equipable, bool samePartEquiped = false)
      {
         if (!samePartEquiped)
         {
            SimpleCardInfoPanel panel = UIManager.Instance.Show<SimpleCardInfoPanel>();
            panel.Init(itemSlot.Data, SimpleCardInfoPanel.CloseTypeEnum.All, SimpleCardInfoPanel.PosType.Center);

            if (!equipable)
            {
               return;
            }

            panel.ActivatePirateItemEquipButton(curPirateData);
         }
         else
         {
            CardComparePanel panel = UIManager.Instance.Show<CardComparePanel>();
            panel.Init(curPirateData, itemSlot.Data);
         }
      }

      /// <summary>
      /// Static entry point: it does nothing unless UIManager currently holds this panel, and
      /// otherwise runs the completion on that instance.
      /// </summary>
      public static void OnReciveMsg()
      {
         PirateItemEquipPanel_New panel;

         if (!UIManager.Instance.TryGetPanel<PirateItemEquipPanel_New>(out panel))
         {
            return;
         }

         panel.StartCoroutine(panel.CompleteCoroutine());
      }

      /// <summary>
      /// Completes an equip. It removes the item from the managing panel's item list, refreshes the
      /// pirate's row, destroys the matching local slot, plays the part's effect and hides both
      /// popups. It yields nothing, so all of this runs inside the StartCoroutine call. curItemSlot
      /// must still be set, because it is read before being cleared.
      /// </summary>
      public IEnumerator CompleteCoroutine()
      {
         mainPanel.rightItemListTap.RemoveSlot(curItemSlot.Data.schemadata.UID);
         mainPanel.rightCharacterListTap.RefreshSlot(curPirateInfo.Data.schemadata.UID);

         // Only the first slot with the equipped UID is removed; breaking right after Remove keeps
         // the shifted list from being walked further.
         for (int i = 0; i < slotList.Count; ++i)
         {
            PirateItemEquipItemSlot_New slot = slotList[i];
            if (slot == null)
            {
               continue;
            }

            if (slot.Data.schemadata.UID != curItemSlot.Data.schemadata.UID)
            {
               continue;
            }

            slotList.Remove(slot);
            Destroy(slot.gameObject);
            break;
         }

         // effectAnimators is indexed by part: 0 weapon, 1 armor, 2 accessory; other types play no
         // effect.
         switch (curItemSlot.Data.metadata.CharType)
         {
            case Enums.CardMeta.CardType.Weapon:
            effectAnimators[0].Play("EquipAnimComplete");
            break;
            case Enums.CardMeta.CardType.Armor:
            effectAnimators[1].Play("EquipAnimComplete");
            break;
            case Enums.CardMeta.CardType.Accessory:
            effectAnimators[2].Play("EquipAnimComplete");
            break;
         }

         // Cleared so the next selection starts fresh; RefreshUI then redraws curPirateInfo from
         // curPirateData.
         curItemSlot = null;

         RefreshUI();

         UIManager.Instance.Hide<CardComparePanel>();
         UIManager.Instance.Hide<SimpleCardInfoPanel>();

         equiped = true;

         yield break;
      }

      public void OnClickClose()
      {
         Close();
      }

      /// <summary>
      /// Refreshes the managing panel's two character tabs only if an equip completed while this
      /// panel was open, always re-enables its Spine display, then hides this panel.
      /// </summary>
      void Close()
      {
         PiratesManage.PiratesManagePanel panel = UIManager.Instance.Get<PiratesManage.PiratesManagePanel>();

         if (equiped)
         {
            panel.leftCurrentCharacterInfoTap.RefreshUI();
            panel.rightCharacterInfoTap.RefreshUI();
         }

         panel.leftCurrentCharacterInfoTap.SetSpineActive(true);

         UIManager.Instance.Hide<PirateItemEquipPanel_New>();
      }

      public static bool HaveMaterial(Data.Card pirateData)
      {
         List<Data.Item> materialList = GetMaterialList(pirateData);
         return HaveMaterial(pirateData, materialList);
      }

      public static bool HaveMaterial(Data.Card pirateData, List<Data.Item> materialList)
      {
         return true;
      }

      /// <summary>
      /// Builds a new list from the user's items, skipping null entries, pieces (non-null
      /// pieceMetadata) and any type other than weapon, armor or accessory.
      /// </summary>
      public static List<Data.Item> GetMaterialList(Data.Card pirateData)
      {
         List<Data.Item> materialList = new List<Data.Item>();

         var schemaDatas = UserDataManager.Instance.ItemDatas.List;

         for (int i = 0; i < schemaDatas.Count; ++i)
         {
            SchemaDataMatch<Schema.Data.Character, Data.Item> schemaData = schemaDatas[i].value;

            if (schemaData == null)
            {
               continue;
            }

            Data.Item data = schemaData.Data;
            if (data == null)
            {
               continue;
            }

            if (data.pieceMetadata != null)
            {
               continue;
            }

            if (data.metadata.CharType != Enums.CardMeta.CardType.Weapon
               && data.metadata.CharType != Enums.CardMeta.CardType.Armor
               && data.metadata.CharType != Enums.CardMeta.CardType.Accessory)
            {
               continue;
            }

            materialList.Add(data);
         }

         return materialList;
      }
   }
}
