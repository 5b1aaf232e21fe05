/*
 * Shows up to three rewards from a RewardList in UIParent[0] to [2]. Pirates become UICoin2D coins
 * built at level 1, other card types become UICoinItem items, and null reward slots are skipped.
 */
using Data;
using UnityEngine;

namespace UI.Popup
{
   public class RewardListPopupStyle : DefualtPopupStyle
   {
      Metadata.RewardList rewardListMetadata;

      public void Init(Metadata.RewardList rewardListMetadata)
      {
         this.rewardListMetadata = rewardListMetadata;
         // Resources for the list are requested before OnLoad fills the slots.
         ResourceManagerNew.Instance.Load(rewardListMetadata, true);
         OnLoad();
      }

      void OnLoad()
      {
         SetCoin(UIParent[0], rewardListMetadata.Reward1);
         SetCoin(UIParent[1], rewardListMetadata.Reward2);
         SetCoin(UIParent[2], rewardListMetadata.Reward3);
      }

      void SetCoin(Transform uiParent, Metadata.Card metadata)
      {
         if (metadata == null)
         {
            return;
         }

         if (metadata.CharType == Enums.CardMeta.CardType.Pirate)
         {
            UICoin2D coin = UIManager.Instance.Create<UICoin2D>(uiParent);
            Data.Card rCharacterData = Data.Card.GenerateDataWithSchemaData(metadata.Id, 1, 0) as Data.Card;
            coin.Init(rCharacterData, true);
         }
         else
         {
            UICoinItem item = UIManager.Instance.Create<UICoinItem>(uiParent);
            Data.Item rItemData = Data.Item.GenerateDataWithSchemaData(metadata.Id, -1, -1, null);
            item.Init(rItemData, true);
         }
      }
   }
}
