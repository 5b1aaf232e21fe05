/*
 * Shows a fill level as segments: the value times the segment count, rounded, sets how many
 * leading objects are active.
 */
using UnityEngine;

public class UICutedFiledImage : MonoBehaviour {

    [SerializeField] private GameObject[] images = null;

    public void SetValue(float value)
    {
		// With 10 images, 0.26 gives 3 active and 0.24 gives 2.
		var imageCount = (int)((value * this.images.Length) + 0.5f);
		
        for(int i = 0 ; i < this.images.Length; ++i)
        {
            if(i < imageCount)
            {
               images[i].SetActive(true);
            }
            else
            {
                images[i].SetActive(false);
            }
        }
    }
}
