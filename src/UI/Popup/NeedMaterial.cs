/*
 * Popup rows listing required materials. Row n uses UIParent[n], imgTexts[2n] for the amount held,
 * imgTexts[2n+1] for the amount needed and textUIs[n+1] for an optional label. The currency
 * overload instead sets curruncyImage[n], using curruncySprites indexes Gold 0, Cash 1, Rudder 2
 * and MagicBeer 3.
 */
using Enums;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Popup
{
   public class NeedMaterial : DefualtPopupStyle
   {
      [SerializeField]
      private Sprite[] curruncySprites;

      [SerializeField]
      private Image[] curruncyImage;


      public void SetPrice(int materialnum, Enums.Common.Currency curruncy, int have, int price)
      {
         switch (curruncy)
         {
            case Enums.Common.Currency.Gold:
               curruncyImage[materialnum].sprite = curruncySprites[0];
               break;
            case Enums.Common.Currency.Cash:
               curruncyImage[materialnum].sprite = curruncySprites[1];
               break;
            case Enums.Common.Currency.Rudder:
               curruncyImage[materialnum].sprite = curruncySprites[2];
               break;
            case Enums.Common.Currency.MagicBeer:
               curruncyImage[materialnum].sprite = curruncySprites[3];
               break;
         }

         // The icon is activated even for a currency not listed above, keeping whatever sprite it
         // already had.
         curruncyImage[materialnum].gameObject.SetActive(true);
         SetPrice(materialnum, have, price);
      }

      public void SetPrice(int materialnum, string text, int have, int price)
      {
         textUIs[(1 + materialnum)].gameObject.SetActive(true);
         textUIs[(1 + materialnum)].text = text;
         SetPrice(materialnum, have, price);
      }

      void SetPrice(int materialnum, int have, int price)
      {
         UIParent[materialnum].gameObject.SetActive(true);
         imgTexts[(materialnum * 2)].gameObject.SetActive(true);
         imgTexts[(materialnum * 2) + 1].gameObject.SetActive(true);
         // The held amount is red when short and green otherwise: have 3 with price 5 is red, and
         // have 5 with price 5 is green.
         if (price > have)
         {
            imgTexts[(materialnum * 2)].SetColor(Color.red);
         }
         else
         {
            imgTexts[(materialnum * 2)].SetColor(Color.green);
         }
         imgTexts[(materialnum * 2)].SetNum(have);
         imgTexts[(materialnum * 2) + 1].SetNum(price);
      }
   }
}
