/*
 * Shows one bank product: its icon loaded from Resources by product key, the coins reward, and the
 * price with currency. Clicking buys it through the IAP controller. Setting the origin also looks
 * up the bank special offer for the key, and the discount view is kept hidden.
 */
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Элемент товара
/// </summary>
public class UIProduct : UIObject<IAPProduct>
{
    public Image iconImage;
    public TMP_Text coinsTextElement;
    public TMP_Text priceTextElement;

    [SerializeField] private UIProductDiscount _productDiscount;

    private StoreSpecialOffer _storeSpecialOffer;

    protected override void OnOriginSet()
    {
        iconImage.sprite = Resources.Load<Sprite>("UI/BankSprites/" + Origin.Key);

        // A space group separator with the "N0" format writes 1500000 as "1 500 000", with no
        // decimals.
        NumberFormatInfo nfi = new NumberFormatInfo { NumberGroupSeparator = " " };
        coinsTextElement.text = Origin.RewardsList.GetCoinsReward().GetAmount().ToString("N0", nfi);
        priceTextElement.text = Origin.GetPrice() + " " + Origin.GetCurrency();

        _storeSpecialOffer = GameController.Instance.SpecialOffers.GetBankSpecialOffer(Origin.Key);
        UpdateDiscount();
    }

    public void OnButtonClick()
    {
        IapController.Instance.BuyProductID(Origin);
    }

    private void UpdateDiscount()
    {
        // Hides the discount block and shows the plain price.
        _productDiscount.gameObject.SetActive(false);
        priceTextElement.gameObject.SetActive(true);
    }
}
