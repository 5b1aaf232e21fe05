/*
 * Shows a signed value as a fill on one of two images: positive values fill the plus image,
 * negative values fill the minus image, and the other image is emptied, with the amount rounded
 * down to whole units.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
public class FiledImageForInt : MonoBehaviour {
	[SerializeField]
	Image			minusImage;
	[SerializeField]
	Image			plusImage;


	[SerializeField]
	int				imageUnitNum;

	public void Set(float value)
	{
		// Truncation toward zero snaps the value to steps of 1/imageUnitNum. With 10 units, 0.37
		// becomes 0.3 and -0.37 becomes -0.3. If imageUnitNum is 0 the result is NaN, so both
		// images are cleared.
		float adjustedRatePerUnit = (int)(value * imageUnitNum);
		adjustedRatePerUnit /= imageUnitNum;


		if(plusImage == null == false && adjustedRatePerUnit > 0)
		{
			if(minusImage == null == false)
			{
				minusImage.fillAmount = 0;
			}

			plusImage.fillAmount = adjustedRatePerUnit;
		}
		else if(minusImage == null == false && adjustedRatePerUnit < 0)
		{
			minusImage.fillAmount = -adjustedRatePerUnit;

			if(plusImage == null == false)
			{
				plusImage.fillAmount = 0;
			}
		}
		else
		{
			if(plusImage == null == false)
			{
				plusImage.fillAmount = 0;
			}

			if(minusImage == null == false)
			{
				minusImage.fillAmount = 0;
			}
		}
	}
}
}
