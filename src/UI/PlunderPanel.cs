/*
 * Shows the player's plunder status and drives its network round trip. Start requests PersnalInfo,
 * and OnPersnalInfo uses the reply to pick a state. Zero treasure means Treasure, where searching
 * opens the island map. Anything else means GoingHome, with treasure gauges and a countdown to
 * EndTime that FixedUpdate keeps updating. If the voyage has already ended the panel sends
 * PlunderArrive; OnArrive plays the finish effect and asks for PersnalInfo again, restarting the
 * cycle.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Data;
using static Scene.InGameScene;
using Message.Module.Plunder;

namespace UI
{
   [UIManager.UIAtt("PlunderPanel")]
   public class PlunderPanel : UI
   {
      [SerializeField]private Text PlunderTotalTime;
      [SerializeField]private Text PortLeftTime;
      [SerializeField]private Text CurJewelry;
      [SerializeField]private Image JewelryMark;
      [SerializeField]private Image JewelryGuage;
      [SerializeField]private Image JewelryMinGuage;
      [SerializeField]private Image PortLeftMark;
      [SerializeField]private Image PortLeftGuage;

      private DateTime BeginTime;
      private DateTime EndTime;
      [SerializeField]private Enums.Plunder.State curState = Enums.Plunder.State.None;
      [SerializeField]private GameObject CenterExplain;

      private int Treasure;


      public override bool IsStackable()
      {
         return true;
      }

      /// <summary>
      /// Escape loads the port scene instead of just closing the panel.
      /// </summary>
      public override void OnClickEscape()
      {
         OnReturnPort();
      }

      // Use this for initialization
      void Start()
      {
         Message.Module.Plunder.PersnalInfo msg1 = new Message.Module.Plunder.PersnalInfo();
         Galrolio.Network.Write<Message.Module.Plunder.PersnalInfo>(msg1, true);
      }

      public void dd()
      {
         UIManager.Instance.Show<PlunderRewardPanel>();
      }

      public void OnReturnPort()
      {
         Scene.PortScene.Option option = new Scene.PortScene.Option();
         SceneManager.Instance.LoadScene<Scene.PortScene>(option);
      }

      /// <summary>
      /// None means no PersnalInfo reply has set the state yet, so the tap is ignored. In GoingHome
      /// the popup shows the Config.Plunder.RefreshGold cost, and only its OK button sends Search;
      /// AddButtonEvent's default also closes the popup.
      /// </summary>
      public void OnSearch()
      {
         if (curState == Enums.Plunder.State.None)
         {
            return;
         }

         CenterExplain.SetActive(false);

         if (curState == Enums.Plunder.State.Treasure)
         {
            UIManager.Instance.Show<PlunderMapPanel>();
         }
         else
         {
            UIPopup popup = UIManager.Instance.Create<UIPopup>(null);

            global::UI.Popup.DefualtPopupStyle style = popup.Init(UIPopup.PopupStyle.CommonOkCancel);

            var metadata = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 472));
            style.SetText(0, metadata.GetSubstituteText(Config.Plunder.RefreshGold));
            style.AddButtonEvent(0, CallbackSearch);
         }
      }
      public void CallbackSearch()
      {
         Message.Module.Plunder.Search msg1 = new Message.Module.Plunder.Search();
         Galrolio.Network.Write<Message.Module.Plunder.Search>(msg1, true);
      }

      public void OnClickRankButton()
      {
         global::UI.Communication.CommunicationPanel panel = UIManager.Instance.Show<global::UI.Communication.CommunicationPanel>();
         panel.Init(Communication.CommunicationPanel.Initer.Plunder);
      }

      public void OnArrive(PlunderArrive msg)
      {
         Effect.BaseEffect obj = Effect.BaseEffect.CreateEffectFromPrefab(Scene.InGameScene.Option.PlunderFreeOption.Effect_Plunder_Finish, Vector3.zero);

         Message.Module.Plunder.PersnalInfo msg1 = new Message.Module.Plunder.PersnalInfo();
         Galrolio.Network.Write<Message.Module.Plunder.PersnalInfo>(msg1, true);
      }

      public void OnPersnalInfo(PersnalInfo msg)
      {
         Treasure = msg.Treasure;

         if (msg.Treasure == 0)
         {
            curState = Enums.Plunder.State.Treasure;
         }
         else
         {
            curState = Enums.Plunder.State.GoingHome;
            // Gauges are ratios of MaxTreasure: with min 20, treasure 50 and max 100 the fills are
            // 0.2 and 0.5, and the mark sits at x = -86 + 180 * 0.5 = 4.
            JewelryMinGuage.fillAmount = (float)msg.MinTreasure / (float)msg.MaxTreasure;
            JewelryGuage.fillAmount = (float)msg.Treasure / (float)msg.MaxTreasure;
            Vector3 temp = JewelryMark.transform.localPosition;
            temp.x = -86f + (180f * msg.Treasure / msg.MaxTreasure);
            JewelryMark.transform.localPosition = temp;

            // Tick-built DateTimes have Unspecified kind, so ToLocalTime treats them as UTC and
            // converts them to local time, matching the DateTime.Now used in the countdown.
            BeginTime = new DateTime(msg.BeginTime).ToLocalTime();
            EndTime = new DateTime(msg.EndTime).ToLocalTime();
            var totalSpan = EndTime - BeginTime;
            var totalSec = totalSpan.TotalSeconds;

            var timeSpanEnd = EndTime - DateTime.Now;
            var left = timeSpanEnd.TotalSeconds;

            CurJewelry.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 419)).GetSubstituteText(msg.Treasure);
            UpdatePortLeft();

            // A voyage that has already expired is reported at once rather than waiting for the
            // countdown.
            if (left < 0)
            {
               Message.Module.Plunder.PlunderArrive msg1 = new Message.Module.Plunder.PlunderArrive();
               Galrolio.Network.Write<Message.Module.Plunder.PlunderArrive>(msg1, true);
            }
         }
      }

      void FixedUpdate()
      {
         // Treasure is zero before any reply and in the Treasure state, when BeginTime and EndTime
         // are unset; skipping avoids a zero-length total span.
         if (Treasure == 0)
         {
            return;
         }

         UpdatePortLeft();
      }

      /// <summary>
      /// Recomputes the countdown on each call. left is clamped at zero so the gauge and mark stop
      /// at empty, and the ratio left / total drives both. For example, 30 of 60 minutes left gives
      /// a fill of 0.5 and x = 101 - 189 * 0.5 = 6.5, sliding to 101 at arrival.
      /// </summary>
      void UpdatePortLeft()
      {
         var totalSpan = EndTime - BeginTime;
         var totalSec = totalSpan.TotalSeconds;

         var timeSpanEnd = EndTime - DateTime.Now;
         var left = timeSpanEnd.TotalSeconds;

         if (left < 0)
         {
            left = 0;
         }

         PortLeftTime.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 469)).GetSubstituteText(timeSpanEnd.Hours, timeSpanEnd.Minutes, timeSpanEnd.Seconds);
         Vector3 temp = PortLeftMark.transform.localPosition;
         temp.x = 101f - (189 * ((float)(left / totalSec)));
         PortLeftMark.transform.localPosition = temp;

         PortLeftGuage.fillAmount = (float)(left / totalSec);
         PlunderTotalTime.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 456)).GetText()
                                 + TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 469)).GetSubstituteText(99, 99, 99);
      }
   }
}
