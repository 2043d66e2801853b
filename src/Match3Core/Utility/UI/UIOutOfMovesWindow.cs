/*
 * Fills and drives a window shown when a match-3 level fails. SetData lists the player's
 * collection task progress and picks a fail deal from game settings by fail count, then shows its
 * bonus moves, booster icons and coin price. The chosen deal is kept in _actualDeal, which the
 * advertisement and play buttons read, so SetData is expected to run before either is pressed.
 * Both of those buttons apply the deal to the session as an ExtraBundle and close the window; play
 * first has to spend the deal's coin price, or else it opens the bank popup. The close button
 * records the failure, ends the session, takes a heart, and then either offers a retry or quits
 * the level.
 */
using UnityEngine;
using TMPro;
using Match3Engine;
using System.Linq;
using System.Collections.Generic;


public class UIOutOfMovesWindow : UIBaseWindow
{
    public Transform TaskItemsContainer;
    public Transform BoostersContainer;
    public TMP_Text CoinsCount;
    public TMP_Text MovesInBonusCount;
    public TMP_Text TimerMovesCount;
    
    public GameObject TaskItemTemplate;
    public GameObject BombLinePrefab;
    public GameObject BombCrossPrefab;
    public GameObject TornadoPrefab;
    public GameObject BeehivePrefab;
    public GameObject LassoPrefab;
    public GameObject TileTimerPrefab;
    
    /// <summary>
    /// Set by SetData from the clamped fail index; the advertisement and play handlers copy its
    /// counts into the bundle they apply.
    /// </summary>
    private GameSettings.DealForFail _actualDeal;
    /// <summary>
    /// Booster type to count for the current deal; only entries with a positive count get an icon.
    /// </summary>
    private Dictionary<BoosterType, int> _boostersData;
    
    public override void OpenWindow()
    {
        base.OpenWindow();
        
        HUDController.HideHUD();
        HUDController.ShowInventory(true);
        HUDController.ShowAlice(false);
    }

    public UIOutOfMovesWindow SetData(List<CollectingTask> progress, int failNumber, bool withTimerMoves)
    {
        // Clears task items from an earlier call so that repeated SetData calls do not stack
        // entries.
        foreach (Transform t in TaskItemsContainer)
        {
            Destroy(t.gameObject);
        }

        // Reset here and overwritten at the end only when the deal has a positive price.
        CoinsCount.text = "0";
        
        foreach (var task in progress)
        {
            // Tasks with a negative TargetId get no row.
            if (task.TargetId >= 0)
            {
                var item = Instantiate(TaskItemTemplate, TaskItemsContainer, false);
                item.GetComponent<UICollectTaskInfo>().SetIcon(task.TargetId);
                item.GetComponent<UICollectTaskInfo>().SetData(task.Collected, task.Need);
            }
        }

        GameSettings gameSettings = ResourceManager.GetGameSettings();
        // With no fail deals the method returns after the tasks are drawn, leaving the moves text,
        // booster icons and price untouched.
        if(gameSettings.failDeals == null)
            return this;
        // Keeps the index inside the array: with 3 deals, a failNumber of 5 uses deal 2 and a
        // negative value uses deal 0.
        failNumber = Mathf.Clamp(failNumber, 0, gameSettings.failDeals.Length - 1);
        _actualDeal = gameSettings.failDeals[failNumber];

        _boostersData = new Dictionary<BoosterType, int>();
        _boostersData.Add(BoosterType.Bomb_line, _actualDeal.BombLineCount);
        _boostersData.Add(BoosterType.Bomb_Cross, _actualDeal.BombCrossCount);
        _boostersData.Add(BoosterType.Tornado, _actualDeal.TornadoCount);
        
        // Lasso is only displayed when it is unlocked, but both buttons still copy LassoCount into
        // the bundle.
        if(!GameController.Instance.IsBoosterLocked(BoosterType.Lasso))
            _boostersData.Add(BoosterType.Lasso, _actualDeal.LassoCount);

        foreach (Transform t in BoostersContainer)
        {
            Destroy(t.gameObject);
        }
        
        if(_actualDeal.moves > 0)
            MovesInBonusCount.text = "+" + _actualDeal.moves;
        // Hidden here and shown again only once a booster icon or the timer item is added.
        BoostersContainer.gameObject.SetActive(false);
        foreach (var booster in _boostersData.Where(b => b.Value > 0))
        {
            GameObject prefab = null;
            
            switch (booster.Key)
            {
                case BoosterType.Bomb_line:
                    prefab = BombLinePrefab;
                    break;
                
                case BoosterType.Beehive:
                    prefab = BeehivePrefab;
                    break;
                
                case BoosterType.Tornado:
                    prefab = TornadoPrefab;
                    break;
                
                case BoosterType.Bomb_Cross:
                    prefab = BombCrossPrefab;
                    break;
                
                case BoosterType.Lasso:
                    prefab = LassoPrefab;
                    break;
                
            }
            
            BoostersContainer.gameObject.SetActive(true);
            var bItem = Instantiate(prefab).GetComponent<UIBoosterInFail>();
            bItem.transform.SetParent(BoostersContainer, false);
            // A count of 1 or less shows no number; a count of 3 shows "3".
            bItem.Label.text = booster.Value <= 1 ? string.Empty : booster.Value.ToString();
        }

        // The timer item repeats the deal's move count, e.g. "+5", and only appears when moves are
        // positive.
        if (withTimerMoves)
        {
            if (_actualDeal.moves > 0)
            {
                var bItem = Instantiate(TileTimerPrefab).GetComponent<UIBoosterInFail>();
                bItem.transform.SetParent(BoostersContainer, false);
                bItem.Label.text = "+" + _actualDeal.moves;
                BoostersContainer.gameObject.SetActive(true);
            }
        }

        if(_actualDeal.price > 0)
            CoinsCount.text = _actualDeal.price.ToString();
        

        return this;
    }

    public void ButtonAdvertisementAction()
    {
        if (MonoSingleton<GameController>.HasInstance)
        {
            ExtraBundle b = new ExtraBundle();
            // Both MovesCount and TimerBombMoves take the deal's moves value.
            b.MovesCount = _actualDeal.moves;
            b.BombLineCount = _actualDeal.BombLineCount;
            b.BombCrossCount = _actualDeal.BombCrossCount;
            b.TornadoCount = _actualDeal.TornadoCount;
            b.LassoCount = _actualDeal.LassoCount;
            b.TimerBombMoves = _actualDeal.moves;

            SessionAssistant.logic.ApplyGoods(b);
            // Called after the goods are applied and before the window closes, as in the play
            // handler.
            SessionAssistant.logic.ResetFailFromTimerBomb();
            HUDController.HideAlice();
            CloseWindow();
        }
    }

    public void ButtonPlayAction()
    {
        // Passed to the bank popup, which calls it back when it finishes.
        void PopupCallback(PopupCallbackParameters x)
        {
            HUDController.ShowAlice(false);
        }

        if (!MonoSingleton<GameController>.HasInstance) return;
        
        // Only on a successful spend are the goods applied; otherwise this window stays open
        // behind the bank popup.
        if (GameController.Instance.TrySpendCoins(_actualDeal.price, PurchaseCategory.BlastLevel, "Moves"))
        {
            // Adds the price to the session's running total of gold used.
            MonoSingleton<SessionAssistant>.Instance.usedGoldValue += _actualDeal.price;
            ExtraBundle b = new ExtraBundle();
            b.MovesCount = _actualDeal.moves;
            b.BombLineCount = _actualDeal.BombLineCount;
            b.BombCrossCount = _actualDeal.BombCrossCount;
            b.TornadoCount = _actualDeal.TornadoCount;
            b.LassoCount = _actualDeal.LassoCount;
            b.TimerBombMoves = _actualDeal.moves;

            SessionAssistant.logic.ApplyGoods(b);
            SessionAssistant.logic.ResetFailFromTimerBomb();
            HUDController.HideAlice();
            CloseWindow();
            
            if(MonoSingleton<AnalyticsController>.HasInstance)
                MonoSingleton<AnalyticsController>.Instance.TrackUseTurnsRefill(_actualDeal.PackageIndex, _actualDeal.price);
        }
        else
        {
            // Records the purchase source before the bank popup opens.
            MonoSingleton<IapController>.Instance.TrackCurrentSource(IAPSource.BlastMoves, "BlastMoves");
            var window = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
            window.OpenPopup(PopupCallback);

            HUDController.HideAlice();
        }
    }

    public void ButtonCloseAction()
    {
        // Failure is tracked and the session ended before the heart is taken, so the heart check
        // below sees the reduced count.
        SessionAssistant.logic.TrackLevelFailed();
        
        MonoSingleton<SessionAssistant>.Instance.EndSession();
        GameController.Instance.TrySubstractHeart();
        CloseWindow();
        
        // A retry is offered while at least one heart remains or infinite lives are active;
        // otherwise the level is quit.
        if(GameController.Instance.GetHearts() >= 1 || GameController.Instance.IsInfinityLivesActive)
        {
            var window = UIMainController.Instance.GetWindow<UITryLevelAgainWindow>("TryLevelAgain");
            window.SetData(GameController.Instance.GetMatch3Level());
            window.OpenWindow();
        }
        else
        {
            GameController.Instance.QuitMatch3Level();
        }
    }
}
