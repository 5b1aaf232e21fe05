/*
 * Shows exactly one of three tutorial finger objects at a time, and can flip the panel
 * horizontally.
 */
using UnityEngine;

namespace UI
{
	[UIManager.UIAtt("Tutorial_FingerPanel")]
	public class UITutorialFingerPanel : UI	
	{
		[SerializeField]
		private GameObject TopFinger;
		[SerializeField]
		private GameObject BotFinger;
		[SerializeField]
		private GameObject DragFinger;

		private bool isMirror = false;

		public void OnDragFinger()
		{
			DragFinger.SetActive(true);
			BotFinger.SetActive(false);
			TopFinger.SetActive(false);
		}

		public void OnTopFinger()
		{
			TopFinger.SetActive(true);
			BotFinger.SetActive(false);
			DragFinger.SetActive(false);
		}

		public void OnBotFinger()
		{
			TopFinger.SetActive(false);
			BotFinger.SetActive(true);
			DragFinger.SetActive(false);
		}

		/// <summary>
		/// Each call with true negates the x scale, so two calls restore the original. Passing
		/// false never flips it back.
		/// </summary>
		public void OnMirror(bool mir)
		{
			isMirror = mir;
			if(isMirror == true)
			{
				Vector3 temp = transform.localScale;
				temp.x = -temp.x;
				transform.localScale = temp;
			}
		}
	}
}
