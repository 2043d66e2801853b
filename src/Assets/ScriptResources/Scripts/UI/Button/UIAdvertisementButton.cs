/*
 * Rewarded-video button that offers extra lives. On enable it subscribes to the ad manager's
 * reward events and decides whether the button is visible. Each ad outcome is sent to analytics
 * and re-runs that visibility check. Clicking checks the internet connection first, then shows the
 * ad for the placement or opens the lost-connection popup. The button stays visible only when an
 * ad is ready, hearts are below five, the placement is not capped and InfinityLivesLastTime is at
 * most 60.
 */
using System.Collections;
using RanchoBlastAnalytics;
using UnityEngine;
using UnityEngine.UI;

public class UIAdvertisementButton : MonoBehaviour
{
    #region Const

    /// <summary>
    /// Placement name, used both to show the ad and to check its cap.
    /// </summary>
    private const string REWARD_LIFE_ADS = "get_more_lives";

    #endregion

    #region Inspector

    [SerializeField] private Button button;
    public PlayType playType;

    #endregion

    #region Private fields

    /// <summary>
    /// Blocks repeated clicks while a connection check is pending; OnConnectionChecked clears it
    /// whatever the result.
    /// </summary>
    private bool _checkConnectionStarted;

    #endregion

    #region System methods

    private void AdCompleted ()
    {
        if(RanchoBlastAnalyticsController.HasInstance)
            RanchoBlastAnalyticsController.Instance.TrackShowAds("lifes", 1, "life", 1, playType.ToString());
        Debug.Log("[TEST ADS] ads completed event");
        ActivateButton();
    }

    private void AdSkipped ()
    {
        if(RanchoBlastAnalyticsController.HasInstance)
            RanchoBlastAnalyticsController.Instance.TrackShowAds("lifes", 0, "life", 0, playType.ToString());
        Debug.Log("[TEST ADS] ads skiped event");
        ActivateButton();
    }

    private void AdFailed ()
    {
        if(RanchoBlastAnalyticsController.HasInstance)
            RanchoBlastAnalyticsController.Instance.TrackShowAds("lifes", 0, "life", 0, playType.ToString());
        Debug.Log("[TEST ADS] ads failed event");
        ActivateButton();
    }

    private void ActivateButton()
    {
        // Example: at 120 the button is hidden and the ad check is skipped; at 60 or less the
        // check below runs.
        if (GameController.Instance.InfinityLivesLastTime > 60)
        {
            button.gameObject.SetActive(false);
            return;
        }
        
        Debug.Log("[TEST ADS] start check ads");
        StartCoroutine(Wait());
    }

    private IEnumerator Wait()
    {
        Debug.Log("[TEST ADS] WaitForEndOfFrame");
        // Readiness, hearts and the cap are read only once the current frame has ended.
        yield return new WaitForEndOfFrame();

        Debug.Log("[TEST ADS] Check AdvertisementManager.Instance.IsReady");
        Debug.Log("[TEST ADS] ads is ready: " + AdvertisementManager.Instance.IsReady);
        Debug.Log("[TEST ADS] hearts: " + GameController.Instance.GetHearts());
        Debug.Log("[TEST ADS] is video capped: " + IronSource.Agent.isRewardedVideoPlacementCapped(REWARD_LIFE_ADS));
        // Example: with an ad ready and 4 hearts the button shows unless the placement is capped;
        // 5 hearts hides it.
        var canShowAds = AdvertisementManager.Instance.IsReady && GameController.Instance.GetHearts() < 5;
        button.gameObject.SetActive(canShowAds && !IronSource.Agent.isRewardedVideoPlacementCapped(REWARD_LIFE_ADS));
    }
    #endregion

    #region Public methods

    public void OnShowButtonClick()
    {
        
        if (_checkConnectionStarted)
        {
            return;
        }
        // The result arrives in OnConnectionChecked, which resets the guard.
        NetworkUtilities.CheckInternetConnection(OnConnectionChecked, 3);
        _checkConnectionStarted = true;
        
    }

    private void OnConnectionChecked(bool connected)
    {
        
        Debug.Log("[TEST ADS] interten is connected: " + connected);
        _checkConnectionStarted = false;
        if (connected == true)
        {
            AdvertisementManager.Instance.ShowImmediately(this.playType, REWARD_LIFE_ADS);
        }
        else
        {
            // The popup callback is empty, so closing the popup takes no further action here.
            UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection").OpenPopupCheckConnectionFB((x) => 
            { 
                // do nothing

            });
        }
        
    }

    #endregion
    
    #region System methods

    private void OnEnable()
    {
        // Runs on every enable, so the most recently enabled button sets the ad manager's play
        // type.
        AdvertisementManager.Instance.playType = this.playType;
        // With no button assigned nothing is subscribed, which matches the same check in
        // OnDisable.
        if (button != null)
        {
            ActivateButton();

            AdvertisementManager.Instance.OnRewardComplete += AdCompleted;
            AdvertisementManager.Instance.OnRewardFail += AdFailed;
            AdvertisementManager.Instance.OnRewardSkip += AdSkipped;
        }
    }

    private void OnDisable()
    {
        // Unsubscribing is skipped when the ad manager singleton is no longer present.
        if (AdvertisementManager.HasInstance && button != null)
        {
            AdvertisementManager.Instance.OnRewardComplete -= AdCompleted;
            AdvertisementManager.Instance.OnRewardFail -= AdFailed;
            AdvertisementManager.Instance.OnRewardSkip -= AdSkipped;
        }
    }

    #endregion
}
