/*
 * Base popup for a special offer. Opening and closing report the window state to the special
 * offers system. The two-argument OpenWindow stores the offer and its data asset and fills in the
 * title and description. The buy button closes the window and then uses the offer. Subclasses
 * override UpdateElements or OpenWindow to show more.
 */
using TMPro;
using UnityEngine;

public abstract class UIBaseSpecialOfferPopup : UISimpleWindow
{
    [SerializeField] private TMP_Text _titleTextElement;
    [SerializeField] private TMP_Text _descriptionTextElement;

    protected SpecialOffer _specialOffer;
    protected SpecialOfferSO _specialOfferSO;

    public override void OpenWindow()
    {
        base.OpenWindow();
        GameController.Instance.SpecialOffers.ReportSpecialOfferWindowStateChange(true);
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
        GameController.Instance.SpecialOffers.ReportSpecialOfferWindowStateChange(false);
    }

    public void OnBuyButtonClick()
    {
        CloseWindow();
        _specialOffer.Use();
    }

    public virtual void OpenWindow(SpecialOffer specialOffer, SpecialOfferSO specialOfferSO)
    {
        OpenWindow();
        // Stored after the base opening runs, so UpdateElements, which needs both fields, is
        // called only afterwards.
        _specialOffer = specialOffer;
        _specialOfferSO = specialOfferSO;

        UpdateElements();
    }

    public virtual void UpdateElements()
    {
        _titleTextElement.text = _specialOfferSO.GetLocalizedTitleText();
        _descriptionTextElement.text = _specialOfferSO.GetLocalizedDescriptionText();
    }
}
