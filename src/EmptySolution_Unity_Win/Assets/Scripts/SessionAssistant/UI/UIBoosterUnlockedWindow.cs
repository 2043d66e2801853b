/*
 * Fills an unlock popup with a fresh copy of the booster prefab, loaded by type name under
 * UI/Match3/Boosters, and with a localized description. SetData returns the window so calls can be
 * chained, and the continue button closes it as Accepted.
 */
using TMPro;

public class UIBoosterUnlockedWindow : UIPopupWindow
{
    public UnityEngine.RectTransform BoosterContainer;
    public TMP_Text BoosterName;

    public UIPopupWindow SetData( BoosterType boosterType )
    {
        // Old children are destroyed first so only the new booster remains; Unity's Destroy takes
        // effect at the end of the frame.
        foreach ( UnityEngine.Transform child in BoosterContainer.transform )
        {
            UnityEngine.Object.Destroy( child.gameObject );
        }

        UnityEngine.RectTransform resBooster = UnityEngine.Object.Instantiate( ResourceManager.GetResource<UnityEngine.RectTransform>( "UI/Match3/Boosters/" + boosterType ) );
        BoosterName.text = string.Format( Language.Get("BoosterUnlockedWindow.Description", "Common"), Language.Get(boosterType.ToString(), "Common") );

        resBooster.SetParent( BoosterContainer, false );

        return this;
    }

    public void OnContinueButtonClick()
    {
        CloseWindow( new PopupCallbackParameters { CallbackType = PopupCallbackType.Accepted } );
    }
}
