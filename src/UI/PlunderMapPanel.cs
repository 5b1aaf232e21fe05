/*
 * Spawns one island for each plunder entry whose UserLv matches the user's level, cloning a hidden
 * template and placing each clone at a random unused anchor from posList.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

namespace UI
{
   [UIManager.UIAtt("PlunderMapPanel")]
   public class PlunderMapPanel : UI
   {
      [SerializeField]
      private PlunderIsland islandPrefab;
      [SerializeField]
      private List<GameObject> posList = new List<GameObject>();

      void Start()
      {
         // The prefab serves as an in-scene template, so it is hidden here; clones are parented
         // beside it and activated explicitly.
         islandPrefab.gameObject.SetActive(false);

         ArrayList list = TableDataManager.GetMetadatas<Metadata.Plunder>();

         foreach (Metadata.Plunder schemaData in list)
         {
            if (posList.Count <= 0)
            {
               break;
            }

            if(schemaData.UserLv == UserDataManager.Instance.UserLevel)
            {
               PlunderIsland island = Instantiate<PlunderIsland>(islandPrefab);
               island.gameObject.SetActive(true);
               island.transform.SetParent(islandPrefab.transform.parent, false);
               island.Init(schemaData);
               // Removing the chosen anchor keeps islands from sharing a spot and caps their
               // number: with 3 anchors and 5 matching entries only 3 islands appear, and the loop
               // stops once posList is empty.
               int temp = UnityEngine.Random.Range(0, posList.Count);
               island.transform.position = posList[temp].transform.position;
               posList.Remove(posList[temp]);
            }
         }
      }
      /// <summary>
      /// The hide runs only after the close animation calls back.
      /// </summary>
      public void OnClickBack()
      {
         SyncAnimation.OnCloseAnim(gameObject, CallbackBackBtn);
      }
      public void CallbackBackBtn()
      {
         UIManager.Instance.Hide<PlunderMapPanel>();
      }
   }
}
