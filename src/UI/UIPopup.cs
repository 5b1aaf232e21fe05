/*
 * Generic popup that activates one of several style objects and closes through an animation before
 * destroying itself.
 */
using UI.Popup;
using UnityEngine;
using static UIManager;

namespace UI
{
	[UIAtt("UIPopup")]
	public class UIPopup : UI
	{
		public delegate void EventDelegate();
		public enum PopupStyle
		{
			CommonOk,
			CommonOkCancel,
			CommonOkCancelResource,
			SkillInfo,
			NeedMaterial
		}

		public enum TEXT_POS
		{
			MainText,
		}
		/// <summary>
		/// Indexed by PopupStyle, so the array order must follow the enum, from CommonOk at 0
		/// through NeedMaterial at 4.
		/// </summary>
		[SerializeField]
		private DefualtPopupStyle[] styles;

		private DefualtPopupStyle activedStyle;

		#region Inherited
		public override bool IsStackable()
		{
			return true;
		}

		public override void OnClickEscape()
		{
			ClosePopup();
		}
		#endregion

		public void CloseAllStyle()
		{
			foreach (var style in styles)
			{
				if (style == null)
				{
					continue;
				}
				style.gameObject.SetActive(false);
			}
		}

		public DefualtPopupStyle Init(PopupStyle Style)
		{
			CloseAllStyle();
			activedStyle = styles[(int)Style];
			activedStyle.gameObject.SetActive(true);
			activedStyle.Init(this);

			return activedStyle;
		}

		public void OnButtonClick(GameObject button)
		{
			// Closes unless the active style reports the click as handled by returning true.
			if (activedStyle == null || activedStyle.OnButtonClick(button) == false)
			{
				ClosePopup();
			}
		}

		public void ClosePopup()
		{
			// Destruction waits for the close animation, which receives DestroySelf as its
			// callback.
			SyncAnimation.OnCloseAnim(gameObject, DestroySelf);
		}

		public void DestroySelf()
		{
			UIManager.Instance.Destory(this);
		}
	}

}
