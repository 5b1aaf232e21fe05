/*
 * Shows search results as ship cards under a three-minute deadline. Start hides the ship template
 * and sets the deadline. FixedUpdate redraws the remaining minutes and seconds every physics step,
 * turns the text red in the last minute and starts the close animation once time runs out. Each
 * AddShip overload clones the template beside it for plunder metadata, NPC metadata or a searched
 * player, and keeps the clone in listShip.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Message.Module;

namespace UI
{
   [UIManager.UIAtt("PlunderSearchPanel")]
   public class PlunderSearchPanel : UI
   {
      [SerializeField]
      private PlunderShip shipPrefab;
      [SerializeField]
      private GridLayoutGroup gridArea;
      [SerializeField]
      private Util.TableText centerText;
      [SerializeField]
      private Text leftTimeText;
      private List<PlunderShip> listShip = new List<PlunderShip>();
      private bool isClosed;

      private System.DateTime BeginTime;

      void Start()
      {
         shipPrefab.gameObject.SetActive(false);

         // BeginTime holds the deadline rather than a start time: three minutes after the panel
         // starts.
         BeginTime = System.DateTime.Now;
         BeginTime = BeginTime.AddMinutes(3);
      }

      void FixedUpdate()
      {
         System.TimeSpan timeSpanEnd = BeginTime - System.DateTime.Now;
         leftTimeText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 471)).GetSubstituteText(timeSpanEnd.Minutes, timeSpanEnd.Seconds);

         // Once turned red, the text stays red; nothing switches it back.
         if (timeSpanEnd.TotalSeconds <= 60)
         {
            leftTimeText.color = Color.red;
         }

         if (timeSpanEnd.TotalSeconds <= 0)
         {
            // FixedUpdate keeps running during the close animation, so isClosed makes the timeout
            // start that animation only once.
            if (isClosed)
            {
               return;
            }
            SyncAnimation.OnCloseAnim(gameObject, CallbackBackBtn);
            isClosed = true;
         }
      }

      public void OnBackBtn()
      {
         SyncAnimation.OnCloseAnim(gameObject, CallbackBackBtn);
      }
      public void CallbackBackBtn()
      {
         UIManager.Instance.Hide<PlunderSearchPanel>();
      }

      public void AddShip(Metadata.Plunder p)
      {
         PlunderShip panel = GameObject.Instantiate<PlunderShip>(shipPrefab);
         panel.gameObject.SetActive(true);
         panel.transform.SetParent(shipPrefab.transform.parent, false);
         panel.Init(p);
         listShip.Add(panel);
      }

      public void AddShip(Metadata.PlunderNpc p)
      {
         PlunderShip panel = GameObject.Instantiate<PlunderShip>(shipPrefab);
         panel.gameObject.SetActive(true);
         panel.transform.SetParent(shipPrefab.transform.parent, false);
         panel.Init(p);
         listShip.Add(panel);
      }

      public void AddShip(Message.Module.Plunder.Search.Info p)
      {
         PlunderShip panel = GameObject.Instantiate<PlunderShip>(shipPrefab);
         panel.gameObject.SetActive(true);
         panel.transform.SetParent(shipPrefab.transform.parent, false);
         panel.Init(p);
         listShip.Add(panel);
      }

      /// <summary>
      /// index is a System text table key, shown through centerText.
      /// </summary>
      public void SetCenterText(int index)
      {
         centerText.Init(Enums.TextCategory.System, index);
      }
   }
}
