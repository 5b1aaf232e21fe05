/*
 * Shows a spell's icon, mana cost and a level; a null spell leaves the display as it was, and
 * SetLv changes only the level.
 */
using UnityEngine;

namespace UI {
	[UIManager.UIAtt("UICoinSpell")]
	public class UICoinSpell : UI {

		[SerializeField] private UnityEngine.UI.Image SpellImg;
		[SerializeField] private UIImageText MpImgTex;
		[SerializeField] private UIImageText LvImgTex;

		public void Init(Metadata.Spell spellData, int lv = 1)
		{
			if (spellData == null) return;

			SpellImg.sprite = spellData.IconImgSprite;
			MpImgTex.SetNum(spellData.Mana);
			LvImgTex.SetNum(lv);
		}

		public void SetLv(int lv)
		{
			LvImgTex.SetNum(lv);
		}
	}
}
