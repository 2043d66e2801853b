/// <summary>
/// Shop element state shown for locked items; clicking opens the locked element popup window.
/// </summary>
public class UIDecorShopLocked : UIDecorShopElementStatus
{
    public override bool ShouldDisplay(Shop.ShopItem origin)
    {
        return origin.status == Shop.Status.locked;
    }

    public void OnLockedElementClick()
    {
        UIMainController.Instance.GetWindow<UILockedElementPopup>("LockedElementPopup").OpenWindow();
    }
}
