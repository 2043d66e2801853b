/*
 * Binds a Price to a button, an icon and a text. The icon sprite comes from the currency settings
 * entry whose type matches the price.
 */
using TMPro;
using UnityEngine.UI;
using UnityEngine.Serialization;

public class UIPrice : UnityEngine.MonoBehaviour
{
	public Price price;
    public Image icon;
    public TMP_Text priceText;
    public Button button;

    public void OnOriginSet(Price price)
    {
        Refresh(price);
    }

    public void Refresh(Price price)
    {
        this.price = price;
        // A value of -1 means there is no price; the early return leaves the icon and text
        // unchanged.
        if (price == null || price.value == -1)
        {
            button.gameObject.SetActive(false);
            return;
        }
        else
            button.gameObject.SetActive(true);
        var currency = ResourceManager.GetCurrencySettings().availableCurrency.Find(x => x.type == price.currencyType);

        if (icon)
        {
            icon.sprite = currency.sprite;
        }
        priceText.text = price.value.ToString();
    }
}
