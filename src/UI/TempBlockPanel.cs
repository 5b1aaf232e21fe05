/*
 * A blocking panel that can follow a named sibling. Each frame it places itself right after that
 * sibling. RefreshUI moves it to the top and clears the target, so Init has no effect unless it is
 * called after RefreshUI.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	[UIManager.UIAtt("TempBlockPanel")]
	public class TempBlockPanel : UI
	{
		string targetName;

		public void Init(string targetName)
		{
			this.targetName = targetName;
		}

		/// <summary>
		/// UI가 Instantiate에 의해서 만들어진 경우 위치를 기본으로 보정해줄수 있는 호출해줌
		/// ex) UIManager.Show()
		/// </summary>
		public override void RefreshUI()
		{
			base.RefreshUI();
			transform.SetSiblingIndex(transform.parent.childCount);
			targetName = string.Empty;
		}

		public void Update()
		{
			if (string.IsNullOrEmpty(targetName))
			{
				return;
			}

			// Only direct children of the parent are searched. If the target is not found, the
			// panel keeps its current order.
			Transform targetTransform = transform.parent.FindChild(targetName);
			if (targetTransform == null)
			{
				return;
			}			

			transform.SetSiblingIndex(targetTransform.transform.GetSiblingIndex() + 1);
		}

		public void CloseBtn()
		{
			UIManager.Instance.Hide<TempBlockPanel>();
		}
	}
}
