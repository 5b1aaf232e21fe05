/*
 * Wraps a clickable button whose label comes from a text table entry and whose image turns gray
 * while disabled; clicks are forwarded to the Tap object handed to Init.
 */
using UnityEngine;
using System;
using UI;

namespace UI.Communication
{
	public class Button : MonoBehaviour
	{
		[SerializeField] private Material grayColorMaterial = null;
		[SerializeField] private Util.TableText Text = null;
		[SerializeField] private UnityEngine.UI.Image btnImage = null;
		public bool IsBtnEnable;

		/// <summary>
		/// Set before Init calls SetBtnEnable, so when true every SetBtnEnable call returns early,
		/// including the one in Init, and IsBtnEnable and the image keep their earlier state.
		/// </summary>
		[NonSerialized] public bool FixBtnEnable;

		private Tap colosseumTapState;

		public void Init(int tableIndex, bool isEnable, bool fixBtnEnable, Tap colosseumTapState)
		{
			FixBtnEnable = fixBtnEnable;

			this.SetBtnEnable(isEnable);
			gameObject.name = tableIndex.ToString();
			this.colosseumTapState = colosseumTapState;

			this.Text.Init(Enums.TextCategory.System, tableIndex);
		}
		public void OnClick()
		{
			this.colosseumTapState.OnClickButton(this);
		}
		public void SetBtnEnable(bool enableValue)
		{
			if (FixBtnEnable)
			{
				return;
			}

			// Init calls SetBtnEnable before storing the Tap object, so on a first Init this is
			// null and the material is applied even when the value already matches.
			if (this.colosseumTapState != null)
			{
				if (IsBtnEnable == enableValue)
				{
					return;
				}
			}

			IsBtnEnable = enableValue;
			btnImage.material = enableValue ? null : grayColorMaterial;
		}
	}
}
