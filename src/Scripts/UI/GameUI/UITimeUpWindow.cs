/*
 * Shows the offer made when a level's time runs out. It lists the player's progress on each
 * collection task and a paid deal of extra time and boosters, picked from the game settings by how
 * many times the player has failed. SetData must run before the buttons are used, since it fills
 * both containers and stores the deal that ButtonPlayAction later charges for and applies. Buying
 * spends the deal's price in coins and hands the bundle to the running session. Declining ends the
 * session, takes a heart, and either opens the retry window or leaves the level.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class UITimeUpWindow : UIBaseWindow
{
	public Transform TaskItemsContainer;
	public Transform BoostersContainer;
	public TMP_Text CoinsCount;
	public TMP_Text MovesInBonusCount;
	public GameObject Plus;
	public GameObject TaskItemTemplate;
	public GameObject BoosterPrefab;
	public GameObject TimeupPrefab;
	public int evenItemRotation;
	public Sprite BombLineIcon;
	public Sprite BombCrossIcon;
	public Sprite TornadoIcon;
	public Sprite BeehiveIcon;
	public Sprite LassoIcon;

	/// <summary>
	/// Deal picked by SetData; ButtonPlayAction charges its price and grants its contents, so it
	/// holds whatever the last SetData chose.
	/// </summary>
	private GameSettings.DealForFail _actualDeal;
	private Dictionary<BoosterType, int> _boostersData;

	public override void OpenWindow()
	{
		base.OpenWindow();
	}

	public override void CloseWindow()
	{
		// Only task rows are cleared here; booster icons stay until the next SetData clears them.
		foreach (Transform transform in TaskItemsContainer)
		{
			Destroy(transform.gameObject);
		}
		CoinsCount.text = "0";
		base.CloseWindow();
	}

	public UITimeUpWindow SetData(List<CollectingTask> progress, int failNumber)
	{
		foreach (Transform transform in TaskItemsContainer)
		{
			Destroy(transform.gameObject);
		}
		foreach (CollectingTask value in progress)
		{
			// Tasks with a negative TargetId get no row.
			if (value.TargetId >= 0)
			{
				GameObject gameObject = Instantiate(TaskItemTemplate, TaskItemsContainer, false);
				gameObject.GetComponent<UICollectTaskInfo>().SetIcon(value.TargetId);
				gameObject.GetComponent<UICollectTaskInfo>().SetData(value.Collected, value.Need);
			}
		}
		GameSettings gameSettings = ResourceManager.GetGameSettings();
		if (gameSettings.failDeals != null)
		{
			// An out-of-range fail count reuses the nearest deal: with three deals, failNumber 5
			// clamps to 2 and the last deal is shown again.
			failNumber = Mathf.Clamp(failNumber, 0, gameSettings.failDeals.Length - 1);
			_actualDeal = gameSettings.failDeals[failNumber];
			_boostersData = new Dictionary<BoosterType, int>();
			_boostersData.Add(BoosterType.Bomb_line, _actualDeal.BombLineCount);
			_boostersData.Add(BoosterType.Bomb_Cross, _actualDeal.BombCrossCount);
			_boostersData.Add(BoosterType.Tornado, _actualDeal.TornadoCount);
			// Lasso is offered only while it is unlocked for the player.
			if (!MonoSingleton<GameController>.Instance.IsBoosterLocked(BoosterType.Lasso))
			{
				_boostersData.Add(BoosterType.Lasso, _actualDeal.LassoCount);
			}
			foreach (Transform transform2 in BoostersContainer)
			{
				Destroy(transform2.gameObject);
			}
			// Plus starts hidden and is turned on by the first booster shown, so a deal with no
			// boosters shows no plus sign.
			Plus.SetActive(false);
			if (_actualDeal.time > 0f)
			{
				MovesInBonusCount.text = "+" + string.Format(Language.Get("TimeUpWindow.Time", "Match3"), _actualDeal.time);
			}
			foreach (KeyValuePair<BoosterType, int> item in from b in _boostersData
			where b.Value > 0
			select b)
			{
				GameObject gameObject2 = Instantiate(BoosterPrefab, BoostersContainer, false);
				UIBoosterInFail component = gameObject2.GetComponent<UIBoosterInFail>();
				// A single booster shows no number; a count of 3 shows "3".
				component.Label.text = ((item.Value <= 1) ? string.Empty : item.Value.ToString());
				if (!Plus.activeSelf)
				{
					Plus.SetActive(true);
				}
				switch (item.Key)
				{
				case BoosterType.Bomb_line:
					component.Image.sprite = BombLineIcon;
					break;
				case BoosterType.Beehive:
					component.Image.sprite = BeehiveIcon;
					break;
				case BoosterType.Tornado:
					component.Image.sprite = TornadoIcon;
					break;
				case BoosterType.Bomb_Cross:
					component.Image.sprite = BombCrossIcon;
					break;
				case BoosterType.Lasso:
					component.Image.sprite = LassoIcon;
					break;
				}
			}
			if (_actualDeal.price > 0)
			{
				CoinsCount.text = _actualDeal.price.ToString();
			}
		}
		return this;
	}

	public void ButtonPlayAction()
	{
		if (MonoSingleton<GameController>.HasInstance)
		{
			if (MonoSingleton<GameController>.Instance.TrySpendCoins(_actualDeal.price))
			{
				Match3Engine.ExtraBundle goods = new Match3Engine.ExtraBundle
				{
					TimeAdd = _actualDeal.time,
					BombLineCount = _actualDeal.BombLineCount,
					BombCrossCount = _actualDeal.BombCrossCount,
					TornadoCount = _actualDeal.TornadoCount,
					LassoCount = _actualDeal.LassoCount
				};
				Match3Engine.SessionAssistant.logic.ApplyGoods(goods);
				CloseWindow();
				if (MonoSingleton<AnalyticsController>.HasInstance)
				{
					MonoSingleton<AnalyticsController>.Instance.TrackUseTurnsRefill(_actualDeal.PackageIndex, _actualDeal.price);
				}
			}
			else
			{
				// Without enough coins the bank popup opens with an empty callback and this window
				// stays open, so the player must press play again after buying.
				UIBankPopup window = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
				window.OpenPopup(delegate
				{
				});
			}
		}
	}

	public void ButtonCloseAction()
	{
		Match3Engine.SessionAssistant.logic.TrackLevelFailed();
		MonoSingleton<Match3Engine.SessionAssistant>.Instance.EndSession();
		MonoSingleton<GameController>.Instance.TrySubstractHeart();
		CloseWindow();
		// The check runs after TrySubstractHeart, so it sees the hearts left after that call: a
		// player whose last heart was just taken leaves the level unless infinite lives are
		// active.
		if (MonoSingleton<GameController>.Instance.GetHearts() >= 1 || MonoSingleton<GameController>.Instance.IsInfinityLivesActive)
		{
			UITryLevelAgainWindow window = UIMainController.Instance.GetWindow<UITryLevelAgainWindow>("TryLevelAgain");
			window.SetData(MonoSingleton<GameController>.Instance.GetMatch3Level());
			window.OpenWindow();
		}
		else
		{
			MonoSingleton<GameController>.Instance.QuitMatch3Level();
		}
	}
}
