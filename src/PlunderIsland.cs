/*
 * Fills a plunder island marker from a Metadata.Plunder entry (name only when present, starting
 * treasure, the local user's level) and turns on one random image; tapping it opens
 * BattleInfoPanel with the user's ship deployment and that entry.
 */
using UnityEngine;
using UnityEngine.UI;
using Data;

public class PlunderIsland : MonoBehaviour
{
   [SerializeField]
   private GameObject[] Img;
   [SerializeField]
   private UI.UIImageText lvCount;
   [SerializeField]private Text name;
   [SerializeField]private Text Jewelry;

   private Metadata.Plunder plunderMeta;
   private Message.Module.Plunder.Search.Info plunderInfo;

   public void Init(Metadata.Plunder p)
   {
      plunderMeta = p;

      if (p.mName != null)
      {
         name.text = p.mName.GetText();
      }
      Jewelry.text = p.StartTreasure.ToString();
      lvCount.SetNum(UserDataManager.Instance.UserLevel);

      // Int Random.Range excludes its upper bound, so every index of Img can be picked.
      int temp = Random.Range(0, Img.Length);
      Img[temp].SetActive(true);

   }

   public void OnClickInformation()
   {
      if (plunderMeta != null)
      {
         UIManager.Instance.Show<UI.BattleInfoPanel>().Init(UserDataManager.Instance.ShipDeployData, plunderMeta);
      }
   }
}
