/*
 * Popup offering a Facebook login for a coin reward. OpenWindow may receive a bool that decides
 * whether closing fires the Facebook reminder callback. Both the login button and the close button
 * end in CloseWindow, and the close button also clears the pending Facebook callback first.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIFacebookloginPopUp : UIBaseWindow
{
    [SerializeField] 
    private TextMeshProUGUI _rewardMoneyLabel;
 
    private bool _needShowButton;
 
    public override void OpenWindow(object paramsData)
    {
        // Only a bool parameter updates the flag; any other value keeps the one from the previous
        // opening.
        if (paramsData is bool)
        {
            _needShowButton = (bool)paramsData;
        }
        
        base.OpenWindow();
        // The reward shown is facebook_login_reward_coins from the game settings.
        _rewardMoneyLabel.text = ResourceManager.GetGameSettings().facebook_login_reward_coins.ToString();
    }

    public override void TryCloseWindowByEscapeButton()
    {
        ClickCloseButton();
    }

    public void FbLoginButtonAction()
    {
        FacebookActions.LoginToFbWithInternetChecking(FacebookActions.FbLoginRewardedType.RewardedCoins);
        CloseWindow();
    }

    public void ClickCloseButton()
    {
        FacebookActions.ClearInternalFbCallBack();
        CloseWindow();
    }
    
    public override void CloseWindow()
    {
        // Runs on every close path, including after a login attempt.
        if (_needShowButton)
        {
            FacebookActions.CallFbReminderCb();
        }

        base.CloseWindow();
    }
}
