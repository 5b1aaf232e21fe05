/*
 * Shows the coin-mode score, set through RefreshCoin, as an image number.
 */
using UnityEngine;

namespace UI
{
	[UIManager.UIAtt("CoinModePanel")]
	public class CoinModePanel : UI 
	{
		[SerializeField]
		UIImageText coinModeCount; 

		public void RefreshCoin(int score)
		{
			coinModeCount.SetNum(score);
		}
	}
}
