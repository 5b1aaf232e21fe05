/*
 * Draws an integer as a row of sprite images, one image per character. The number is zero-padded
 * and can be comma-grouped. The image list is grown or shrunk to match, then each image gets its
 * sprite, size and colour. The row is laid out left to right as prefix rects, then digits, then
 * suffix rects, starting from an offset that depends on the alignment. Width is the total laid-out
 * width, and Height is the tallest sprite's texture height.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace UI
{
public class UIImageText : UI
{
	[SerializeField]
	public GameObject			TransformParent;
	[Header("Font")]
	[SerializeField]
	public ObjSpriteFont		fonts;
	[SerializeField]
	public string				Prefix;
	[SerializeField]
	public float				TextScale = 0.01f;
	[SerializeField]
	public float				CustomSize = 1;
	[SerializeField]
	public Color				FontColor = Color.white;

	[SerializeField]
	TextAnchor					alignment = TextAnchor.MiddleLeft;
	[Header("Display")]
	[SerializeField]
	public FlexibleScaleFair[]	FlexibleScales;
	[SerializeField]
	public int					MinLength;
	
	[SerializeField]
	public bool					IsDisplayPlMiSign;


	[SerializeField]
	bool						useAnchoredPosition = false;
	[Header("Option")]
	[SerializeField]
	bool						separatorComma = true;
	[SerializeField]
	RectTransform[]				prefixRectTransforms = new RectTransform[0];
	[SerializeField]
	RectTransform[]				subfixRecTransforms = new RectTransform[0];

	#region Uint
	[SerializeField]
	public int					Layer = 0;
	[SerializeField]
	public int					SortOrder = 0;
	[Header("UnityUI")]
	[SerializeField]
	bool						racastTarget = true;
	#endregion

	#region Debug
	[Header("Debug")]
	[SerializeField]
	public bool					refresh;
	/// <summary>
	/// Holds the value that is shown. The serialized value is applied in Awake.
	/// </summary>
	[SerializeField]
	int							num = 0;
	#endregion

	/// <summary>
	/// These are the character images in display order. The list is rebuilt by ResetSpriteCounter,
	/// so entries should not be edited by hand.
	/// </summary>
	[Header("NoNevermindOnEditor")]
	public List<Image>			imageObjectList = new List<Image>();

	private bool				Inited = false;

	public List<Sprite>			SpriteList = new List<Sprite>();

	RectTransform				rectTransform;

	/// <summary>
	/// Setting refresh in the Inspector redraws the current number once. The flag is then cleared.
	/// </summary>
	void Update()
	{
		if (refresh)
		{
			SetNum();
		}

		refresh = false;
	}

	public int Length
	{
		get { return imageObjectList.Count; }
	}

	public float Width
	{
		get;
		private set;
	}

	public float Height
	{
		get;
		private set;
	}

	void Awake()
	{
		if (TransformParent == null)
			TransformParent = gameObject;
		SetNum(num);
	}

	public void SetSpriteText(string text)
	{
	}

	/// <summary>
	/// Negative numbers are ignored. After the first draw, setting the same number again does no
	/// work.
	/// </summary>
	public void SetNum(int num)
	{
		if(num < 0)
		{
			return;
		}

		if(num == this.num && Inited == true)
		{
			return;
		}
		this.num = num;

		SetNum();
		Inited = true;
	}

	public int GetNum()
	{
		return num;
	}

	/// <summary>
	/// Pads with leading zeros by recursion, one zero per call. For example, "7" with a minLength
	/// of 3 becomes "07" and then "007".
	/// </summary>
	public string GetStringOfMinLangth(string numString, int minLength)
	{
		if(numString.Length < minLength)
		{
			return GetStringOfMinLangth("0" + numString, minLength);
		}

		return numString;
	}

	/// <summary>
	/// One entry maps a text length to a scale for GetScaleFromFlexible.
	/// </summary>
	[System.Serializable]
	public struct FlexibleScaleFair
	{
		public int				length;
		public float			Scale;
	}

	void SetNum()
	{
		string numString = GetStringOfMinLangth(num.ToString(), MinLength);
		if(separatorComma)
		{
			string oriText = numString;
			int strLength = oriText.Length;
			numString = string.Empty;
			// Works back from the end in groups of three. For "1234567", i=4 gives ",567" and i=1
			// gives ",234,567". The loop stops before index 0, so no comma is put first.
			for (int i = strLength - 3; i >= 1; i -= 3)
			{
				numString = "," + oriText.Substring(i, 3) + numString;
			}

			// The leading group holds whatever is left. For "1234567", 7 % 3 = 1 gives
			// "1,234,567". For "123", the remainder of 0 becomes 3 so the whole string is kept.
			int write = strLength % 3;
			if(write == 0 && strLength >= 3)
			{
				write = 3;
			}
			numString = oriText.Substring(0, write) + numString;
			
			// A plus sign is added only on this comma path and only for positive numbers.
			if(IsDisplayPlMiSign && num > 0)
			{
				numString = "+" + numString;
			}
		}

		int stringLength = numString.Length;
		Width = 0;
		Height = 0;


		// If an image cannot be created, the method stops here with Width and Height already reset
		// to 0.
		if(ResetSpriteCounter(stringLength) == false)
		{
			return;
		}


		float width = 0;

		// Prefix and suffix widths are counted into Width before the digits so that alignment can
		// use the full width.
		for (int i = 0; i < prefixRectTransforms.Length; i++)
		{
			Width += prefixRectTransforms[i].rect.width;
		}

		for (int i = 0; i < subfixRecTransforms.Length; i++)
		{
			Width += subfixRecTransforms[i].rect.width;
		}

		if(FlexibleScales != null && FlexibleScales.Length > 0)
		{
			TextScale = GetScaleFromFlexible(stringLength);
		}

		for (int i = 0; i < stringLength; i++)
		{
			// The font lookup key is Prefix followed by one character, which can be a digit, a
			// comma or a plus sign.
			var sprite = fonts.GetSprite(Prefix + numString.Substring(i, 1));
			
			imageObjectList[i].sprite = sprite;
			imageObjectList[i].color = FontColor;
			imageObjectList[i].raycastTarget = racastTarget;
			// Height uses the unscaled texture height, not the sized height.
			Height = Mathf.Max(Height, imageObjectList[i].sprite.textureRect.height);

			Vector2 v;
			v = new Vector2();
			v.y = TextScale;
			// The height is TextScale and the width keeps the sprite's aspect. For example, a
			// sprite 30 wide over a texture 60 high with a TextScale of 40 gives 20 × 40.
			v.x = TextScale * sprite.rect.width / sprite.textureRect.height;
			imageObjectList[i].rectTransform.sizeDelta = v;

			// Only CustomSize times the image width is added. Layout below advances by the same
			// amount, so neighbouring digits overlap or spread out as CustomSize moves away from
			// 1.
			width = CustomSize * v.x;
			Width += width;
		}

		float startRate = 0;
		if(useAnchoredPosition == false)
		{
			// Left alignment starts near 0, offset by half the width that CustomSize removes from
			// the first sprite. Centre alignment starts at half of Width to the left, and right
			// alignment starts a full Width to the left.
			if (alignment == TextAnchor.LowerLeft || alignment == TextAnchor.MiddleLeft || alignment == TextAnchor.UpperLeft)
			{
				startRate = (1 - CustomSize) * imageObjectList[0].sprite.textureRect.width * 0.5f;
			}
			else if (alignment == TextAnchor.UpperCenter || alignment == TextAnchor.MiddleCenter || alignment == TextAnchor.LowerCenter)
			{
				startRate = -Width * 0.5f;
			}
			else if (alignment == TextAnchor.UpperRight || alignment == TextAnchor.MiddleRight || alignment == TextAnchor.LowerRight)
			{
				startRate = -Width;
			}
		}
		else
		{
			// In anchored mode there is no offset. Instead, the object's own rect is resized to
			// Width and anchoring positions it.
			if(rectTransform == null)
			{
				rectTransform = transform as RectTransform;
			}

			rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Width);
		}


		// Each rect's centre is placed half its width past the running start. The pivot is set to
		// the centre while the position is written, then restored.
		for (int i = 0; i < prefixRectTransforms.Length; i++)
		{
			Vector3 v = new Vector3(startRate, 0, 0);
			width = prefixRectTransforms[i].rect.width * 0.5f;	
			v.x += width;
			var pivot = prefixRectTransforms[i].pivot;
			prefixRectTransforms[i].pivot = Vector2.one * 0.5f;	
			
			if(useAnchoredPosition == false)
			{
				prefixRectTransforms[i].localPosition = v;
			}
			else
			{	
				prefixRectTransforms[i].anchoredPosition = v;
			}

			prefixRectTransforms[i].pivot = pivot;
			
			startRate += width * 2;
		}

		// Digits advance by the same CustomSize-scaled width that was summed into Width.
		foreach(var image in imageObjectList)
		{
			Vector3 v = new Vector3(startRate, 0, 0);
			width = CustomSize * image.rectTransform.sizeDelta.x * 0.5f;
			v.x += width;

			if (useAnchoredPosition == false)
			{
				image.rectTransform.localPosition = v;
			}
			else
			{
				image.rectTransform.anchoredPosition = v;
			}
			
			startRate += width * 2;
		}

		for (int i = 0; i < subfixRecTransforms.Length; i++)
		{
			Vector3 v = new Vector3(startRate, 0, 0);
			width = subfixRecTransforms[i].rect.width * 0.5f;
			v.x += width;
			var pivot = subfixRecTransforms[i].pivot;
			subfixRecTransforms[i].pivot = Vector2.one * 0.5f;
			if(useAnchoredPosition == false)
			{
				subfixRecTransforms[i].localPosition = v;
			}
			else
			{
				subfixRecTransforms[i].anchoredPosition =v;
			}
			subfixRecTransforms[i].pivot = pivot;

			startRate += width * 2;
		}
	}

	/// <summary>
	/// Scans for the first entry whose length is at least textLength, so entries are expected in
	/// increasing length order. Text no longer than the first entry, or a single entry, uses the
	/// first scale. Text longer than every entry uses the last scale. Otherwise the two entries
	/// that bound it are passed to Util.Math. That call uses Length, which matches textLength here
	/// because ResetSpriteCounter has already run.
	/// </summary>
	float GetScaleFromFlexible(float textLength)
	{
		int n = 0;
		for(; n < FlexibleScales.Length; n++)
		{
			if (textLength <= FlexibleScales[n].length)
				break;
		}

		if (textLength <= FlexibleScales[0].length || FlexibleScales.Length == 1)
		{
			return FlexibleScales[0].Scale;
		}
		else if (n < FlexibleScales.Length)
		{
			float rate = Util.Math.ValueToRate(FlexibleScales[n - 1].length, FlexibleScales[n].length, Length);

			return Util.Math.RateToValue(FlexibleScales[n - 1].Scale, FlexibleScales[n].Scale, rate);
		}
		else
		{
			return FlexibleScales[n - 1].Scale;
		}
	}

	/// <summary>
	/// Images are created until the list reaches count, and the method returns false if any
	/// creation fails. Extra images are destroyed from the front, which is harmless because every
	/// remaining image is reassigned afterwards.
	/// </summary>
	bool ResetSpriteCounter(int count)
	{
		while (count > imageObjectList.Count)
		{
			var obj = AddSprite();

			if (obj == null)
			{
				return false;
			}
			imageObjectList.Add(obj);
		}

		while (count < imageObjectList.Count)
		{
			var obj = imageObjectList[0];
			imageObjectList.Remove(obj);
			GameObject.Destroy(obj.gameObject);
		}
		return true;
	}

	/// <summary>
	/// Clones the shared GlobalImage under TransformParent with an identity local transform and a
	/// height of TextScale. It returns null when the resource manager or its GlobalImage is
	/// missing.
	/// </summary>
	Image AddSprite()
	{
		if (TransformParent == null)
			TransformParent = gameObject;

		Image imageObject = null;
		if (ResourceManagerNew.Instance == null || ResourceManagerNew.Instance.GlobalImage == null)
		{
			Util.Debug.LogError("Could not found ResourceManagerNew.Instance.GlobalImage");
			return null;
		}

		imageObject = GameObject.Instantiate<Image>(ResourceManagerNew.Instance.GlobalImage);

		if (imageObject == null)
		{
			return null;
		}

		imageObject.transform.SetParent(TransformParent.transform);
		imageObject.transform.localPosition = Vector3.zero;
		imageObject.transform.localScale = Vector3.one;
		imageObject.transform.localRotation = Quaternion.identity;
		imageObject.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, TextScale);
		return imageObject;
	}

	/// <summary>
	/// FontColor is stored as well, so later redraws keep the new colour.
	/// </summary>
	public void SetColor(Color c)
	{
		FontColor = c;
		for (int i = imageObjectList.Count, n = 0; n < i; n++)	
		{
			imageObjectList[n].color = c;
		}
	}
}
}
