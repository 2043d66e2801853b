/*
 * Status widget shown for locked items; its click handler opens the locked-element popup.
 */
using Shop;
using UnityEngine;

public class UICharacterCustomizationLocked : UICharacterCustomizationElementStatus
{
    public override bool ShouldDisplay(ShopItem origin)
    {
        return origin.status == Status.locked;
    }

    public void OnLockedElementClick()
    {
        UIMainController.Instance.GetWindow<UILockedElementPopup>("LockedElementPopup").OpenWindow();
    }
}
