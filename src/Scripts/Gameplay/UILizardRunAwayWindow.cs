/*
 * Shows a window listing collecting-task progress and a coin price from the game settings, and
 * lets the player either pay that price for a ReturnLizards good or give up the level. SetData
 * fills the task list and price, and CloseWindow clears both again. Paying goes through
 * GameController and SessionAssistant.logic, and opens the bank popup when coins are short. Giving
 * up ends the session, takes a heart, then offers a retry or quits.
 */
using System.Collections.Generic;
using Match3Engine;
using TMPro;
using UnityEngine;

public class UILizardRunAwayWindow : UIBaseWindow
{
    public Transform TaskItemsContainer;
    public Transform BoostersContainer;
    public TMP_Text CoinsCount;

    public GameObject TaskItemTemplate;

    public override void OpenWindow()
    {
        base.OpenWindow();
    }

    public override void CloseWindow()
    {
        // Unity's Destroy takes effect at the end of the frame, so removing children while
        // iterating the container does not disturb the loop.
        foreach (Transform child in TaskItemsContainer)
        {
            Destroy(child.gameObject);
        }
        CoinsCount.text = "0";
        base.CloseWindow();
    }

    /// <summary>
    /// Rebuilds the task items from scratch and returns the window so calls can be chained.
    /// </summary>
    public UILizardRunAwayWindow SetData(List<CollectingTask> progress)
    {
        foreach (Transform child in TaskItemsContainer)
        {
            Destroy(child.gameObject);
        }

        foreach (var task in progress)
        {
            // Tasks with a negative TargetId get no item.
            if (task.TargetId >= 0)
            {
                var taskItem = Instantiate(TaskItemTemplate, TaskItemsContainer, false);
                taskItem.GetComponent<UICollectTaskInfo>().SetIcon(task.TargetId);
                taskItem.GetComponent<UICollectTaskInfo>().SetData(task.Collected, task.Need);
            }
        }
        
        CoinsCount.text = ResourceManager.GetGameSettings().lostLizardDealPrice.ToString();
        
        return this;
    }

    public void ButtonPlayAction()
    {
        if (MonoSingleton<GameController>.HasInstance)
        {
            // If the coins cannot be spent, the bank popup opens and this window stays open.
            if (MonoSingleton<GameController>.Instance.TrySpendCoins(
                ResourceManager.GetGameSettings().lostLizardDealPrice, PurchaseCategory.None, "-"))
            {
                var scenario = SessionAssistant.logic;
                // The good always carries a fixed Count of 5.
                scenario.ApplyGoods(new ReturnLizards { Count = 5 });
                CloseWindow();
                if (MonoSingleton<AnalyticsController>.HasInstance)
                {
                    MonoSingleton<AnalyticsController>.Instance.TrackUseReturnLizard(ResourceManager.GetGameSettings().lostLizardDealPrice);
                }
            }
            else
            {
                var purchasePopup = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
                purchasePopup.OpenPopup(result =>
                {
                });
            }
        }
    }

    public void ButtonCloseAction()
    {
        SessionAssistant.logic.TrackLevelFailed();
        MonoSingleton<SessionAssistant>.Instance.EndSession();
        // The heart is taken before the check, so a player with 1 heart and no infinite lives
        // drops to 0 and the level is quit.
        MonoSingleton<GameController>.Instance.TrySubstractHeart();
        CloseWindow();
        if (MonoSingleton<GameController>.Instance.GetHearts() >= 1 || MonoSingleton<GameController>.Instance.IsInfinityLivesActive)
        {
            var tryLevelAgainDialog =
                UIMainController.Instance.GetWindow<UITryLevelAgainWindow>("TryLevelAgain");
            tryLevelAgainDialog.SetData(MonoSingleton<GameController>.Instance.GetMatch3Level());
            tryLevelAgainDialog.OpenWindow();
        }
        else
            MonoSingleton<GameController>.Instance.QuitMatch3Level();
    }
}
