/*
 * Displays a non-negative integer as a row of digit sprites taken from an ObjSpriteFont,
 * optionally grouped with commas and framed by fixed prefix and suffix images, laid out along x by
 * alignment. SetNum(int) stores the number and rebuilds the layout only when it changes; setting
 * refresh makes Update rebuild it with the stored number, and Update reapplies FontColor to the
 * digit sprites every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjSpriteText : MonoBehaviour
{
	public bool refresh = false;
	
	public GameObject TransformParent;
	public Color FontColor = Color.white;
	public string Prefix;

    [SerializeField]
    private SpriteRenderer[] prefixImages;

    [SerializeField]
    private SpriteRenderer[] subfixImages;

    [SerializeField]
	private bool separatorComma = true;
	
	public ObjSpriteFont fonts = null;
	public float TextScale = 0.01f;

	public int Layer;
	public int SortOrder;
	public float CustomSize = 1.0f;

	public List<SpriteRenderer> spriteRendererList = new List<SpriteRenderer>();

	[SerializeField]
	private int num = 0;
	private bool Inited = false;

	[SerializeField]
	private TextAnchor alignment = TextAnchor.MiddleLeft;



	public List<Sprite> SpriteList = new List<Sprite>();

	void Update()
	{
		if (refresh)
		{
			SetNum();
		}
		refresh = false;

		for (int i = 0; i < spriteRendererList.Count; i++)
		{
			spriteRendererList[i].color = FontColor;
		}
	}

	public int Length
	{
		get { return spriteRendererList.Count; }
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

    private void Awake()
    {
        // Digit sprites are parented here and this object's scale is set from TextScale.
        if (TransformParent == null)
		{
			TransformParent = this.gameObject;
		}
    }
    
	public void SetSpriteText(string text)
	{

	}

	public void SetNum(int num)
	{
		if (num < 0)
		{
			return;
		}

		if (num == this.num && Inited == true)
		{
			return;
		}

		this.num = num;
		SetNum();
		Inited = true;
	}

	private void SetNum()
	{
		// Layout below is in unscaled units, sprite pixel width times 0.01, so TextScale on the
		// parent sets the final size.
		TransformParent.transform.localScale = TextScale * Vector3.one;

		string strnum = num.ToString();

		// Groups of three are taken from the right: 1234567 gives ,567 then ,234, and the leading
		// 7 % 3 = 1 digit makes 1,234,567; for six digits the remainder 0 becomes 3, giving
		// 123,456.
		if (separatorComma == true)
		{
			string strsave = strnum;
			int size = strsave.Length;
			strnum = string.Empty;

			for (int i = size - 4; i >= 0; i -= 3)
			{
				strnum = "," + strsave.Substring(i + 1, 3) + strnum;
			}

			var start = size % 3;
			if (start == 0 && size >= 3)
			{
				start = 3;
			}
			strnum = strsave.Substring(0, start) + strnum;
		}

		int digit = strnum.Length;
		Width = 0f;
		Height = 0f;

		// Fails only if a SpriteRenderer could not be added; the sizes then stay zero.
		if (ResetSpriteCounter(digit) == false)
		{
			return;
		}
		
		float fw = 0f;

        for (int i = 0; i < prefixImages.Length; i++)
        {
            SpriteRenderer sr = prefixImages[i];
            Width += this.CustomSize * sr.transform.localScale.x * sr.sprite.rect.width * 0.01f;
        }

        for (int i = 0; i < subfixImages.Length; i++)
        {
            SpriteRenderer sr = subfixImages[i];
            Width += this.CustomSize * sr.transform.localScale.x * sr.sprite.rect.width * 0.01f;
        }

		for (int i = 0; i < digit; i++)
		{
			// Each character, commas included, is looked up as Prefix plus that character. Height
			// is the tallest sprite in pixels; Width sums digit, prefix and suffix widths in
			// units.
			spriteRendererList[i].sprite = fonts.GetSprite(Prefix + strnum.Substring(i, 1));
			spriteRendererList[i].color = this.FontColor;
			spriteRendererList[i].sortingOrder = this.SortOrder;
			Height = Mathf.Max(Height, spriteRendererList[i].sprite.rect.height);
			fw = this.CustomSize * spriteRendererList[i].sprite.rect.width * 0.01f;
			Width += fw;
        }
        fw = 0f;
        float fsave = 0f;
		// fsave is the left edge of the run: centered text starts at -Width/2 and right-aligned at
		// -Width; left alignment shifts by half the width lost when CustomSize shrinks the first
		// digit.
		if (alignment == TextAnchor.UpperLeft || alignment == TextAnchor.MiddleLeft || alignment == TextAnchor.LowerLeft)
		{
            fsave = (1 - this.CustomSize) * spriteRendererList[0].sprite.rect.width * 0.005f;
        }
		else if (alignment == TextAnchor.UpperCenter || alignment == TextAnchor.MiddleCenter || alignment == TextAnchor.LowerCenter)
		{
			fsave = -Width * 0.5f;
		}
		else if (alignment == TextAnchor.UpperRight || alignment == TextAnchor.MiddleRight || alignment == TextAnchor.LowerRight)
		{
			fsave = -Width;
		}

        for (int i = 0; i < prefixImages.Length; i++)
        {
            SpriteRenderer sr = prefixImages[i];
            // Sprites are centered on their position, so each is placed half its width past the
            // current edge, then the edge moves by its full width.
            Vector3 pos = new Vector3(fsave, 0f, 0f);
            fw = this.CustomSize * sr.transform.localScale.x * sr.sprite.rect.width * 0.005f;
            pos.x += fw;
            sr.transform.localPosition = pos;
            fw = this.CustomSize * sr.transform.localScale.x * sr.sprite.rect.width * 0.01f;
            fsave += fw;
        }
        

		for (int i = 0; i < spriteRendererList.Count; i++)
		{
			SpriteRenderer sr = spriteRendererList[i];
			Vector3 pos = new Vector3(fsave, 0f, 0f);
			fw = this.CustomSize * sr.sprite.rect.width * 0.005f;
			pos.x += fw;
			sr.transform.localPosition = pos;
            fw = this.CustomSize * sr.sprite.rect.width * 0.01f;
            fsave += fw;
        }

        for (int i = 0; i < subfixImages.Length; i++)
        {
            SpriteRenderer sr = subfixImages[i];
            Vector3 pos = new Vector3(fsave, 0f, 0f);
            fw = this.CustomSize * sr.transform.localScale.x * sr.sprite.rect.width * 0.005f;
            pos.x += fw;
            sr.transform.localPosition = pos;
            fw = this.CustomSize * sr.transform.localScale.x * sr.sprite.rect.width * 0.01f;
            fsave += fw;
        }
    }

	private bool ResetSpriteCounter(int count)
	{
		while (count > spriteRendererList.Count)
		{
			SpriteRenderer sr = AddSprite();
			if (sr == null)
			{
				return false; // Sprite Null Error
			}
			spriteRendererList.Add(sr);
		}

		// Shrinking destroys from the front; every kept renderer gets a new sprite in SetNum, so
		// which ones are kept does not matter.
		while (count < spriteRendererList.Count)
		{
			SpriteRenderer sr = spriteRendererList[0];
			spriteRendererList.Remove(sr);
			GameObject.Destroy(sr.gameObject);
		}
		return true;
	}

	private SpriteRenderer AddSprite()
	{
		// New renderers go on this object's layer under TransformParent with an identity local
		// transform, so TextScale applies to them.
		GameObject go = new GameObject();
		go.layer = this.gameObject.layer;
		SpriteRenderer sr = go.AddComponent(typeof(SpriteRenderer)) as SpriteRenderer;
		go.name = "sprite";
		if (sr == null)
		{
			return null;
		}

		sr.transform.parent = TransformParent.transform;
		sr.transform.localPosition = Vector3.zero;
		sr.transform.localScale = Vector3.one;
		sr.transform.localRotation = Quaternion.identity;

		return sr;
	}
}
