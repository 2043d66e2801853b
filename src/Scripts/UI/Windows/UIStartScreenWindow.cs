/*
 * Start screen window that shows the version string, shows a cheat button only when settings
 * enable cheats, and starts the game from its start button.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStartScreenWindow : UIBaseWindow
{
	public GameObject ResetButton;

	public GameObject CheatButton;

	public GameObject StartButton;

	public GameObject FacebookButton;

	public GameObject GameName;

	public GameObject Loading;

	public Toggle EnableLogs;

	public TMPro.TMP_Text versionTextElement;

	public void OnStartButtonClick()
	{
		MonoSingleton<SceneLoader>.Instance.StartGame();
		MonoSingleton<RanchoBlastAnalytics.RanchoBlastAnalyticsController>.Instance.TrackTutorialSequenceEvent(2);
	}

	protected override void CreateWindow()
	{
		base.CreateWindow();
		versionTextElement.text = GetVersionText();
		// Hidden first, so the button stays off unless cheats are enabled.
		CheatButton.SetActive(false);
		if (ResourceManager.GetGeneralSettings().IsEnableCheats)
		{
			CheatButton.SetActive(true);
		}
	}

	private string GetVersionText()
	{
		int majorBundleVersionInt = ResourceManager.GetGeneralSettings().MajorBundleVersionInt;
		// E.g. version 1.4, Android code 52 and bundle version 3 read as "1.4 (52) bv=3".
		return string.Format("{0} ({1}) bv={2}", Application.version, ResourceManager.GetGeneralSettings().AndroidVersionCode, majorBundleVersionInt);
	}
}
