/*
 * Lets the player edit their own name and the ranch name, storing both as GameController user
 * inputs. OnEnable loads the stored values and enables the ranch field only when a ranch_name
 * entry exists. Start sets length limits and hooks every edit to the apply-button check and the
 * character validator. The apply button writes the non-empty values, refreshes the signboard and
 * saves.
 */
using Assets.Scripts.Core;
using System;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIChangeNamesMenu : MonoBehaviour 
{
	private const string VALID_SYMBOLS = "a-zA-ZА-Яа-яЁёЄєЇїÄäÖöÜüẞßÀàÂâÆæÇçÉéÈèÊêËëÎîÏïÔôŒœÙùÛûÜüŸÿàèéìíòóùúÁáÉéÍíÑñÓóÚúÜü¿¿0-9_ -";
	private Regex _symbolsRegex = new Regex($"^[{VALID_SYMBOLS}]*$");
	/// <summary>
	/// This matches only when the first character is not a space, so a leading space is refused.
	/// </summary>
	private Regex _firstNoSpaceRegex = new Regex("^[^ ]");
	/// <summary>
	/// This matches two or more spaces in a row anywhere in the text.
	/// </summary>
	private Regex _multipleSpaces = new Regex("[ ]{2,}");
	[SerializeField]
	private Button _applyNamesButton;
	[SerializeField]
	private TMP_InputField _userNameInputField;
	[SerializeField]
	private TMP_InputField _ranchoNameInputField;

	public Button ApplyNamesButton => _applyNamesButton;
	public TMP_InputField UserNameInputField => _userNameInputField;
	public TMP_InputField RanchoNameInputField => _ranchoNameInputField;


	// Unity Methods

	private void OnEnable()
    {
		// With no stored ranch name the ranch field stays locked, and UpdateSubmitNamesButton then
		// does not require it.
		RanchoNameInputField.interactable = GameController.Instance.HasUserInput("ranch_name");
		UserNameInputField.text = GameController.Instance.GetUserInput("name");
		if (RanchoNameInputField.IsInteractable())
		{
			RanchoNameInputField.text = GameController.Instance.GetUserInput("ranch_name");
		}

    }

	private void Start()
	{
		// The user name may hold up to 15 characters and the ranch name up to 9.
		UserNameInputField.characterLimit = 15;
		UserNameInputField.onValueChanged.AddListener(UpdateSubmitNamesButton);
		UserNameInputField.onValidateInput = ValidateUserInputHandler;

		RanchoNameInputField.characterLimit = 9;
		RanchoNameInputField.onValueChanged.AddListener(UpdateSubmitNamesButton);
		RanchoNameInputField.onValidateInput = ValidateUserInputHandler;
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

	public void OnChangeNameButtonClick()
	{
		CloseWindow();
		if (!string.IsNullOrEmpty(UserNameInputField.text))
		{
			GameController.Instance.SetUserInput("name", UserNameInputField.text);
		}
		if (!string.IsNullOrEmpty(RanchoNameInputField.text))
		{
			GameController.Instance.SetUserInput("ranch_name", RanchoNameInputField.text);
			// The signboard shows the ranch name, so OnLanguageSwitch is broadcast to make its
			// components rebuild their text; nothing fails if no component handles it.
			Building building = GameController.Instance.Locations.GetBuildingByName("L1_Signboard");
			if (building != null)
            {
				building.Object.gameObject.BroadcastMessage("OnLanguageSwitch", SendMessageOptions.DontRequireReceiver);
			}
		}
		if (!string.IsNullOrEmpty(UserNameInputField.text) || !string.IsNullOrEmpty(RanchoNameInputField.text))
			StorageController.Instance.SaveAll(false, false);
	}

	private void UpdateSubmitNamesButton(string val)
	{
		// For example, the name "Ann" with a locked ranch field enables the button, while the same
		// name with an unlocked but empty ranch field leaves it disabled.
		bool interactable = !string.IsNullOrEmpty(UserNameInputField.text) && (!RanchoNameInputField.IsInteractable() || !string.IsNullOrEmpty(RanchoNameInputField.text));
		ApplyNamesButton.interactable = interactable;
	}

	/// <summary>
	/// Ввод имени польователя и названия ранчо
	/// </summary>
	public char ValidateUserInputHandler(string text, int charIndex, char ch)
	{
		// The check runs on the text as it would be after inserting ch at charIndex, and returning
		// the null character makes the input field drop the typed character. For example, typing a
		// space after "Bob " gives "Bob  ", which has two spaces in a row and is refused.
		var tt = text.Insert(charIndex, ch.ToString());

		if (!_firstNoSpaceRegex.IsMatch(tt))
			return '\0';

		if (_multipleSpaces.IsMatch(tt))
			return '\0';

		return ch;
	}
}
