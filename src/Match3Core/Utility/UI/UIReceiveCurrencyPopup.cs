/*
 * Popup shown after receiving currency. On open it caches the "GameUI" window, shows the current
 * level number, and sets duration so that all toTween entries together take one second. Continue
 * closes it, starts match-3 through the cached game UI and opens the journal's animal area tab.
 */
using DG.Tweening;
using Match3Engine;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIReceiveCurrencyPopup : UIBaseWindow
{
    private UIGameWindow gameUI;
    private Tween tween;
    public SoftCurrencyType currencyType;
    public RectTransform[] toTween;
    public TMP_Text LevelNum;
    public SkeletonGraphic InstructionsSkeleton;
    public float duration = 0.5f;

    public override void OpenWindow()
    {
        base.OpenWindow();
        
        gameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");

        LevelNum.text = LevelLoadController.GetCurrentLevelNum(GameController.Instance.GetMatch3Level()).ToString();

        // With 4 entries each gets 0.25 seconds; float division gives infinity for an empty array.
        duration = 1f / toTween.Length;
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
        // The skeleton fades to zero alpha over half a second after the base close.
        InstructionsSkeleton.DOFade(0, 0.5f);
    }

    public void OnContinueButtonClick()
    {
        CloseWindow();
        // gameUI is assigned in OpenWindow, so the popup must have been opened before this click.
        gameUI.OnStartMatch3ButtonClick();
        
        var journalWindow = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
        journalWindow.OpenAnimalAreaTab(true);
    }
}
