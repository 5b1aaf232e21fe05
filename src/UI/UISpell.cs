/*
 * Declares a UI panel holding one spell icon image.
 */
using UnityEngine;

namespace UI
{
	public class UISpell : UI
	{
		[SerializeField] private UnityEngine.UI.Image spellIcon = null;
	}
}
