/*
 * Pre-level window of a match-3 level. OpenWindow lists the level's collect tasks, resets the
 * booster buttons and opens. StartLevel locks input and runs a short coroutine on the
 * GameController that starts the match-3 scene and closes the window. Booster buttons either
 * toggle the selection of an owned booster or open a purchase popup, with the bank as the fallback
 * when buying fails. CloseWindow discards the selection unless a level start is under way.
 */
using DG.Tweening;
using Match3Engine;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIMatch3TaskWindow : UIBaseWindow {
    #region Inspector
    public TMP_Text LevelNum;
    public RectTransform LevelTasksContainer;
    public GameObject LevelTaskTemplate;
    public GameObject BlockInput;
    #endregion

    /// <summary>
    /// True from opening a booster purchase popup until a purchase succeeds or the bank popup
    /// closes.
    /// </summary>
    public bool IsBuyingBooster { get; private set; }

    public List<UIPreLevelBoosterElement> boosterElements;

    /// <summary>
    /// Set once the level start coroutine begins, so that CloseWindow keeps the selected boosters
    /// for the match.
    /// </summary>
    bool _levelLoadingStarted;
    /// <summary>
    /// Guards StartLevel against a second tap; OpenWindow resets it.
    /// </summary>
    bool _blockStart;

    public override void OpenWindow() {
        Debug.Log("[UIMatch3TaskWindow.OpenWindow] start");
        BlockInput.SetActive(false);
        _blockStart = false;

        var gs = GameController.Instance;
        // Safe levels take their number from the safes controller and other match-3 types use the
        // main level counter.
        int levelNum = Match3Engine.LevelLoadController.Match3Type == Match3Type.Safe ? gs.SafesController.CurrentLevelNum : gs.GetMatch3Level();
        var levelTasks = LevelLoadController.GetLevelTasks(levelNum);
        Debug.Log("[UIMatch3TaskWindow.OpenWindow] LevelTasks get");
        LevelNum.text = string.Format(Language.Get("TasksForLevelWindow.TitleFmt"), LevelLoadController.GetCurrentLevelNum(levelNum));
        
        // Unity's Destroy takes effect at the end of the frame, so removing old tiles while
        // iterating the container's children does not disturb the loop.
        foreach (Transform element in LevelTasksContainer) {
            Destroy(element.gameObject);
        }
        Debug.Log("[UIMatch3TaskWindow.OpenWindow] Fill tasks data");
        if (levelTasks != null) {
            foreach (var parameters in levelTasks) {
                var tile = Instantiate(LevelTaskTemplate, LevelTasksContainer, false);
                var uiTaskElement = tile.GetComponent<UICollectTaskInfo>();
                // Restarts, including delays, tweens on the new tile that carry the id "bounce".
                DOTween.Restart(tile, "bounce", true);
                // Each task supplies an icon key and a target amount; the amount is shown as text
                // and passed as a number.
                uiTaskElement.SetIcon(parameters.Value.Key);
                uiTaskElement.SetData(parameters.Value.Value.ToString(), parameters.Value.Value);
            }
        }
        IsBuyingBooster = false;

        Debug.Log("[UIMatch3TaskWindow.OpenWindow] Boosters");
        // Unlock state is set up before the elements refresh, and unlock animations run only after
        // the refresh.
        foreach (var b in boosterElements)
            b.InitBoosterUnlock();
        UpdateBoosters();
        foreach (var b in boosterElements)
            b.TryUnlockAnimation();

        Debug.Log("[UIMatch3TaskWindow.OpenWindow] Finish fill data, open");
        base.OpenWindow();
        Debug.Log("[UIMatch3TaskWindow.OpenWindow] Finish open");
    }

    public override void CloseWindow() {
        
        // Input stays blocked while the window closes.
        BlockInput.SetActive(true);

        // Selected boosters are cleared only when the window is closed without starting a level.
        if (GameController.HasInstance && !_levelLoadingStarted)
            GameController.Instance.ClearSelectedBoosters();

        // The game HUD returns only when no scene load is queued and the "GameUI" window exists.
        if(!SceneLoader.Instance.IsLoadingQueue)
                if (UIMainController.Instance.HasWindow("GameUI"))
                {
                    var gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>();
                    if (gameWindow != null)
                        gameWindow.ShowHUD();
                }
        

        base.CloseWindow();
    }

    public void StartLevel()
    {
        if (_blockStart)
            return;

        _blockStart = true;
        BlockInput.SetActive(true);

        // The coroutine runs on GameController, so it does not depend on this window's object
        // staying active.
        GameController.Instance.StartCoroutine(LevelStartRoutine());
    }

    private IEnumerator LevelStartRoutine()
    {
        _levelLoadingStarted = true;
        // Waits 0.15 seconds before loading, with input already blocked.
        yield return new WaitForSeconds(0.15f);
            SceneLoader.Instance.ResetLoadingQueue();
            SceneLoader.Instance.TryStartMatch3();
        // Calls the base close directly, skipping this class's override so the selected boosters
        // are not cleared and the HUD is not shown.
        base.CloseWindow();
    }

    public void BuyBoostA() {
        OnBoosterButtonClick(BoosterType.Bomb_line);
    }

    public void BuyBoostB() {
        OnBoosterButtonClick(BoosterType.Bomb_Cross);
    }

    public void BuyBoostC() {
        OnBoosterButtonClick(BoosterType.Tornado);
    }
    
    /// <summary>
    /// Locked boosters do nothing. A count of zero opens the purchase popup at the booster's price.
    /// Otherwise the click toggles the booster's selection and refreshes the buttons.
    /// </summary>
    public void OnBoosterButtonClick(BoosterType type) {

        if (!GameController.HasInstance)
            return;

        if (GameController.Instance.IsBoosterLocked(type))
            return;

        if (GameController.Instance.GetBoosterCount(type) == 0) {
            IsBuyingBooster = true;
            UIMainController.Instance.GetWindow<UIBuyBoosterWindow>("BuyBooster")
                .SetData(type, GameController.Instance.GetBoosterPrice(type))
                .OpenPopup(par => ProcessBuyPopupCallback(type, par));
        }
        else {
            if (GameController.Instance.IsBoosterSelected(type))
                GameController.Instance.DeselectBooster(type);
            else
                GameController.Instance.SelectBooster(type);

            UpdateBoosters();
        }
    }

    public void OnLockedElementClick()
    {
        UIMainController.Instance.GetWindow<UILockedElementPopup>("LockedElementPopup").OpenWindow();
    }

    private void ProcessBuyPopupCallback(BoosterType booster, PopupCallbackParameters par) {

        if (!GameController.HasInstance)
            return;

        // Only an accepted popup for one of the three pre-level boosters attempts a purchase.
        if (par.CallbackType == PopupCallbackType.Accepted) {
            switch (booster) {
                case BoosterType.Bomb_line:
                case BoosterType.Bomb_Cross:
                case BoosterType.Tornado:
                    // A successful purchase also selects the booster right away.
                    if (GameController.Instance.TryBuyBooster(booster)) {
                        IsBuyingBooster = false;
                        GameController.Instance.SelectBooster(booster);
                    }
                    else {
                        // The IAP source is recorded as the pre-level booster before the bank
                        // opens, and closing the bank clears the buying flag.
                        IapController.Instance.TrackCurrentSource(IAPSource.PrelevelBooster, booster.ToString());
                        UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup").OpenPopup((x) => IsBuyingBooster = false);
                    }
                    break;
            }
        }

        UpdateBoosters();
    }

    /// <summary>
    /// Refreshes the booster buttons only while a GameController exists.
    /// </summary>
    private void UpdateBoosters() {
        if (GameController.HasInstance) {
            foreach (var b in boosterElements)
                b.UpdateElement();
        }
    }

    /// <summary>
    /// If the current match-3 level unlocks a new booster whose first-use tutorial is scheduled,
    /// the schedule is cleared, then the tutorial window is opened and given that tutorial's key.
    /// </summary>
    private void CheckForFUE() {
        BoosterType boosterType;
        var gameSettings = ResourceManager.GetGameSettings();
        if (gameSettings.IsNewBoosterUnlocked(GameController.Instance.GetMatch3Level(), out boosterType))
        {
            var fueKey = GameController.Instance.FUE.GetUnlockBoosterFUEKey(boosterType);
            
            if (GameController.Instance.FUE.IsFUEScheduled(fueKey))
            {
                GameController.Instance.FUE.ClearScheduledFUE(fueKey);                
                UIGameFUEWindow window = UIMainController.Instance.GetWindow<UIGameFUEWindow>("GameFUE");
                window.OpenWindow();
                window.LoadFUE(fueKey);
            }           
        }
    }
}
