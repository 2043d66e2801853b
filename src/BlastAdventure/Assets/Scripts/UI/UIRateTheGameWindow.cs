/*
 * Opens a rating link chosen by platform, tracks the rate action when the analytics controller
 * exists, then closes the window.
 */
using RanchoBlastAnalytics;
using UnityEngine;

// Asks the player to rate the game and opens its store page.
public class UIRateTheGameWindow : UIBaseWindow
{
    /// <summary>
    /// Empty until SetAnalyticsParameters runs, so an earlier click tracks empty strings.
    /// </summary>
    private string _screenId = string.Empty;
    private string _triggeredBy = string.Empty;

    public void SetAnalyticsParameters(string screenId, string triggeredBy)
    {
        _screenId = screenId;
        _triggeredBy = triggeredBy;
    }

    public void OnRateButtonClick()
    {
        // Only the iPhone player picks the first link; every other platform gets the second.
        AppUtils.OpenLinkInNewTab(Application.platform == RuntimePlatform.IPhonePlayer ? Constants.LINK_RATE_US_APP_STORE : Constants.LINK_RATE_US_GOOGLE_PLAY);
        if (RanchoBlastAnalyticsController.HasInstance)
        {
            RanchoBlastAnalyticsController.Instance.TrackRateApp(_screenId, _triggeredBy);
        }
        CloseWindow();
    }
}
