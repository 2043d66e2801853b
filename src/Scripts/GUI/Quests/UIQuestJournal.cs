/*
 * Journal panel that lists the current day's quests through questsContainer and drives the daily
 * progress bar. It also handles the start, speed-up and finish actions forwarded by
 * UIQuestElement. Init must receive the owning window first: it initialises the container and
 * subscribes to the window's state changes, and OnDestroy removes that subscription.
 * OnButtonComplete checks the price in the clicked currency and opens a purchase window when the
 * player cannot pay. Otherwise it deducts the price, plays an element animation and starts the
 * quest. IsStartingQuest stays true until one second after the start, so elements ignore further
 * clicks in that time.
 */
using System;
using UnityEngine;
using Assets.Scripts.Quests;
using RanchoBlastAnalytics;

public class UIQuestJournal : MonoBehaviour
{
    public UIBaseJournalWindow parentWindow;
    public UIQuestsContainer questsContainer;
    public UIProgressBar dailyQuestProgress;
    public TMPro.TMP_Text DayNumberText;

    private BaseQuestPack _lastPack;
    public bool IsStartingQuest { get; private set; }


    /// <summary>
    /// Remaining-quest count seen by the previous UpdateQuests; 0 means nothing has been recorded
    /// yet.
    /// </summary>
    protected int _prevQuestsDifference;


    public virtual void Init(UIBaseJournalWindow window)
    {
        parentWindow = window;
        questsContainer.Init(this);

        
        parentWindow.OnChangeState += UnlockInputOnCloseWindow;
    }


    void OnDestroy()
    {
        if (parentWindow != null)
        {
            parentWindow.OnChangeState -= UnlockInputOnCloseWindow;
        }
    }

    public virtual void SetActive(bool active)
    {

    }


    public virtual void ClearAllQuests()
    {
        questsContainer.RemoveAllQuests();
    }



    public virtual void UpdateQuests()
    {
        BaseQuestPack pack = GetCurrentPack();
        questsContainer.SetQuestPack(pack);

        if (_lastPack != pack)
        {
            _lastPack = pack;
        }

        DayNumberText.text = Language.Get($"Day.{GetCurrentChapter().LocationIndex}", "Quests");
        // Quests still to complete, e.g. 5 total with 3 completed gives 2.
        int totalNeedQuest = pack.GetTotalQuestsCount() - pack.GetCompletedQuestsCount();
        // True only when the remaining count changed since the last update; it is passed to the
        // container and the progress bar.
        bool hasExecuted = PreviosQuestCompleted(totalNeedQuest);
        questsContainer.UpdateAllTexts();
        questsContainer.AddAvalailableQuests(hasExecuted);
        questsContainer.RemoveCompletedQuests();

        int completedQuests = pack.GetCompletedQuestsCount();
        float value = 0;
        // The bar's previous value is one below the completed count, floored at 0. When one quest
        // remains, the shown count is raised by one: with 5 total and 4 completed the bar gets max
        // 5, shown 5, previous 3.
        if(completedQuests > 0)
        {
            value = completedQuests - 1;
        }
        
        int maxValue = pack.GetTotalQuestsCount();

        if(totalNeedQuest == 1)
        {
            completedQuests += 1;
        }

        dailyQuestProgress.SetData(maxValue, completedQuests, value, hasExecuted);
    }

    protected virtual bool PreviosQuestCompleted(int needQuests)
    {
        // The first call only stores the count and reports no change. A stored 0 makes the next
        // call act as a first call again, e.g. 3, then 3 returns false, and then 2 returns true.
        if (_prevQuestsDifference == 0)
        {
            _prevQuestsDifference = needQuests;
            return false;
        }
        if (_prevQuestsDifference == needQuests)
        {
            return false;
        }
        _prevQuestsDifference = needQuests;
        return true;
    }

    protected Chapter GetCurrentChapter()
    {
        return MonoSingleton<QuestSystem>.Instance.GetCurrentChapter();
    }

    protected virtual BaseQuestPack GetCurrentPack()
    {     
       return GetCurrentChapter().GetCurrentDay();      
    }


    void UnlockInputOnCloseWindow(UIBaseWindow.WindowState state)
    {
        // Input blocked by element animations is released whenever the window reaches Closed.
        if (state == UIBaseWindow.WindowState.Closed)
        {
            parentWindow.UnlockInput();
        }
    }

    public virtual void OnButtonComplete(UIQuestElement element)
    {
        SoftCurrencyType buttonClickedType = element.curencyTypeClicked;
        // A click in a currency the quest is not priced in is ignored.
        if (!element.Quest.PriceCurrency.ContainsKey((int)buttonClickedType))
        {
            return;
        }
        IsStartingQuest = true;
        int price = element.Quest.PriceCurrency[(int)buttonClickedType];
        int currentCurrency = MonoSingleton<GameController>.Instance.GetCurrency(buttonClickedType);
        // Being short on coins tracks the purchase source and opens the bank popup; being short on
        // any other currency opens the NotEnoughKeys child window. In both cases the starting flag
        // is cleared.
        if (price > currentCurrency)
        {
            if (element.curencyTypeClicked == SoftCurrencyType.Coins)
            {               
                MonoSingleton<IapController>.Instance.TrackCurrentSource(IAPSource.Quest, element.Quest.Id);
                var popup = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
                popup.OpenPopup(x => { });
            }
            else
            {
  
                UIGameWindow gameUI = UIMainController.Instance.GetWindow<UIGameWindow>(GameWindowType.GameUI.ToString());

                gameUI.SwitchChildWindow(GameWindowType.NotEnoughKeys.ToString());
            }
            IsStartingQuest = false;
            return;
        }

        // Input is blocked and progress saved before the deduction; if the deduction fails, input
        // is unlocked and the flag cleared.
        parentWindow.BlockInput();

        MonoSingleton<QuestSystem>.Instance.SaveProgress();

        int currAmount = element.Quest.PriceCurrency[(int)buttonClickedType];

        if (!MonoSingleton<GameController>.Instance.TrySubstractCurrency(currAmount, buttonClickedType, PurchaseCategory.Quests, element.Quest.Id))
        {  
            parentWindow.UnlockInput();
            IsStartingQuest = false;
            return;
        }
        

        MonoSingleton<RanchoBlastAnalyticsController>.Instance.QuestStarted(element.Quest.Id, element.curencyTypeClicked, currAmount);
        MonoSingleton<AudioManager>.Instance.PlayDefaultUISound(AudioClipType.QuestDone);

        // Both animation callbacks close the window, start the quest and clear IsStartingQuest one
        // second later.
        if (!element.ShouldHideQuestElement())
        {
            element.PlayFlyingCurrency( () => {

                parentWindow.SwitchWindow(String.Empty);
                element.Quest.Start();
                InvokeHelper.Invoke(() => {
                    IsStartingQuest = false;
                }, 1f);
            });
        }
        else
        {   
            element.PlayStartQuestAnimation(() => {

                parentWindow.SwitchWindow(String.Empty);
                element.Quest.Start();
                InvokeHelper.Invoke(() => {
                    IsStartingQuest = false;
                }, 1f);
            });
        }

     

    }

    public virtual void OnSpeedUpButton(UIQuestElement element)
    {
        // If the timer cannot be skipped, the bank popup opens; on success only this element is
        // refreshed.
        bool success = element.Quest.SkipTimer();
        if(success)
        {
            element.UpdateElement();
        }
        else
        {
            MonoSingleton<IapController>.Instance.TrackCurrentSource(IAPSource.Quest, element.Quest.Id);
            var popup = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
            popup.OpenPopup(x => { });
        }
    }

    public virtual void OnButtonFinish(UIQuestElement element)
    {
        // Closes the window, completes the quest, then reports the completion to analytics.
        parentWindow.SwitchWindow(String.Empty);
        element.Quest.Complete();

        MonoSingleton<RanchoBlastAnalyticsController>.Instance.QuestCompleted(element.Quest.Id);
    }



}
