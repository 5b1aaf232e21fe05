/*
 * Prints dialog text in a bubble whose box is sized once in Init from the text's preferred size;
 * Normal bubbles finish or close on input.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	[global::UIManager.UIAtt("UISpeechBubble")]
	public class UISpeechBubble : UITextPrinter
	{
		public enum BubbleType
		{
			Normal,
			Cloud,
		}
		private BubbleType bubbleType;
		[SerializeField] private Image bubbleBox = null;

		private void Start()
		{
			transform.SetSiblingIndex(0);
		}

		public void Init(BubbleType type, string bubble, Metadata.Text metadata)
		{
			base.Init(metadata);
			bubbleType = type;

			Text text = DialogText.GetTextComponent();
			// The full text is set briefly so its preferred size can be measured, then reset to 0
			// before printing.
			SetStringLength(DialogText.TextString.Length);

			RectTransform rectTr = bubbleBox.rectTransform;

			float x = (float)text.preferredWidth;
			float y = (float)text.preferredHeight;

			// When the text is wider than its box, width is capped and height grows by half a font
			// size per extra line: a preferred width 3.2 times the box gives (int)2.7 = 2, adding
			// one font size.
			if (x > text.rectTransform.sizeDelta.x)
			{
				x = text.rectTransform.sizeDelta.x;
				float lineRate = text.preferredWidth / text.rectTransform.sizeDelta.x;
				int currentLine = (int)(lineRate - 0.5f);
				y += text.fontSize * currentLine * 0.5f;
			}

			if (x < 120)
			{
				x = 120;
			}

			rectTr.sizeDelta = new Vector2(x + 20, y + 10);

			SetStringLength(0);
		}



		protected override void Update()
		{
			base.Update();

			if (bubbleType == BubbleType.Normal)
			{
				if (Input.anyKeyDown || SkipPanel.GetIsSkiping())
				{
					if (DialogText.IsDone)
					{
						Destroy(this.gameObject);
					}
					else
					{
						SetStringLength(DialogText.TextString.Length);
					}
				}
			}
		}

		public override void RefreshUI()
		{
			base.RefreshUI();
		}
	}
}
