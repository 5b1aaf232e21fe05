/*
 * Adds a price line to a popup. The currency picks an icon from curruncySprites (Gold 0, Cash 1,
 * Rudder 2), other currencies keep the current sprite, and imgTexts[0] shows the price.
 */
using Enums;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Popup
{
   public class CommonOkCancelResourcePopupStyle : DefualtPopupStyle
   {
      [SerializeField]
      private Sprite[] curruncySprites;

      [SerializeField]
      private Image curruncyImage;

      public void SetPrice(Enums.Common.Currency curruncy, int Price)
      {
         switch (curruncy)
         {
            case Enums.Common.Currency.Gold:
               curruncyImage.sprite = curruncySprites[0];
               break;
            case Enums.Common.Currency.Cash:
               curruncyImage.sprite = curruncySprites[1];
               break;
            case Enums.Common.Currency.Rudder:
               curruncyImage.sprite = curruncySprites[2];
               break;
         }

         imgTexts[0].SetNum(Price);
      }
   }
}
