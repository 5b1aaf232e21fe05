/*
 * Shows one object of a set and hides the rest; an index outside the array hides them all.
 */
using UnityEngine;

namespace UI {
	[UIManager.UIAtt("TutoClassPanel")]
	public class TutoClassPanel : UI 
	{
		[SerializeField] private GameObject[] classList = null;


		public void ActiveClass(int index)
		{
			for(int i = 0; i < classList.Length;i++)
			{
				if(i == index)
					classList[i].SetActive(true);
				else
					classList[i].SetActive(false);
			}
		}
	}
}
