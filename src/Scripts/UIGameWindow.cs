/*
 * Drives the main map HUD. It shows the hearts count and recovery timer, soft currency counts, the
 * match-3 level and the reward chest button, and it turns HUD clicks into popup windows.
 * CreateWindow subscribes to GameController value events and to SceneLoader scene loads, and
 * OnDestroy removes those handlers. The display is filled by UpdateElements, either right away or
 * once progress has loaded. Popups opened from here hide the bottom elements and usually restore
 * them from their close callbacks. After returning from "ToyToyScene" to "Level_scene", it waits
 * for the HUD show animations to finish and then raises the static OnAnimationsCompleted event
 * once.
 */
using System;
using System.Collections;
using DG.Tweening;
using Match3Engine;
using RanchoBlastAnalytics;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class UIGameWindow : UISimpleWindow, ILocalize
{
	public delegate void ProgressAnimationsCallBack();

	/// <summary>
	/// A reward chest is offered every 10 match-3 levels. isChestAvailable, TryInitRewardChest and
	/// UpdateRewardChestButton each write the literal 10 in their math, so a new step has to be set
	/// in all of those places as well.
	/// </summary>
	public const int REWARD_CHEST_LEVEL_STEP = 10;

	public TMP_Text heartsCountTextElement;

	public TMP_Text heartsTimerTextElement;

	public TMP_Text heartsFullTextElement;

	public TMP_Text levelMatch3TextElement;

	public GameObject heartsInfinitySign;

	public UIUpdater heartsTimerUpdater;

	public UIDialogueBubble dialogueBubble;

	public UIBubbles bubbles;

	public UIElementBaseAnimation journalButtonAnimation;

	public UIElementBaseAnimation match3LevelButtonAnimation;

	public UIElementBaseAnimation topElementsAnimation;

	public UIElementBaseAnimation chestRewardAnimation;

	public UIBlackoutScreen blackoutScreen;

	public UINotificationsPanel notificationsPanel;

	public Button blastInstructionButton;

	public UIBuildingIconsContainer iconsContainer;

	public UIQuestNotification questNotification;

	public UIQuestCountNotification questCountNotification;

	public RectTransform coinTransform;

	public RectTransform horseshoeTransform;

	public RectTransform playButtonTransform;

	[SerializeField]
	private GameObject _gpButton;

	public UICurrencyController currencyController;

	[Header("Reward Chest")]
	public GameObject AvailableChestBlock;

	public GameObject LockedChestBlock;

	public TMP_Text AvailableChestText;

	public TMP_Text LockedChestText;

	private bool _isBottomElementsShown = true;

	/// <summary>
	/// These are static, so they are shared by all windows. PlayCoinAnimation and PlayStarAnimation
	/// reset them to 0 after they start their tweens.
	/// </summary>
	public static int LastMoneyChange;

	public static int LastKeysChange;

	/// <summary>
	/// True once the match-3 level reaches the next chest threshold, (taken + 1) * 10. For example,
	/// with RewardChestTaked = 2 the threshold is 30, so level 29 gives false and level 30 gives
	/// true.
	/// </summary>
	public bool isChestAvailable
	{
		get
		{
			return MonoSingleton<GameController>.Instance.GetMatch3Level() >= (MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.Progress.RewardChestTaked + 1) * 10;
		}
	}

	/// <summary>
	/// Static event. AnimationsCompleted sets it to null after raising it, so a subscriber is
	/// called at most once and must subscribe again for the next scene return.
	/// </summary>
	public static event ProgressAnimationsCallBack OnAnimationsCompleted;

	protected override void CreateWindow()
	{
		base.CreateWindow();
		// If storage is missing or not ready, the HUD fill waits for ProgressLoaded. Otherwise the
		// data is already there and the elements are filled at once.
		if (!MonoSingleton<Assets.Scripts.Core.StorageController>.HasInstance || !MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.isReady)
		{
			MonoSingleton<GameController>.Instance.ProgressLoaded += OnProgressLoaded;
		}
		else
		{
			UpdateElements();
		}
		MonoSingleton<GameController>.Instance.HeartsChanged += OnHeartsChanged;
		MonoSingleton<GameController>.Instance.CoinsChanged += OnCoinsChanged;
		// Method group overload resolution picks the two-argument OnCoinsChanged here, which
		// refreshes whichever currency type changed. The CoinsChanged subscription above binds the
		// one-argument overload, which refreshes coins only.
		MonoSingleton<GameController>.Instance.OnCurrencyChanged += OnCoinsChanged;
		MonoSingleton<GameController>.Instance.StarsChanged += OnStarsChanged;
		MonoSingleton<GameController>.Instance.Mathc3LevelChanged += OnMatch3LevelChanged;
		SceneLoader.OnSceneWasLoaded += SceneLoaderOnSceneWasLoaded;
	}

	private void OnMatch3LevelChanged(ValueChangedArgs<int> args)
	{
		UpdateRewardChestButton();
	}

	/// <summary>
	/// Handlers are removed only while a GameController instance exists. Removing ProgressLoaded
	/// when it was never added does nothing for a C# event.
	/// </summary>
	private void OnDestroy()
	{
		if (MonoSingleton<GameController>.HasInstance)
		{
			MonoSingleton<GameController>.Instance.ProgressLoaded -= OnProgressLoaded;
			MonoSingleton<GameController>.Instance.HeartsChanged -= OnHeartsChanged;
			MonoSingleton<GameController>.Instance.CoinsChanged -= OnCoinsChanged;
			MonoSingleton<GameController>.Instance.StarsChanged -= OnStarsChanged;
			MonoSingleton<GameController>.Instance.Mathc3LevelChanged -= OnMatch3LevelChanged;
			MonoSingleton<GameController>.Instance.OnCurrencyChanged -= OnCoinsChanged;
		}
		SceneLoader.OnSceneWasLoaded -= SceneLoaderOnSceneWasLoaded;
	}

	public override void ReceiveUIEvents(UIEventsArgs args)
	{
		UIEventType eventType = args.eventType;
		// Only the messages counter update is handled here. For that event type the args are cast
		// to UIEventsMessagesArgs to read the unread count that drives the hearts notifications.
		if (eventType != UIEventType.MessagesCounterUpdated)
		{
			return;
		}
		UIEventsMessagesArgs uIEventsMessagesArgs = args as UIEventsMessagesArgs;
		notificationsPanel.UpdateHeartsNotifications(uIEventsMessagesArgs.count);
	}

	public void OnRewardChestClick()
	{
		// Runs before isChestAvailable is read, so the first click sets up RewardChestTaked from
		// the current level. Without this, every threshold below the player's level would count as
		// unclaimed.
		TryInitRewardChest();
		if (isChestAvailable)
		{
			UIRewardChestPopup window = UIMainController.Instance.GetWindow<UIRewardChestPopup>("RewardChestPopup");
			window.OpenWindow();
		}
		else
		{
			UIBlastChestPopup window2 = UIMainController.Instance.GetWindow<UIBlastChestPopup>("blastchestpopup");
			window2.OpenWindow();
		}
	}

	public static void TryInitRewardChest()
	{
		if (!MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.Progress.RewardChestInitialized)
		{
			// Integer division marks every chest below the current level as already taken. For
			// example, level 37 gives 37 / 10 = 3, so the next chest unlocks at level 40.
			MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.Progress.RewardChestTaked = MonoSingleton<GameController>.Instance.GetMatch3Level() / 10;
			MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.Progress.RewardChestInitialized = true;
			MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.SaveAll(force: false);
		}
	}

	public void OnHeartsButtonClick()
	{
		// When hearts are full or infinite lives are active, the informational lives popup opens
		// with an empty callback. Otherwise the player is offered more lives.
		if (MonoSingleton<GameController>.Instance.GetHearts() >= ResourceManager.GetGameSettings().maxHearts || MonoSingleton<GameController>.Instance.IsInfinityLivesActive)
		{
			UILivesPopup window = UIMainController.Instance.GetWindow<UILivesPopup>("LivesPopup");
			window.OpenPopup(delegate
			{
			});
		}
		else
		{
			UIMoreLivesPopUp window2 = UIMainController.Instance.GetWindow<UIMoreLivesPopUp>("GetMoreLives");
			window2.OpenWindow();
		}
	}

	public void OnCoinsButtonClick()
	{
		// The bank is recorded as the purchase source before the bank popup opens, so a purchase
		// made there is attributed to it.
		MonoSingleton<IapController>.Instance.TrackCurrentSource(IAPSource.Bank, "Bank");
		UIBankPopup window = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
		window.OpenPopup(delegate
		{
		});
	}

	public void OnStarsButtonClick()
	{
		UIMainController.Instance.GetWindow("ReceiveKeys").OpenWindow();
	}

	public void OnCurrencyButtonClick(SoftCurrencyType currencyType)
	{
		// Clicks are ignored while the scene loader is working through its loading queue.
		if (!MonoSingleton<SceneLoader>.Instance.IsLoadingQueue)
		{
			UIReceiveCurrencyPopup window = UIMainController.Instance.GetWindow<UIReceiveCurrencyPopup>("ReceiveCurrencyPopup");
			window.currencyType = currencyType;
			window.OpenWindow();
		}
	}

	public void OnSettingsButtonClick()
	{
		SwitchChildWindow("Settings");
		HideBottomElements();
	}

	public void OnGpButtonClick()
	{
		if (GplayServices.Connected)
		{
			Social.Active.ShowAchievementsUI();
		}
		else
		{
			GplayServices.InitAndConnect(prompt: true);
		}
	}

	public void OnStartMatch3ButtonClick()
	{
		int maxMatch3LevelForChestReward = ResourceManager.GetGameSettings().playableLevelsLimit;
		// Above the playable limit there are no levels left, so safes are offered instead. For
		// example, with a limit of 500, level 500 still starts a level while level 501 takes this
		// branch.
		if (MonoSingleton<GameController>.Instance.GetMatch3Level() > maxMatch3LevelForChestReward)
		{
			// Clicks are ignored while a cutscene action runs. In the safes branch below, the
			// bottom elements are left visible.
			if (MonoSingleton<Assets.Scripts.Cutscene.ActionManager>.Instance.IsRunning)
			{
				return;
			}
			if (MonoSingleton<GameController>.Instance.SafesController.IsActive)
			{
				UIMainController.Instance.GetWindow("OpenSafes").OpenWindow();
				return;
			}
			UIPopupWindow window = UIMainController.Instance.GetWindow<UIPopupWindow>("NoLevelsTrySafes");
			// Whether or not the player accepted, the callback restores the bottom elements.
			// HideBottomElements is called only after the popup opens.
			window.OpenPopup(delegate(PopupCallbackParameters x)
			{
				if (x.CallbackType == PopupCallbackType.Accepted)
				{
					UIMainController.Instance.GetWindow("OpenSafes").OpenWindow();
				}
				ShowBottomElements();
			});
			HideBottomElements();
		}
		else
		{
			OnStartMatch3ButtonClick(Match3Type.Default);
		}
	}

	public void OnStartMatch3ButtonClick(Match3Type type)
	{
		// The match-3 type is stored before the tasks window opens, so the level that window
		// starts uses it. The play event is tracked for analytics at the same moment.
		if (!MonoSingleton<Assets.Scripts.Cutscene.ActionManager>.Instance.IsRunning)
		{
			LevelLoadController.SetMatch3Type(type);
			MonoSingleton<RanchoBlastAnalyticsController>.Instance.TrackPlayLevel();
			UIMainController.Instance.GetWindow("TasksForLevel").OpenWindow();
			HideBottomElements();
		}
	}

	public void ShowDefaultPanel()
	{
		// Used as the close path of the customize flow: it passes an empty name to
		// SwitchChildWindow and then restores both top and bottom HUD groups.
		SwitchChildWindow(string.Empty);
		ShowHUD();
	}

	public void OpenCutScene()
	{
		UICharacterDialogueWindow window = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
		window.OpenCutScene();
		HideBottomElements();
		HideTopElements();
	}

	public void OpenCustomizeBuildingWindow(Building building, Action<PopupCallbackParameters> callback, bool freeCustomization = false)
	{
		UICustomizeBuildingWindow window = UIMainController.Instance.GetWindow<UICustomizeBuildingWindow>("CustomizeBuilding");
		// The caller's callback is wrapped so that the HUD is restored after it runs, whatever
		// result the window reports.
		window.OpenCustomizeBuildingWindow(building, delegate(PopupCallbackParameters x)
		{
			callback(x);
			ShowDefaultPanel();
		}, freeCustomization);
		HideBottomElements();
	}

	public void OpenJournal()
	{
		if (!MonoSingleton<Assets.Scripts.Cutscene.ActionManager>.Instance.IsRunning)
		{
			HideBottomElements();
			// Saves are checked before the journal opens. ForceOpenJournal skips this check and
			// also skips the cutscene guard.
			GameServer.Instance.CheckSaves();
			UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal").OpenWindow();
		}
	}

	public void ForceOpenJournal()
	{
		HideBottomElements();
		UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal").OpenWindow();
	}

	/// <summary>
	/// Refreshes the texts that depend on the language. UpdateHearts restarts the hearts updater
	/// and UpdateRewardChestButton reloads both chest strings.
	/// </summary>
	public void OnLanguageSwitch()
	{
		UpdateHearts();
		UpdateRewardChestButton();
	}

	public void ShowHUD()
	{
		ShowBottomElements();
		ShowTopElements();
	}

	public void HideHUD()
	{
		HideBottomElements();
		HideTopElements();
	}

	/// <summary>
	/// Gives the screen point that rewards fly toward. Coins go to coinTransform, stars to
	/// horseshoeTransform, and every other currency type goes to the play button.
	/// </summary>
	public Transform GetCurrencyFlyTarget(SoftCurrencyType type)
	{
		switch (type)
		{
		case SoftCurrencyType.Coins:
			return coinTransform;
		case SoftCurrencyType.Stars:
			return horseshoeTransform;
		default:
			return playButtonTransform;
		}
	}

	private void UpdateElements()
	{
		// Currency items are generated first, because UpdateCurrencysCount iterates
		// currencyController.items.
		currencyController.GenerateCurrency(this);
		UpdateHearts();
		UpdateCurrencysCount();
		UpdateLevelMatch3();
		UpdateRewardChestButton();
	}

	public void UpdateRewardChestButton()
	{
		AvailableChestBlock.SetActive(isChestAvailable);
		LockedChestBlock.SetActive(!isChestAvailable);
		// The locked text shows the next threshold. For example, with RewardChestTaked = 3 the
		// format argument is (3 + 1) * 10 = 40.
		LockedChestText.text = string.Format(Language.Get("RewardChest.ReachLevel", "Common"), (MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.Progress.RewardChestTaked + 1) * 10);
		AvailableChestText.text = Language.Get("RewardChest.Claim", "Common");
	}

	private void UpdateLevelMatch3()
	{
		levelMatch3TextElement.text = MonoSingleton<GameController>.Instance.GetMatch3Level().ToString();
	}

	private void UpdateHearts()
	{
		// The numeric count is written only without infinite lives. In that state
		// UpdateInfinityLives hides the count and shows the infinity sign instead.
		if (!MonoSingleton<GameController>.Instance.IsInfinityLivesActive)
		{
			heartsCountTextElement.text = MonoSingleton<GameController>.Instance.GetHearts().ToString();
		}
		// The callback is handed to the updater together with 0.5f, and each time it runs it
		// re-checks infinite lives first. At the heart limit without infinite lives, the timer is
		// cleared and the full label is shown. In every other case, the label is hidden and the
		// countdown is shown, using the infinite-lives time when that mode is active.
		heartsTimerUpdater.StartUpdater(delegate
		{
			UpdateInfinityLives();
			if (MonoSingleton<GameController>.Instance.IsHeartsLimitReached())
			{
				if (!MonoSingleton<GameController>.Instance.IsInfinityLivesActive)
				{
					heartsTimerTextElement.text = string.Empty;
					heartsFullTextElement.gameObject.SetActive(value: true);
				}
				else
				{
					heartsFullTextElement.gameObject.SetActive(value: false);
					heartsTimerTextElement.text = GetHeartRecoveryTimeLeftString();
				}
			}
			else
			{
				heartsFullTextElement.gameObject.SetActive(value: false);
				heartsTimerTextElement.text = GetHeartRecoveryTimeLeftString();
			}
		}, 0.5f);
	}

	private void UpdateInfinityLives()
	{
		// SetActive is called only when the current state differs, so repeated ticks do not toggle
		// objects that are already correct.
		if (MonoSingleton<GameController>.Instance.IsInfinityLivesActive)
		{
			if (heartsCountTextElement.gameObject.activeSelf)
			{
				heartsCountTextElement.gameObject.SetActive(value: false);
			}
			if (!heartsInfinitySign.activeSelf)
			{
				heartsInfinitySign.SetActive(value: true);
			}
		}
		else
		{
			if (!heartsCountTextElement.gameObject.activeSelf)
			{
				heartsCountTextElement.gameObject.SetActive(value: true);
			}
			if (heartsInfinitySign.activeSelf)
			{
				heartsInfinitySign.SetActive(value: false);
			}
		}
	}

	private string GetHeartRecoveryTimeLeftString()
	{
		// Both values are in seconds, and the infinite-lives remaining time replaces the heart
		// recovery time while that mode is active.
		int value = MonoSingleton<GameController>.Instance.GetHeartRecoveryTimeLeft();
		if (MonoSingleton<GameController>.Instance.IsInfinityLivesActive)
		{
			value = MonoSingleton<GameController>.Instance.InfinityLivesLastTime;
		}
		TimeSpan timeSpan = new TimeSpan(0, 0, value);
		// Hours appear only from one hour up, and the floored total is used so that spans over a
		// day keep counting. For example, 3725 s gives "01:02:05" and 125 s gives "02:05".
		int num = (int)Math.Floor(timeSpan.TotalHours);
		if (num > 0)
		{
			return $"{num:00}:{timeSpan.Minutes:00}:{timeSpan.Seconds:00}";
		}
		return $"{timeSpan.Minutes:00}:{timeSpan.Seconds:00}";
	}

	private void UpdateCurrencysCount()
	{
		foreach (var item2 in currencyController.items)
		{
			// Each item is updated with the value of its own currency type, read from
			// GameController.
			item2.Value.SetText(MonoSingleton<GameController>.Instance.GetCurrency(item2.Value.type).ToString());
		}
	}

	private void UpdateCurrencyCount(SoftCurrencyType type)
	{
		currencyController.GetCurrencyItem(type).SetText(MonoSingleton<GameController>.Instance.GetCurrency(type).ToString());
	}

	private void UpdateCoinsCount()
	{
		UpdateCurrencyCount(SoftCurrencyType.Coins);
	}

	private void UpdateStarsCount()
	{
		UpdateCurrencyCount(SoftCurrencyType.Stars);
	}

	private void PlayCoinAnimation()
	{
		UICurrencyItem currencyItem = currencyController.GetCurrencyItem(SoftCurrencyType.Coins);
		Vector3 localPosition = currencyItem.GetIconTransform().localPosition;
		Vector3 localPosition2 = currencyItem.GetIconTransform().localPosition;
		// The middle control point lies a quarter of the way along x and halfway along y. For
		// example, a start of (0,0) and an end of (100,40) give (25,20).
		Vector3 item = new Vector3((localPosition2.x - localPosition.x) / 4f + localPosition.x, localPosition.y + (localPosition2.y - localPosition.y) / 2f);
		Vector3[] path = new Vector3[3]
		{
			localPosition,
			item,
			localPosition2
		};
		Transform transform = currencyItem.transform;
		transform.gameObject.SetActive(value: true);
		// The coin item is moved along the Catmull-Rom path for 1 second after a 1-second delay,
		// and it is deactivated when the tween completes.
		transform.DOLocalPath(path, 1f, PathType.CatmullRom).SetDelay(1f).OnComplete(delegate
		{
			transform.gameObject.SetActive(value: false);
		});
		LastMoneyChange = 0;
	}

	private void PlayStarAnimation()
	{
		Vector3 localPosition = currencyController.GetCurrencyItem(SoftCurrencyType.Stars).GetIconTransform().localPosition;
		Vector3 localPosition2 = currencyController.GetCurrencyItem(SoftCurrencyType.Stars).GetIconTransform().localPosition;
		Vector3 item = new Vector3((localPosition2.x - localPosition.x) / 4f + localPosition.x, localPosition.y + (localPosition2.y - localPosition.y) / 2f);
		Vector3[] path = new Vector3[3]
		{
			localPosition,
			item,
			localPosition2
		};
		// Unlike the coin version, which moves the whole currency item, this animates the stars
		// item's separate rewardedAnimation transform.
		Transform rewardedStarsAnimation = currencyController.GetCurrencyItem(SoftCurrencyType.Stars).rewardedAnimation;
		rewardedStarsAnimation.gameObject.SetActive(value: true);
		rewardedStarsAnimation.DOLocalPath(path, 1f, PathType.CatmullRom).SetDelay(1f).OnComplete(delegate
		{
			rewardedStarsAnimation.gameObject.SetActive(value: false);
		});
		LastKeysChange = 0;
	}

	private void OnProgressLoaded(GameEventArgs args)
	{
		UpdateElements();
	}

	private void OnHeartsChanged(ValueChangedArgs<int> args)
	{
		UpdateHearts();
	}

	private void OnCoinsChanged(SoftCurrencyType type, ValueChangedArgs<int> args)
	{
		UpdateCurrencyCount(type);
	}

	private void OnCoinsChanged(ValueChangedArgs<int> args)
	{
		UpdateCoinsCount();
	}

	private void OnStarsChanged(ValueChangedArgs<int> args)
	{
		UpdateStarsCount();
	}

	public void HideBottomElements()
	{
		journalButtonAnimation.HideElement();
		match3LevelButtonAnimation.HideElement();
		notificationsPanel.gameObject.SetActive(value: false);
	}

	public void ShowBottomElements()
	{
		journalButtonAnimation.ShowElement();
		match3LevelButtonAnimation.ShowElement();
		notificationsPanel.gameObject.SetActive(value: true);
	}

	private void HideTopElements()
	{
		blastInstructionButton.interactable = false;
		topElementsAnimation.HideElement();
		chestRewardAnimation.HideElement();
		_gpButton.SetActive(value: false);
	}

	private void ShowTopElements()
	{
		blastInstructionButton.interactable = true;
		topElementsAnimation.ShowElement();
		chestRewardAnimation.ShowElement();
		_gpButton.SetActive(value: true);
	}

	private void SceneLoaderOnSceneWasLoaded(string lastScene, string currentScene)
	{
		// Every arrival in "Level_scene" refreshes the HUD. Only an arrival from "ToyToyScene"
		// also waits for the show animations before notifying subscribers.
		if (currentScene == "Level_scene")
		{
			UpdateElements();
		}
		if (currentScene == "Level_scene" && lastScene == "ToyToyScene")
		{
			StartCoroutine(WaitForHudAnimations());
		}
	}

	private IEnumerator WaitForHudAnimations()
	{
		// Yields until none of the four HUD element animations is playing.
		yield return new WaitWhile(() => topElementsAnimation.IsAnimationPlaying() || journalButtonAnimation.IsAnimationPlaying() || match3LevelButtonAnimation.IsAnimationPlaying() || chestRewardAnimation.IsAnimationPlaying());
		AnimationsCompleted();
	}

	protected virtual void AnimationsCompleted()
	{
		// The delegate is copied into a local before the null check and invocation. The event is
		// then cleared, so every subscriber fires only for this completion.
		ProgressAnimationsCallBack progressAnimationsCallBack = OnAnimationsCompleted;
		if (progressAnimationsCallBack != null)
		{
			progressAnimationsCallBack();
		}
		OnAnimationsCompleted = null;
	}
}
