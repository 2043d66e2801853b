/*
 * Popup that asks the player for a line of text and returns it through the popup callback as
 * Accepted with the text as custom data. Keystrokes are filtered as they are typed, and the submit
 * button shows an inactive overlay while the field is empty. Enter, Keypad Enter and Escape all
 * try to submit rather than close.
 */
using UnityEngine;
using TMPro;

using System.Text.RegularExpressions;
using UnityEngine.UI;


public class UIUserInputWindow : UIPopupWindow
{
  public TMP_Text textElement;

  public TMP_InputField inputField;

  public TMP_Text placeHolderElement;

  public Image noActiveButton;

  private const string VALID_SYMBOLS = @"a-zA-ZА-Яа-яЁёЄєЇїÄäÖöÜüẞßÀàÂâÆæÇçÉéÈèÊêËëÎîÏïÔôŒœÙùÛûÜüŸÿàèéìíòóùúÁáÉéÍíÑñÓóÚúÜü¿¿0-9_ -";
  private Regex _symbolsRegex = new Regex("^[" + @"a-zA-ZА-Яа-яЁёЄєЇїÄäÖöÜüẞßÀàÂâÆæÇçÉéÈèÊêËëÎîÏïÔôŒœÙùÛûÜüŸÿàèéìíòóùúÁáÉéÍíÑñÓóÚúÜü¿¿0-9_ -" + "]*$");
  private Regex _firstNoSpaceRegex = new Regex("^" + "[^ ]");
  private Regex _multipleSpaces = new Regex("[ ]{2,}");

  protected override void CreateWindow()
  {
    base.CreateWindow();
    
    UpdateSubmitButtonSprite(string.Empty);

    inputField.onValueChanged.AddListener(UpdateSubmitButtonSprite);

    // When this hook returns '\0', TMP_InputField drops the typed character.
    inputField.onValidateInput = OnValidateInput;
  }

  public override void TryCloseWindowByEscapeButton()
  {
    OnSubmitButtonClick();
  }

  public void OpenPopup(System.Action<PopupCallbackParameters> callback, UserInputPopupParameters parameters)
  {
    UpdateSubmitButtonSprite(string.Empty);

    placeHolderElement.text = Language.Get("EnterText", "Dialogues");

    textElement.text = parameters.Text;

    OpenPopup(callback);

    inputField.characterLimit = parameters.CharacterLimit;

    if (!string.IsNullOrEmpty(parameters.InitialValue))
    {
      inputField.text = parameters.InitialValue;
    }
    else
    {
      inputField.text = string.Empty;
    }
  }

  /// <summary>
  /// Does nothing while the field is empty, so this path closes the popup only with a non-empty
  /// answer.
  /// </summary>
  public new void OnSubmitButtonClick()
  {
    if (IsInputValid())
    {
      if (_callback == null)
      {
        return;
      }

      _callback(new PopupCallbackParameters()
      {
        CallbackType = PopupCallbackType.Accepted,
        CustomData = inputField.text
      });

      CloseWindow();
    }
  }

  /// <summary>
  /// The argument is ignored; the overlay is shown exactly while inputField.text is empty.
  /// </summary>
  private void UpdateSubmitButtonSprite(string arg0)
  {
    noActiveButton.gameObject.SetActive(!IsInputValid());
  }

  private bool IsInputValid()
  {
    return !string.IsNullOrEmpty(inputField.text);
  }

  private char OnValidateInput(string text, int charIndex, char ch)
  {
    // Tests the text as it would be after the insertion. A space typed into an empty field gives "
    // " and fails the first-character check. A space typed after "ab " gives "ab  " and fails the
    // double-space check.
    string simulatedInput = text.Insert(charIndex, ch.ToString());

    if (!_firstNoSpaceRegex.IsMatch(simulatedInput))
    {
      return '\0';
    }

    if (_multipleSpaces.IsMatch(simulatedInput))
    {
      return '\0';
    }

    return ch;
  }

  private void Update()
  {
    if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
    {
      OnSubmitButtonClick();
    }
  }
}
