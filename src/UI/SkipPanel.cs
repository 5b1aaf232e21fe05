/*
 * While skipping, the panel runs game time at triple speed. OffSkip or destroying the panel sets
 * it back to normal. The static getter reads the flag from the panel UIManager holds and returns
 * false when there is none.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	[UIManager.UIAtt("SkipPanel")]
	public class SkipPanel : UI
	{
		bool IsSkiping;

		public static bool GetIsSkiping()
		{
			SkipPanel skipPanel = null;
			if (UIManager.Instance.TryGetPanel<SkipPanel>(out skipPanel))
			{
				return skipPanel.IsSkiping;
			}

			return false;
		}

		protected internal override void OnDestroy()
		{
			Time.timeScale = 1f;
			IsSkiping = false;
			base.OnDestroy();
		}

		public void OnSkip()
		{
			IsSkiping = true;
			Time.timeScale = 3f;
        }

		public void OffSkip()
		{
			IsSkiping = false;
			Time.timeScale = 1f;
		}

		void Start()
		{
			// Moving the panel to the end of its parent's children makes it draw above its
			// siblings.
			transform.SetSiblingIndex(transform.parent.childCount);
		}
	}
}
