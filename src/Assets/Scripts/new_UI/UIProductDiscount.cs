/*
 * Fills a discount badge from a special offer: its percent as "-30%" for 30, and the offer's
 * localized old and new price texts.
 */
using TMPro;
using UnityEngine;

public class UIProductDiscount : MonoBehaviour
{
    [SerializeField] private TMP_Text _discountTextElement;
    [SerializeField] private TMP_Text _oldPriceTextElement;
    [SerializeField] private TMP_Text _newPriceTextElement;

    public void SetDiscount(SpecialOffer specialOffer)
    {
        _discountTextElement.text = string.Format("-{0}%", specialOffer.Percent);
        _oldPriceTextElement.text = specialOffer.GetLocalizedOldPriceText();
        _newPriceTextElement.text = specialOffer.GetLocalizedNewPriceText();
    }
}
