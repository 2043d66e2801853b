/*
 * Offers a retry after a failed level, showing the level title, the pre-level boosters, and either
 * the normal text or a countdown of infinite lives. OpenWindow sets the panels once, and Update
 * keeps them in step each frame as infinite lives start or run out. Booster buttons either toggle
 * a booster the player owns or open a purchase popup whose result buys and selects it, falling
 * back to the bank when the purchase fails. Retry reloads the current level and brings back the
 * field and HUD; closing quits the level.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class UITryLevelAgainWindow : UIBaseWindow
{
	public TMP_Text LevelNum;
	public List<UIBoosterElementBase> boosterElements;
	public GameObject DefaultDescription;
	public GameObject InfinityLivesDescription;
	public TMP_Text UnlimitedLivesTimer;
	public GameObject AdsButton;

	public override void OpenWindow()
	{
		base.OpenWindow();
		UpdateBoosters();
		DefaultDescription.SetActive(!MonoSingleton<GameController>.Instance.IsInfinityLivesActive);
		InfinityLivesDescription.SetActive(MonoSingleton<GameController>.Instance.IsInfinityLivesActive);
		AdsButton.SetActive(!MonoSingleton<GameController>.Instance.IsInfinityLivesActive);
		if (MonoSingleton<GameController>.Instance.IsInfinityLivesActive)
		{
			HUDController.ShowAlice(true, "smiling");
		}
	}

	public override void CloseWindow()
	{
		base.CloseWindow();
	}

	/// <summary>
	/// Polled every frame: the panels are swapped only when their state disagrees with the
	/// infinite-lives flag, and the timer text is rewritten while infinite lives are active.
	/// </summary>
	private void Update()
	{
		if (MonoSingleton<GameController>.Instance.IsInfinityLivesActive)
		{
			if (DefaultDescription.activeSelf)
			{
				DefaultDescription.SetActive(false);
				InfinityLivesDescription.SetActive(true);
				AdsButton.SetActive(false);
			}
			int infinityLivesLastTime = MonoSingleton<GameController>.Instance.InfinityLivesLastTime;
			TimeSpan timeSpan = new TimeSpan(0, 0, infinityLivesLastTime);
			// Hours come from the floored total rather than TimeSpan.Hours, so they go past 24:
			// 3725 seconds shows "01:02:05", 90000 shows "25:00:00", and 125 seconds drops the
			// hour field to show "02:05".
			int num = (int)Math.Floor(timeSpan.TotalHours);
			if (num > 0)
			{
				UnlimitedLivesTimer.text = $"{num:00}:{timeSpan.Minutes:00}:{timeSpan.Seconds:00}";
			}
			else
			{
				UnlimitedLivesTimer.text = $"{timeSpan.Minutes:00}:{timeSpan.Seconds:00}";
			}
		}
		else if (!DefaultDescription.activeSelf)
		{
			DefaultDescription.SetActive(true);
			InfinityLivesDescription.SetActive(false);
			AdsButton.SetActive(true);
		}
	}

	public void SetData(int levelNum)
	{
		LevelNum.text = string.Format(Language.Get("PopupTitle.Level", "Match3"), Match3Engine.LevelLoadController.GetCurrentLevelNum(levelNum));
	}

	/// <summary>
	/// Reloads the level the same way as ButtonRetryAction, but without its heart check.
	/// </summary>
	public void ButtonAdvertisementAction()
	{
		int match3Level = MonoSingleton<GameController>.Instance.GetMatch3Level();
		Match3Engine.LevelLoadController.LoadLevel(match3Level);
		MonoSingleton<Match3Engine.FieldCamera>.Instance.ShowField();
		HUDController.HideAlice();
		HUDController.HideAlice(false);
		HUDController.HideInventory();
		HUDController.ShowHUD();
		CloseWindow();
	}

	public void ButtonRetryAction()
	{
		// With no hearts and no infinite lives the button does nothing and the window stays open.
		if (MonoSingleton<GameController>.Instance.GetHearts() >= 1 || MonoSingleton<GameController>.Instance.IsInfinityLivesActive)
		{
			int match3Level = MonoSingleton<GameController>.Instance.GetMatch3Level();
			Match3Engine.LevelLoadController.LoadLevel(match3Level);
			MonoSingleton<Match3Engine.FieldCamera>.Instance.ShowField();
			HUDController.HideAlice();
			HUDController.HideAlice(false);
			HUDController.HideInventory();
			HUDController.ShowHUD();
			CloseWindow();
		}
	}

	public void ButtonCloseAction()
	{
		MonoSingleton<GameController>.Instance.QuitMatch3Level();
		CloseWindow();
	}

	public void BuyBoostA()
	{
		OnBoosterButtonClick(BoosterType.Bomb_line);
	}

	public void BuyBoostB()
	{
		OnBoosterButtonClick(BoosterType.Bomb_Cross);
	}

	public void BuyBoostC()
	{
		OnBoosterButtonClick(BoosterType.Tornado);
	}

	public void OnBoosterButtonClick(BoosterType type)
	{
		if (!MonoSingleton<GameController>.HasInstance)
		{
			return;
		}
		if (MonoSingleton<GameController>.Instance.IsBoosterLocked(type))
		{
			return;
		}
		// A booster with none in stock opens the buy popup; one in stock toggles between selected
		// and not selected.
		if (MonoSingleton<GameController>.Instance.GetBoosterCount(type) == 0)
		{
			int boosterPrice = MonoSingleton<GameController>.Instance.GetBoosterPrice(type);
			UIMainController.Instance.GetWindow<UIBuyBoosterWindow>("BuyBooster").SetData(type, boosterPrice).OpenPopup(delegate(PopupCallbackParameters par)
			{
				ProcessBuyPopupCallback(type, par);
			});
		}
		else
		{
			if (MonoSingleton<GameController>.Instance.IsBoosterSelected(type))
			{
				MonoSingleton<GameController>.Instance.DeselectBooster(type);
			}
			else
			{
				MonoSingleton<GameController>.Instance.SelectBooster(type);
			}
			UpdateBoosters();
		}
	}

	private void UpdateBoosters()
	{
		if (!MonoSingleton<GameController>.HasInstance)
		{
			return;
		}
		foreach (UIBoosterElementBase boosterElement in boosterElements)
		{
			boosterElement.UpdateElement();
		}
	}

	private void ProcessBuyPopupCallback(BoosterType booster, PopupCallbackParameters par)
	{
		// Acts only on an accepted popup and only for the three boosters with buy buttons; any
		// other type or a declined popup just refreshes the elements.
		if (MonoSingleton<GameController>.HasInstance && par.CallbackType == PopupCallbackType.Accepted)
		{
			switch (booster)
			{
			case BoosterType.Bomb_line:
			case BoosterType.Bomb_Cross:
			case BoosterType.Tornado:
				if (MonoSingleton<GameController>.Instance.TryBuyBooster(booster, false))
				{
					MonoSingleton<GameController>.Instance.SelectBooster(booster);
				}
				else
				{
					// A failed purchase records the booster as the purchase source before opening
					// the bank.
					MonoSingleton<IapController>.Instance.TrackCurrentSource(IAPSource.PrelevelBooster, booster.ToString());
					UIBankPopup window = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
					window.OpenPopup(delegate
					{
					});
				}
				break;
			}
		}
		// Runs on every path so the elements show the new stock and selection.
		UpdateBoosters();
	}

	/// <summary>
	/// Escape behaves like the close button and leaves the level.
	/// </summary>
	public override void TryCloseWindowByEscapeButton()
	{
		ButtonCloseAction();
	}
}
