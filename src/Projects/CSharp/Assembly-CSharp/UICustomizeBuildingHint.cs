/*
 * Fills the customization hint with a skin's localized title and its purchase state. ShowHint
 * reads the skin from the element and picks one of three layouts: free customization, already
 * purchased, or price.
 */
using TMPro;
using UnityEngine;

public class UICustomizeBuildingHint : MonoBehaviour
{
    public TMP_Text titleTextElement;
    public TMP_Text priceTextElement;
    public GameObject goAlreadyPurchased;
    public GameObject goPrice;

    public RectTransform RectTransform { get; private set; }

    private void Awake()
    {
        // Cached in Awake, so the property is null until the object has woken.
        RectTransform = GetComponent<RectTransform>();
    }

    public void ShowHint(UICustomizeBuildingElement customizeBuildingElement, bool freeCustomization)
    {
        var skinOption = customizeBuildingElement.SkinOption;
        // The lookup key is "BuildingId.Name" in the "Buildings" table, for example building
        // "house" and skin "red" give "house.red".
        var titleText = Language.Get(string.Format("{0}.{1}", skinOption.BuildingId, skinOption.Name), "Buildings");
        // The colon is added only when a purchased mark or a price follows the title.
        titleTextElement.text = titleText + (freeCustomization ? string.Empty : ":");
        // Free customization hides both the purchased mark and the price, whatever the skin's
        // purchase state.
        if (freeCustomization)
        {
            goAlreadyPurchased.SetActive(false);
            goPrice.SetActive(false);
        }
        else if (skinOption.Purchased)
        {
            goAlreadyPurchased.SetActive(true);
            goPrice.SetActive(false);
        }
        else
        {
            var price = skinOption.Price.ToString();
            priceTextElement.text = price;
            goAlreadyPurchased.SetActive(false);
            goPrice.SetActive(true);
        }
    }
}
