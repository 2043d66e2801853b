/*
 * Popup for a combined special offer. After the base popup is filled, it destroys the previous
 * mini-pack elements and creates one element per mini pack, each in the matching slot of the
 * placement component.
 */
using UnityEngine;

public class UICombinedSpecialOfferPopup : UIBaseSpecialOfferPopup
{
    [SerializeField] private UIElementPlacement _childOffersPlacement;

    private UISpecialOfferElement[] _elements = new UISpecialOfferElement[0];

    public override void OpenWindow(SpecialOffer specialOffer, SpecialOfferSO specialOfferSO)
    {
        base.OpenWindow(specialOffer, specialOfferSO);
        UpdateChildElements();
    }

    public void UpdateChildElements()
    {
        if (_childOffersPlacement != null)
        {
            // DestroyImmediate removes the old elements right away, before new ones are placed in
            // the same slots.
            for (int i = 0; i < _elements.Length; i++)
            {
                DestroyImmediate(_elements[i].gameObject);
            }

            // Both casts must succeed, so this popup works only with combined offers.
            var combinedOffer = _specialOffer as CombinedSpecialOffer;
            var combinedOfferSO = _specialOfferSO as CombinedSpecialOfferSO;
            
            int count = combinedOffer.miniPacks.Length;
            _elements = new UISpecialOfferElement[count];
            for (int i = 0; i < _elements.Length; i++)
            {
                var miniPack = combinedOffer.miniPacks[i];
                
                var go = combinedOfferSO.GetMiniPackElementPrefab().gameObject;
                
                // Element i goes to position i, so positions needs at least as many entries as
                // there are mini packs; false places it in the slot's local space.
                _elements[i] = Instantiate(go, _childOffersPlacement.positions[i], false).GetComponent<UISpecialOfferElement>();
                // The element's referenced assets are loaded before it gets its popup and mini
                // pack.
                AssetReferenceUtils.LoadAssets(_elements[i].gameObject);
                _elements[i].SetParentPopup(this);
                UpdateElement(_elements[i], combinedOffer.miniPacks[i]);
            }
        }
    }

    private void UpdateElement(UISpecialOfferElement element, SpecialOfferMiniPack mp)
    {
        element.SetMiniPack(_specialOffer, mp);
    }
}
