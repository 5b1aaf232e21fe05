/*
 * Builds one target card for the plunder search list from plunder metadata, NPC plunder metadata
 * or a searched player's Search.Info. Each Init shows a name, treasure and level, picks the crew
 * member with the highest attack plus HP, requests its resources and calls OnLoad, which adds a
 * clickable coin for that character. The metadata overloads read the crew from a serialized ship
 * layout in the data_map bundle; the player overload gets its character from ShipMap. Clicking
 * opens BattleInfoPanel for whichever source was set.
 */
using UnityEngine;
using Data;
using System.Collections.Generic;
using UnityEngine.UI;
using static Scene.InGameScene;

namespace UI
{
   public class PlunderShip : UI
   {
      [SerializeField]
      private UIImageText lvCount;
      [SerializeField]private Text name;
      [SerializeField]private Text Jewelry;

      [SerializeField]private GameObject TapPlayer;
      [SerializeField]private GameObject TapNpc;
      [SerializeField]private GameObject TapGuild;

      private UICoin2D coin;
      private Data.Card curentCharacter;
      private Metadata.Plunder plunderMeta;
      private Metadata.PlunderNpc plunderNpcMeta;
      private Message.Module.Plunder.Search.Info plunderInfo;

      public void Init(Metadata.Plunder p)
      {
         // Both metadata overloads mark the card as NPC; only the Search.Info overload uses
         // TapPlayer.
         TapNpc.SetActive(true);

         plunderMeta = p;
         UnityEngine.TextAsset text = AssetBundleManager.Load("data_map.unity3d",
                                                              p.Map,
                                                              typeof(UnityEngine.TextAsset)) as UnityEngine.TextAsset;
         SerialData.Ship shipData = Util.BinaryFile.Deserialize(text) as SerialData.Ship;

         float ap = 0;
         float hp = 0;

         name.text = p.mName.GetText();
         Jewelry.text = p.StartTreasure.ToString();
         // The level shown is the local user's, not a value from the metadata.
         lvCount.SetNum(UserDataManager.Instance.UserLevel);

         Data.Card data = null;
         List<SerialData.Ship.ShipChracter> ShipChracterList = shipData.GetShipChracterList();

         // Keeps the strongest crew member by attack plus HP, and an earlier member wins ties:
         // 100+200 stays ahead of a later 150+150, because 300 is not greater than 300.
         foreach (SerialData.Ship.ShipChracter temp in ShipChracterList)
         {
            data = Data.Card.GenerateDataWithSchemaData(temp.tableID, temp.lv, 0);
            ap += data.GetDisplayAttack();
            hp += data.GetDisplayHP();

            if (curentCharacter == null)
            {
               curentCharacter = data;
            }
            else if (data.GetDisplayAttack() + data.GetDisplayHP() >
                     curentCharacter.GetDisplayAttack() + curentCharacter.GetDisplayHP())
            {
               curentCharacter = data;
            }
         }

         // Resources for the chosen character are requested before OnLoad creates its coin.
         ResourceManagerNew.Instance.Load(curentCharacter, true);
         OnLoad();
      }

      public void Init(Metadata.PlunderNpc p)
      {
         TapNpc.SetActive(true);
         plunderNpcMeta = p;
         UnityEngine.TextAsset text = AssetBundleManager.Load("data_map.unity3d",
                                                              p.Map,
                                                              typeof(UnityEngine.TextAsset)) as UnityEngine.TextAsset;
         SerialData.Ship shipData = Util.BinaryFile.Deserialize(text) as SerialData.Ship;

         float ap = 0;
         float hp = 0;

         name.text = p.mName.GetText();
         Jewelry.text = p.Treasure.ToString();
         lvCount.SetNum(UserDataManager.Instance.UserLevel);

         Data.Card data = null;
         List<SerialData.Ship.ShipChracter> ShipChracterList = shipData.GetShipChracterList();

         foreach (SerialData.Ship.ShipChracter temp in ShipChracterList)
         {
            data = Data.Card.GenerateDataWithSchemaData(temp.tableID, temp.lv, 0);
            ap += data.GetDisplayAttack();
            hp += data.GetDisplayHP();

            if (curentCharacter == null)
            {
               curentCharacter = data;
            }
            else if (data.GetDisplayAttack() + data.GetDisplayHP() >
                     curentCharacter.GetDisplayAttack() + curentCharacter.GetDisplayHP())
            {
               curentCharacter = data;
            }
         }

         ResourceManagerNew.Instance.Load(curentCharacter, true);
         OnLoad();
      }

      public void Init(Message.Module.Plunder.Search.Info pInfo)
      {
         TapPlayer.SetActive(true);
         plunderInfo = pInfo;

         float ap = 0;
         float hp = 0;

         name.text = pInfo.Name;
         Jewelry.text = pInfo.Treasure.ToString();
         // Unlike the metadata overloads, this shows the searched player's own level.
         lvCount.SetNum(pInfo.UserLevel);

         // ap and hp are passed by ref to ShipMap, which returns the character shown on the coin.
         curentCharacter = ShipMap.GetAtkDefSumNTopCharacterShip(pInfo.Preset, ref ap, ref hp);


         ResourceManagerNew.Instance.Load(curentCharacter, true);
         OnLoad();
      }


      /// <summary>
      /// Creates the coin as a child of this card and adds a Button at runtime, so tapping the coin
      /// opens the battle info.
      /// </summary>
      public void OnLoad()
      {
         coin = UIManager.Instance.Create<UICoin2D>(null);
         coin.transform.SetParent(this.transform, false);

         coin.Init(curentCharacter, true);

         Button evtButton = coin.gameObject.AddComponent<Button>();
         evtButton.onClick.AddListener(OnClickInformation);
      }

      /// <summary>
      /// Checks the sources in order: plunder metadata, then NPC metadata, then the searched
      /// player. For a player it also copies Preset and Idx into GlobalSave.Instance.pvpShipData
      /// and pvpIdx.
      /// </summary>
      private void OnClickInformation()
      {
         if (plunderMeta != null)
         {
            UIManager.Instance.Show<BattleInfoPanel>().Init(UserDataManager.Instance.ShipDeployData, plunderMeta);
         }
         else if (plunderNpcMeta != null)
         {
            UIManager.Instance.Show<BattleInfoPanel>().Init(UserDataManager.Instance.ShipDeployData, plunderNpcMeta);
         }
         else
         {
            UIManager.Instance.Show<BattleInfoPanel>().Init(UserDataManager.Instance.ShipDeployData, plunderInfo);
            GlobalSave.Instance.pvpShipData = plunderInfo.Preset;
            GlobalSave.Instance.pvpIdx = plunderInfo.Idx;
         }
      }
   }
}
