using UnityEngine;
using UnityEngine.UI;

namespace UI.Communication
{
	/// <summary>
	/// One list of a tab: an own-entry slot on top, the scrolled list and a search field. Size 0
	/// keeps the top slot, size 1 gives the whole height to the list.
	/// </summary>
	public class State : MonoBehaviour
	{
		public Transform InfoSlot;
		public Transform ListParent;
		public GameObject InputParent;
		public InputField SearchInputText;

		[SerializeField] private ScrollRect scrollRect;
		[SerializeField] private Vector2[] listSizes;

		private Tap tap;

		public void Init(Tap tap, int size)
		{
			this.tap = tap;
			InfoSlot.gameObject.SetActive(size == 0);
			InputParent.SetActive(false);
			if (size < listSizes.Length)
			{
				(scrollRect.transform as RectTransform).sizeDelta = listSizes[size];
			}
			scrollRect.onValueChanged.AddListener(OnScrollChanged);
		}

		void OnScrollChanged(Vector2 value)
		{
			tap.OnScrollChanged(this, value);
		}

		public void OnClickSerch()
		{
			tap.OnClickSerch(this);
		}
	}
}
