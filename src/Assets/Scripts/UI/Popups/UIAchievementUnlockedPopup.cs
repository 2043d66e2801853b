/*
 * Shows an achievement-unlocked banner. SetData fills in the icon and the localized title.
 * OpenWindow runs an intro that hides every part, fades the whole group in, reveals the icon,
 * texts and tap prompt, fires confetti after 0.3 s and accepts taps after 0.75 s. A tap fades
 * everything out over 0.5 s and closes with an Accepted callback.
 */
using System.Collections;
using Assets.Scripts.UI.Utils;
using Assets.Scripts.Utilities;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIAchievementUnlockedPopup : UIPopupWindow
{
    public Image IconImage;
    public TMPro.TMP_Text AchievementTitleText;
    /// <summary>
    /// True only between the end of the intro and the first accepted tap.
    /// </summary>
    private bool _ableToContinue;

    [Header("Animation")]
    public LocalizedAnimatedTextShell TitleText;
    public OpeningTweeningSettings OpeningTweening;
    public Image Background;

    //all stuff alpha everything
    public CanvasGroup FullCanvasGroup;
    public CanvasGroup HighlightGroup;
    //group for icon
    public CanvasGroup IconGroup;
    public UIAppearingElement IconGroupElement;
    //animated text group
    public UIAppearingElement BottomTextGroupElement;
    //taptocontinue
    public UIAppearingElement TapToContinueElement;
    public ParticleSystem ConfettiBlast;
    /// <summary>
    /// When set, enabling the object also plays the intro without going through OpenWindow, so the
    /// animation can be previewed.
    /// </summary>
    [Header("Testing")]
    public bool EditMode;
    
    protected override void CreateWindow()
    {
        base.CreateWindow();
        InitForAnimation();
    }

    [System.Serializable]
    public class OpeningTweeningSettings
    {
        public float TitleAppearanceInterval = 0.1f;
    }

    private void OnEnable()
    {
        if (EditMode)
        {
            StartCoroutine(OpeningRoutine());
        }
    }

    public UIAchievementUnlockedPopup SetData(Achievements.Achievement achievement)
    {
        // The sprite comes from the "uibundle" asset bundle, addressed by the achievement's icon
        // name inside the AchievementsIcons folder path.
        IconImage.sprite = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<Sprite>("uibundle",
            string.Format("Assets/Prefabs/ResBundles/UI/AchievementsIcons/{0}.png", achievement.Data.IconName));
        // The title key is the achievement id followed by ".Title", looked up with Language.Get
        // under "Achievments".
        AchievementTitleText.text = Language.Get(string.Format("{0}.Title", achievement.Id), "Achievments");
        // Returns the popup itself so calls can be chained.
        return this;
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        StartCoroutine(OpeningRoutine());
    }

    public void OnContinueClick()
    {
        // Taps during the intro or during an ongoing close are ignored, so the window closes only
        // once.
        if (_ableToContinue)
        {
            StartCoroutine(ContinueRoutine());
        }
    }

    private IEnumerator ContinueRoutine()
    {
        yield return ContinueAnimationRoutine();
        CloseWindow(new PopupCallbackParameters() { CallbackType = PopupCallbackType.Accepted });
    }

    private void InitForAnimation()
    {
    }

    private IEnumerator OpeningRoutine()
    {
        // Every element is reset to hidden first, so reopening the popup replays the full intro.
        _ableToContinue = false;
        //SCENE
        HighlightGroup.gameObject.SetActive(false);
        HighlightGroup.alpha = 0f;
        IconGroupElement.gameObject.SetActive(false);
        BottomTextGroupElement.gameObject.SetActive(false);
        TapToContinueElement.gameObject.SetActive(false);
        ConfettiBlast.Stop();
        FullCanvasGroup.alpha = 0f;
        if (MonoSingleton<AudioManager>.HasInstance)
        {
            MonoSingleton<AudioManager>.Instance.PlayUISound("ui_achieve_bar", 1f);
        }
        
        FullCanvasGroup.DOFade(1f, 0.35f);
        TitleText.gameObject.SetActive(false);
        HighlightGroup.gameObject.SetActive(true);
        HighlightGroup.DOFade(1f, 0.7f);
        IconGroupElement.Appear();
        BottomTextGroupElement.Appear();
        TapToContinueElement.Appear();
        var blastDelay = 0.3f;
        // Confetti starts 0.3 s after the fade-in begins.
        this.After(blastDelay, () =>
        {
            ConfettiBlast.Play();
        });
        TitleText.Appear(Language.Get("AchievementUnlocked", "Common"));
        // This fixed wait does not depend on the tween lengths; the 0.7 s highlight fade ends just
        // before taps are unlocked.
        yield return new WaitForSeconds(0.75f);
        _ableToContinue = true;
    }

    private IEnumerator ContinueAnimationRoutine()
    {
        // Cleared again so that a second tap during the fade cannot start another close.
        _ableToContinue = false;
        var hideDur = 0.5f;
        MonoSingleton<AudioManager>.Instance.PlayUISound("ui_achieve_goblet", 1f);
        FullCanvasGroup.DOFade(0f, hideDur);
        yield return new WaitForSeconds(hideDur);
    }
}
