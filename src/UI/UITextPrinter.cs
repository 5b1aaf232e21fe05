/*
 * Reveals table text over time by growing a character count each frame until the text reports it
 * is done.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	[UIManager.UIAtt("UITextPrinter")]
	public class UITextPrinter : UI
	{
		[SerializeField]
		protected Util.TableText DialogText;

		public float DialogSpeed;
		public float Length;
		protected Metadata.Text metadata;
		private Text textComponent;

		public bool IsDone
		{
			get { return DialogText.IsDone; }
		}

		void Start()
		{
		}

		public virtual void Init(Metadata.Text metadata)
		{
			this.metadata = metadata;
			DialogText.Init(metadata);
			textComponent = DialogText.GetTextComponent();
			// Left-aligned text narrower than its rect is moved right by half the spare width. For
			// example, a rect of 400 with text of 300 gives x = 50. Wider text goes back to x = 0.
			if (textComponent.alignment == TextAnchor.LowerLeft || textComponent.alignment == TextAnchor.MiddleLeft || textComponent.alignment == TextAnchor.UpperLeft)
			{
				Vector3 textWidth = DialogText.transform.localPosition;
				if (textComponent.preferredWidth < textComponent.rectTransform.rect.width)
				{
					textWidth.x = textComponent.rectTransform.rect.width * 0.5f - textComponent.preferredWidth * 0.5f;
				}
				else
				{
					textWidth.x = 0.0f;
				}
				DialogText.transform.localPosition = textWidth;	
			}			
			// Only the metadata overload resets Length. The category overload keeps the count it
			// had before.
			Length = 0;
			Init();
		}

		public virtual void Init(Enums.TextCategory category, int index)
		{
			DialogText.Init(category, index);
			Init();
		}

		private void Init()
		{
			DialogText.SetStringLength(0);		// Edit 값을 초기화한다
		}

		protected virtual void Update()
		{
			if (DialogText.IsDone == false)
			{
				// Length holds a fractional count. At a speed of 30 and 60 fps it grows by 0.5 per
				// frame, and the text shows its whole part.
				Length += DialogSpeed * Time.deltaTime;
				DialogText.SetStringLength((int)Length);	
			}
		}

		/// <summary>
		/// Calling this skips ahead or back to a given character count. Update then keeps growing
		/// it from there.
		/// </summary>
		public void SetStringLength(int length)
		{
			Length = length;

			RefreshUI();
		}

		public override void RefreshUI()
		{
			if (DialogText == null)
				return;

			DialogText.SetStringLength((int)Length);
		}
	}
}
