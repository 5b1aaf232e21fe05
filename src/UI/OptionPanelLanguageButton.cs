/*
 * Labels one language-picker entry with the setting text read in that entry's own language;
 * clicking it passes the language to the open OptionPanel's SetLanguage.
 */
using Galrolio;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	public class OptionPanelLanguageButton : UI 
	{
		[SerializeField]
		Text languageName;
		SystemLanguage language;
		
		public void Init(SystemLanguage language)
		{
			this.language = language;

			var text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.Setting, 1));
			languageName.text = text.GetText(language);
		}

		public void OnClickButton()
		{
			var optionPanel = UIManager.Instance.Get<OptionPanel>();
			optionPanel.SetLanguage(language);
		}
	}
}
