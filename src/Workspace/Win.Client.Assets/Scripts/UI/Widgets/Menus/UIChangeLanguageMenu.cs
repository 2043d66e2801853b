/*
 * Builds one button per language in Language.languageFilter and switches the game language when a
 * button is pressed. Start copies the filter into _languages and creates the buttons in the same
 * order, so a button's index is also its language's index. Languages missing from availLanguages
 * get a button that cannot be pressed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class UIChangeLanguageMenu : MonoBehaviour 
{
	[SerializeField]
	private GameObject _languageBtnTmplate;

	public static List<string> availLanguages = new List<string>()
	    {
	        "RU",
	        "EN",
	        "ZH_CN",
	        "FR",
	        "DE",
	        "IT",
	        "ES",
	        "ZH_TW",
                "ID",
                "KO",
                "JA",
                 "TR",
                 "NO",
                 "PT",
	    };
	
	private string[] _languages;
	private List<UILanguageButton> _buttons;
	
	// Unity Methods
	
	private void Start()
    {
		_languages = Language.languageFilter.ToArray();

		CreateButtons();
    }

	// Our Methods

	public void CloseWindow()
    {
		gameObject.SetActive(false);
    }

	public void ShowWindow()
    {
		gameObject.SetActive(true);
    }

	public void SwitchLanguage(int languageIndex)
    {
		Language.SwitchLanguage(_languages[languageIndex]);

		// Only the pressed button is marked active, and then every active object is localized
		// again.
		for (int i = 0; i < _buttons.Count; i++)
		{
			_buttons[i].Active = i == languageIndex;
		}

		UIMainController.LocalizeActiveObjects();
    }

	private void CreateButtons()
    {
		_buttons = new List<UILanguageButton>();
        int index = 0;

		foreach (string language in Language.languageFilter.ToArray())
		{
			Transform languageBtnTransform = InstantiateExtension.InstantiateClone(_languageBtnTmplate, _languageBtnTmplate.GetComponent<Transform>(), Sibling.SetAsLastSibling);
			UILanguageButton button = languageBtnTransform.GetComponent<UILanguageButton>();

			button.Text.text = language;

			// The index is copied on each iteration so each listener keeps its own value;
			// capturing index itself would give every button the final count.
			int closureIndex = index;
			button.ToggleBtn.onClick.AddListener(() => { SwitchLanguage(closureIndex); });

			// Flag sprites are looked up by language code, so EN loads icon_EN.
			button.FlagImage.sprite = AssetBundlesLoader.Instance.GetResourceAsset<Sprite>("commonresources", "LanguageIcons", "icon_" + _languages[closureIndex], "png", true);
			if (!availLanguages.Contains(language))
			{
				button.ToggleBtn.interactable = false;
			}

			index++;

			_buttons.Add(button);
		}

		// The template is hidden after cloning so that it does not show as an extra button.
		_languageBtnTmplate.SetActive(false);
    }
}
