/*
 * The popup passes itself in and then a pack. SetMiniPack fills the texts and the sold-out state
 * at once, and a buy click records the source, uses the pack and closes the popup.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// One pack of a combined special offer inside its popup: prices, discount and a buy button.
public class UISpecialOfferElement : MonoBehaviour
{
    [SerializeField] private TMP_Text _oldPriceTextElement;
    [SerializeField] private TMP_Text _newPriceTextElement;
    [SerializeField] private TMP_Text _percentTextElement;
    [SerializeField] private Button _buyButton;
    [SerializeField] private GameObject _soldOutElement;

    private UICombinedSpecialOfferPopup _parentPopup;
    private SpecialOffer _specialOffer;
    private SpecialOfferMiniPack _miniPack;

    public void SetParentPopup(UICombinedSpecialOfferPopup parentPopup)
    {
        _parentPopup = parentPopup;
    }

    /// <summary>
    /// This must run before any click, since the click reads both the offer and the pack.
    /// </summary>
    public void SetMiniPack(SpecialOffer specialOffer, SpecialOfferMiniPack miniPack)
    {
        _specialOffer = specialOffer;
        _miniPack = miniPack;
        UpdateElements();
    }

    public void OnBuyButtonClick()
    {
        MonoSingleton<IapController>.Instance.TrackCurrentSource(IAPSource.SpecialOffer, _specialOffer.AssetName);
        _miniPack.Use();
        // The popup is optional; without one the element stays open after buying.
        if (_parentPopup != null)
        {
            _parentPopup.CloseWindow();
        }
    }

    private void UpdateElements()
    {
        // Every text and control is optional. A sold-out pack disables the button and shows the
        // marker, and any other pack hides the marker.
        bool soldOut = _miniPack.IsSoldOut();
        if (_oldPriceTextElement != null)
            _oldPriceTextElement.text = _miniPack.GetLocalizedOldPriceText();
        if (_newPriceTextElement != null)
            _newPriceTextElement.text = _miniPack.GetLocalizedNewPriceText();
        if (_percentTextElement != null)
            _percentTextElement.text = _miniPack.GetPercentText();
        if (_buyButton != null)
            _buyButton.interactable = !soldOut;
        if (_soldOutElement != null)
            _soldOutElement.SetActive(soldOut);
    }
}
