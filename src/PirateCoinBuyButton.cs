/*
 * Shows a price with one of three currency icons, and optionally a name. The two Setting overloads
 * switch icons the same way and differ only in whether the price arrives as a number or as
 * ready-made text.
 */
using Util;
using UnityEngine;
using UnityEngine.UI;
using Schema.Enums;

public class PirateCoinBuyButton : MonoBehaviour
{
    [SerializeField]
	Text priceText;
	[SerializeField]
	GameObject CashIcon;
	[SerializeField]
	GameObject GoldIcon;
	[SerializeField]
	GameObject MoneyIcon;
	[SerializeField]
	TableText NameText;

	public void Setting( Enums.Common.Currency currency, int price )
	{
		if (currency == Enums.Common.Currency.Gold)
		{
			CashIcon.SetActive(false);
			GoldIcon.SetActive(true);
			MoneyIcon.SetActive(false);
		}
		else if(currency == Enums.Common.Currency.Cash)
		{
			CashIcon.SetActive(true);
			GoldIcon.SetActive(false);
			MoneyIcon.SetActive(false);
		}
		else
		{
			// Any currency other than Gold or Cash falls through to the money icon.
			CashIcon.SetActive(false);
			GoldIcon.SetActive(false);
			MoneyIcon.SetActive(true);
		}
		

        priceText.text = price.ToString();
		
	}
	public void Setting(Enums.Common.Currency currency, string price)
	{
		if (currency == Enums.Common.Currency.Gold)
		{
			CashIcon.SetActive(false);
			GoldIcon.SetActive(true);
			MoneyIcon.SetActive(false);
		}
		else if (currency == Enums.Common.Currency.Cash)
		{
			CashIcon.SetActive(true);
			GoldIcon.SetActive(false);
			MoneyIcon.SetActive(false);
		}
		else
		{
			CashIcon.SetActive(false);
			GoldIcon.SetActive(false);
			MoneyIcon.SetActive(true);
		}
		

		priceText.text = price;

	}
	public void SettingName(string name)
	{
		// The name label is optional, so the call is skipped when none is assigned.
		if (NameText != null)
		{
			NameText.Init(name);
		}
	}
}
