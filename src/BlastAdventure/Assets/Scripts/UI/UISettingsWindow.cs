/*
 * Settings window that mirrors audio, language, Facebook login and server state when opened, and
 * routes button clicks to the audio manager, sub-menus, popups, mail and external links.
 * OpenWindow and OnLanguageSwitch refresh the same three displays: language code, Facebook logout
 * controls and the copy-id button. FbLoginCallBack is subscribed to the Facebook login event only
 * when a login is started here. The _fbCallBackIsSetted flag lets CloseWindow and OnDestroy undo
 * that subscription.
 */
using Facebook.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UISettingsWindow : UIBaseWindow, ILocalize
{
	[SerializeField]
	private TMP_Text _fbLogOutButtonText;

	[SerializeField]
	private Image _fbLogOutImage;

	[SerializeField]
	private TMP_Text _gpButtonText;

	[SerializeField]
	private GameObject _getIdButton;

	[SerializeField]
	private Toggle _musicToggle;

	[SerializeField]
	private Toggle _soundToggle;

	[SerializeField]
	private Toggle _settingsToggle;

	[SerializeField]
	private TMP_Text _languageCodeTextElement;

	[SerializeField]
	private GameObject _buttonFacebook;

	[SerializeField]
	private UIChangeLanguageMenu _languageMenu;

	[SerializeField]
	private UIChangeNamesMenu _nameMenu;

	/// <summary>
	/// Set when FbLoginCallBack is added to FacebookActions.OnFbLogin. It is cleared only when the
	/// handler is removed.
	/// </summary>
	private bool _fbCallBackIsSetted;

	protected override void CreateWindow()
	{
		base.CreateWindow();
	}

	public override void OpenWindow()
	{
		base.OpenWindow();
		_musicToggle.isOn = MonoSingleton<AudioManager>.Instance.IsMusicOn();
		_soundToggle.isOn = MonoSingleton<AudioManager>.Instance.IsSoundOn();
		UpdateLanguageCodeText();
		UpdateFacebookButton();
		UpdateGetIdButton();
		// A synthetic pointer click is sent to the settings toggle on every open, so its click
		// handlers run as if the player had tapped it.
		PointerEventData eventData = new PointerEventData(EventSystem.current);
		ExecuteEvents.Execute(_settingsToggle.gameObject, eventData, ExecuteEvents.pointerClickHandler);
	}

	public override void CloseWindow()
	{
		// The handler is removed only while the player is still logged out. After a successful
		// login the handler stays subscribed and the flag stays true.
		if (_fbCallBackIsSetted && !FacebookActions.IsFacebookLoggedIn())
		{
			_fbCallBackIsSetted = false;
			FacebookActions.OnFbLogin -= FbLoginCallBack;
		}
		base.CloseWindow();
		// Closing brings back the game HUD, but only if the "GameUI" window can be found.
		UIGameWindow window = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
		if (window != null)
		{
			window.ShowHUD();
		}
	}

	private void OnDestroy()
	{
		if (_fbCallBackIsSetted && !FacebookActions.IsFacebookLoggedIn())
		{
			_fbCallBackIsSetted = false;
			FacebookActions.OnFbLogin -= FbLoginCallBack;
		}
	}

	public void ClickQuitButton()
	{
		UIMainController.Instance.GetWindow("QuitGamePopup").OpenWindow();
	}

	public void ClickFbButtonAction()
	{
		if (FacebookActions.IsFacebookLoggedIn())
		{
			// The logout controls are hidden right after logout is called, without waiting for any
			// callback.
			FacebookActions.FacebookLogout();
			_fbLogOutButtonText.gameObject.SetActive(false);
			_fbLogOutImage.gameObject.SetActive(false);
		}
		else
		{
			// The subscription is made before login starts so the result reaches FbLoginCallBack.
			// A player who has never logged in first sees the "FacebookSignIn" window; otherwise
			// login starts directly with an internet check and no reward type.
			FacebookActions.OnFbLogin += FbLoginCallBack;
			_fbCallBackIsSetted = true;
			if (!MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.Progress.EverLoginToFacebook)
			{
				UIMainController.Instance.GetWindow("FacebookSignIn").OpenWindow();
			}
			else
			{
				FacebookActions.LoginToFbWithInternetChecking(FacebookActions.FbLoginRewardedType.None);
			}
		}
	}

	public void ClickGpButtonAction()
	{
		if (GplayServices.Connected)
		{
			// The copy-id button is refreshed after disconnecting. Clicking while not connected
			// does nothing.
			GplayServices.Disconnect();
			UpdateGetIdButton();
		}
	}

	public void FbLoginCallBack(bool succes)
	{
		// Only a successful login shows the logout controls; a failed one leaves them as they
		// were.
		if (succes)
		{
			_fbLogOutButtonText.gameObject.SetActive(true);
			_fbLogOutImage.gameObject.SetActive(true);
		}
	}

	public void OnSwitchMusic(bool value)
	{
		MonoSingleton<AudioManager>.Instance.SwitchMusic(value, false);
	}

	public void OnSwitchSound(bool value)
	{
		MonoSingleton<AudioManager>.Instance.SwitchSound(value, false);
	}

	public void OnSwitchNames()
	{
		_nameMenu.ShowWindow();
	}

	public void OnSwitchLanguage()
	{
		_languageMenu.ShowWindow();
	}

	public void OnLanguageSwitch()
	{
		// A language change refreshes the same displays that OpenWindow sets.
		UpdateLanguageCodeText();
		UpdateFacebookButton();
		UpdateGetIdButton();
	}

	public void OnGetIdButtonClick()
	{
		// The server id is copied to the clipboard, then a localized confirmation popup opens with
		// no callback.
		UniClipboard.SetText(GameServer.Instance.GetActualId);
		UIBasicInfoPopup window = UIMainController.Instance.GetWindow<UIBasicInfoPopup>("BasicInfoPopup");
		window.OpenPopup(null, Language.Get("SettingsWindow.IdCopied", "Common"));
	}

	public void OnReportIssueButtonClick()
	{
		string recipient = "support@mailhost.example";
		string subject = Language.Get("SettingsWindow.ReportIssueMail.Subject", "Common");
		// The coin count and match-3 level are read from stored progress to build the report mail
		// body.
		int coins = MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.Progress.Coins;
		int match3Level = MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.Progress.Match3Level;
		string reportIssueText = AppUtils.GetReportIssueText(coins, match3Level);
		AppUtils.SendEmail(recipient, subject, reportIssueText);
	}

	public void OnRateUsButtonClick()
	{
		UIRateTheGameWindow window = UIMainController.Instance.GetWindow<UIRateTheGameWindow>("RateTheGame");
		window.OpenWindow();
		// The analytics parameters are set only after the window has opened.
		window.SetAnalyticsParameters("settings", "user");
	}

	public void OnVisitFacebookButtonClick()
	{
		AppUtils.OpenLinkInNewTab("https://www.facebook.com/examplegame/");
	}

	public void OnVisitYoutubeButtonClick()
	{
		AppUtils.OpenLinkInNewTab("https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID");
	}

	public void OnVisitInstagramButtonClick()
	{
		AppUtils.OpenLinkInNewTab("https://www.instagram.com/examplegame/");
	}

	public void OnVisitTwitterButtonClick()
	{
		AppUtils.OpenLinkInNewTab("https://twitter.com/ExampleGame/");
	}

	private void UpdateFacebookButton()
	{
		if (FacebookActions.IsFacebookLoggedIn())
		{
			_fbLogOutButtonText.gameObject.SetActive(true);
			_fbLogOutImage.gameObject.SetActive(true);
		}
		else
		{
			_fbLogOutButtonText.gameObject.SetActive(false);
			_fbLogOutImage.gameObject.SetActive(false);
		}
	}

	private void UpdateGetIdButton()
	{
		// The copy-id button is visible only while the game server reports that it is online.
		bool active = GameServer.Instance.IsOnline();
		_getIdButton.SetActive(active);
	}

	private void UpdateLanguageCodeText()
	{
		_languageCodeTextElement.text = Language.CurrentLanguage().ToString();
	}
}
