/*
 * A base popup layout that writes text and numbers into indexed serialized UI elements and maps
 * its buttons to callbacks. A button's position in Buttons is its key in buttonEvents, so
 * OnButtonClick finds that index and PlayButtonEvent runs the delegate registered under it.
 */
using Schema;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.Popup
{
   public class DefualtPopupStyle : UI
   {
      UIPopup popup;

      [SerializeField]
      protected Text[] textUIs;

      [SerializeField]
      protected Transform[] UIParent;

      [SerializeField]
      protected UIImageText[] imgTexts;

      [SerializeField]
      List<GameObject> Buttons = new List<GameObject>();
      protected SortedList<int, UIPopup.EventDelegate> buttonEvents = new SortedList<int, UIPopup.EventDelegate>();

      public void Init(UIPopup popup)
      {
         this.popup = popup;
      }

      public void SetImgTextNum(int uiIndex, int num)
      {
         imgTexts[uiIndex].SetNum(num);
      }

      public UIImageText GetImageText(int uiIndex)
      {
         return imgTexts[uiIndex];
      }

      /// <summary>
      /// Indexes outside textUIs are ignored without an error, as in the string overload below.
      /// </summary>
      public void SetText(int uiIndex, Metadata.Text text)
      {
         if (uiIndex < 0)
         {
            return;
         }
         if (uiIndex >= textUIs.Length)
         {
            return;
         }
         textUIs[uiIndex].text = text.GetText();
      }

      public void SetText(int uiIndex, Enums.TextCategory category = Enums.TextCategory.System, int tableIndex = 10)
      {
         SetText(uiIndex, TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(category, tableIndex)));
      }

      public void SetText(int uiIndex, string textString)
      {
         if (uiIndex < 0)
         {
            return;
         }
         if (uiIndex >= textUIs.Length)
         {
            return;
         }
         textUIs[uiIndex].text = textString;
      }

      /// <summary>
      /// With isCloseButton, popup.ClosePopup is appended to the delegate so it runs after the
      /// handler; Init(UIPopup) must be called first for that. SortedList.Add throws if the index
      /// already has an event.
      /// </summary>
      public void AddButtonEvent(int buttonIndex, UIPopup.EventDelegate buttonEvent, bool isCloseButton = true)
      {
         if (isCloseButton)
         {
            buttonEvent += popup.ClosePopup;
         }

         buttonEvents.Add(buttonIndex, buttonEvent);
      }

      /// <summary>
      /// Every registered event is cleared after one runs, so a popup answers only a single button
      /// press; an index with no event returns false.
      /// </summary>
      public bool PlayButtonEvent(int index)
      {
         UIPopup.EventDelegate evt = null;

         buttonEvents.TryGetValue(index, out evt);

         if (evt == null)
         {
            return false;
         }
         else
         {
            evt();
            buttonEvents.Clear();
            return true;
         }
      }

      public bool OnButtonClick(GameObject button)
      {
         int buttonIndex = Buttons.IndexOf(button);

         if (buttonIndex == -1)
         {
            return false;
         }

         return PlayButtonEvent(buttonIndex);
      }
   }
}
