/*
 * Popup offering a booster for a coin price. SetData stores the type, replaces the shown prefab
 * with a fresh copy, writes the price and returns the window for chaining. The buy button closes
 * it as Accepted and the close button as Denied.
 */
using TMPro;

public class UIBuyBoosterWindow : UIPopupWindow
{
    public UnityEngine.RectTransform BoosterContainer;
    public TMP_Text CoinsCount;

    private BoosterType              _currBooster;
    private UnityEngine.RectTransform _booster;

    public UIPopupWindow SetData(BoosterType boosterType, int coins)
    {
        _currBooster = boosterType;

        // Only the instance this window created earlier is removed, tracked through _booster
        // rather than by clearing the whole container.
        if(_booster)
        {
            UnityEngine.Object.Destroy(_booster.gameObject);
        }

        _booster = UnityEngine.Object.Instantiate( ResourceManager.GetResource<UnityEngine.RectTransform>( "UI/Match3/Boosters/" + boosterType ) );
        _booster.SetParent(BoosterContainer, false);

        CoinsCount.text = coins.ToString();

        return this;
    }

    public void ButtonBuyAction()
    {
        CloseWindow(new PopupCallbackParameters { CallbackType = PopupCallbackType.Accepted });
    }

    public void ButtonCloseAction()
    {
        CloseWindow(new PopupCallbackParameters { CallbackType = PopupCallbackType.Denied });
    }
}
