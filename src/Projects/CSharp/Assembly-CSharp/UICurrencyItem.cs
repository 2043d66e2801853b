/*
 * Displays one soft currency: its amount text, its icon taken from the currency settings, and a
 * button. SetType stores the type and refreshes the icon, while SetImage only refreshes the icon.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UICurrencyItem : MonoBehaviour
{
    public SoftCurrencyType type;

    public TextMeshProUGUI text;
    public Button currencyButton;
    public Image currencyImage;
    public Transform rewardedAnimation;

    public bool showZero = true;

    public void SetText(string textValue)
    {
        // With showZero off, the text hides for an empty string or "0"; int.Parse throws on text
        // that is not a plain integer, such as "1.5k".
        if (!showZero)
            text.gameObject.SetActive(!(string.IsNullOrEmpty(textValue)
                                        || int.Parse(textValue) == 0));
        text.text = textValue;
    }

    public void SetImage(SoftCurrencyType type)
    {
        SetImage((int)type);
    }

    public void SetType(SoftCurrencyType type)
    {
        this.type = type;
        SetImage((int)type);
    }

    /// <summary>
    /// The enum value is used directly as an index into availableCurrency, so the settings list
    /// must be ordered to match the enum.
    /// </summary>
    public void SetImage(int type)
    {
        var currencySettings = ResourceManager.GetCurrencySettings();
        this.currencyImage.sprite = currencySettings.availableCurrency[type].sprite;
    }

    public void SetButtonAction(UnityEngine.Events.UnityAction action)
    {
        // Listeners accumulate, so calling this twice makes one click run both actions.
        currencyButton.onClick.AddListener(action);
    }

    public Transform GetIconTransform()
    {
        return currencyImage.transform;
    }

    public Image GetIcon()
    {
        return currencyImage;
    }
}
