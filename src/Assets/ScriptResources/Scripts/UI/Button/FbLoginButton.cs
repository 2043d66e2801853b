/*
 * Facebook login reminder button that stays hidden until FacebookActions raises its reminder
 * event. It then shows itself, listens for the login result and destroys itself after a lifetime
 * read from game settings. A successful login hides it sooner, and OnDestroy removes both
 * handlers.
 */
using UnityEngine;
using UnityEngine.UI;


public class FbLoginButton: MonoBehaviour
{
    [SerializeField] private FacebookActions.FbLoginRewardedType _rewardedType;
    
     private Button _button;
     private Image _image;

    private bool _isSubscridedToFbCb;
    
    private void Awake()
    {
        _button = GetComponent<Button>();
        _image = GetComponent<Image>();

        FacebookActions.OnCallFbReminder += ActivateButton;

          // Only the Button and Image are switched off, so the object stays active and its Awake
          // subscription stays in place.
          _button.enabled = false;
          _image.enabled = false;
    }

    public void ClickButtonAction()
    {

        FacebookActions.LoginToFbWithInternetChecking(_rewardedType);

    }

     public  void ActivateButton()
     {
         _button.enabled = true;
         _image.enabled = true;
         
         // The flag tells OnDestroy whether the login handler was ever added.
         _isSubscridedToFbCb = true;
         FacebookActions.OnFbLogin += FbLoginCallBack;
         
         float lifeTimeTimer = ResourceManager.GetGameSettings().facebook_reminder_button_lifetime;
         // The lifetime is Destroy's delay in seconds; for example, 30 removes the button 30
         // seconds after it appears.
         Destroy(this.gameObject,lifeTimeTimer);
     }
     
    public void FbLoginCallBack(bool succes)
    {
        if (succes)
            gameObject.SetActive(false);
    }
    
    
    private void OnDestroy()
    {
        FacebookActions.OnCallFbReminder -= ActivateButton;
        
        if(_isSubscridedToFbCb)
            FacebookActions.OnFbLogin -= FbLoginCallBack;

    }
}
