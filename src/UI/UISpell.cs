using UnityEngine;

namespace UI
{
	public class UISpell : global::UI
	{
		[SerializeField] private UnityEngine.UI.Image spellIcon = null;
	}
}
