/*
 * Bank popup that lists products and up to _maxOffersAmout special offers for the Bank location.
 * OpenWindow refreshes the products, rebuilds the offer panels, unlocks input and scrolls the list
 * to its left edge. CloseWindow resets the IAP purchase source and refreshes the default
 * special-offer notification. LockInput and UnlockInput toggle a blocking overlay object.
 */
using System.Collections.Generic;
using Assets.Scripts.Utilities;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class UIBankPopup : UIPopupWindow
{
    public ScrollRect scrollRect;
    public UIProductsContainer productsContainer;
    public RectTransform OffersContainer;
    [SerializeField] private GameObject _blockInput;

    /// <summary>
    /// Upper limit on offer panels shown. With 3 available offers and the default of 1, only the
    /// first one is shown.
    /// </summary>
    [SerializeField] private int _maxOffersAmout = 1;
    
    /// <summary>
    /// Panels already parented under OffersContainer, so a returned panel is reparented only once.
    /// </summary>
    private List<UINewBankOfferElement> OfferPanels = new List<UINewBankOfferElement>();
    
    public UIBankPopup()
    {

    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        productsContainer.UpdateContainer();

        // An error while building offers is logged instead of thrown, so the rest of the window
        // still opens.
        try
        {
            RefreshOffers();
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }

        UnlockInput();

        // The scroll waits 0.1 s and then tweens to the left edge over 0.3 s.
        this.After(0.1f, () =>
        {
            scrollRect.DOHorizontalNormalizedPos(0f, 0.3f);
        });
        LayoutRebuilder.MarkLayoutForRebuild(scrollRect.GetComponent<RectTransform>());
    }

    public override void CloseWindow()
    {
        MonoSingleton<IapController>.Instance.ResetCurrentSource();
        MonoSingleton<GameController>.Instance.SpecialOffers.UpdateSpecialOfferNotificationOnDefaultLocation();
        base.CloseWindow();
    }

    public void CloseWindowAction()
    {
        CloseWindow(new PopupCallbackParameters());
    }

    public void LockInput()
    {
        _blockInput.SetActive(true);
    }

    public void UnlockInput()
    {
        _blockInput.SetActive(false);
    }

  
    public void RefreshOffers()
    {
        // Unity's Destroy takes effect after the current update, so removing children while
        // iterating the transform is allowed, and the old panels stay present until then.
        foreach(Transform t in OffersContainer.transform)
        {
            Destroy(t.gameObject);
        }
        var ctrl = MonoSingleton<GameController>.Instance.SpecialOffers;
        var offers = ctrl.GetStoreSpecialOffersByLocation(SpecialOfferLocation.Bank);
        // With no offers, the whole container is hidden.
        if ((offers == null) || (offers.Length == 0))
        {
            OffersContainer.gameObject.SetActive(false);
            return;
        }
        var filteredOffers = offers.ToList();
        OffersContainer.gameObject.SetActive(true);
        // Keeps only offers that are available at the Bank location and whose SO reports them as
        // available.
        filteredOffers.RemoveAll(offer =>
        {
            var offerSO = SpecialOffersController.GetSpecialOfferSO(offer);
            bool result = offer.IsAvailableOnLocation(SpecialOfferLocation.Bank)
                         && offerSO.CheckAvailability();
            return !result;
        });
        var amountOffers = Mathf.Min(filteredOffers.Count, _maxOffersAmout);
        for (int i = 0; i < amountOffers; i++)
        {
            var item = filteredOffers[i];
            var panel = item == null ? null : GetOfferElement(item.Id, SpecialOffersController.GetSpecialOfferSO(item));
            if (panel != null)
            {
                if (!OfferPanels.Contains(panel))
                {
                    OfferPanels.Add(panel);
                    panel.transform.SetParent(OffersContainer.transform, false);
                }
                panel.Initialize(item, SpecialOffersController.GetSpecialOfferSO(item));
                // A panel that fails to initialize stays parented but is hidden.
                if (!panel.IsInitialized)
                {
                    panel.gameObject.SetActive(false);
                }
            }
        }
    }

    private UINewBankOfferElement GetOfferElement(string key, SpecialOfferSO offerSO)
    {
        var res = offerSO.GetNewBankOfferElement();
        return res;
    }
}
