/*
 * Drives the loading window's percentage text and slider while scenes or content load. Progress is
 * the average of three loading-mode objects, read each update through UIUpdater between OpenWindow
 * and CloseWindow. The shown value eases toward that average and is capped at 75 until
 * PlayCloseAnimation runs; after that it heads for 100, and the window closes after closeDelay. A
 * child UISceneLoadingScreenAnimation plays the appear and disappear visuals, and the static
 * OnCloseLoadingScreen event reports the window's nameId on close.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Assets.Scripts.Quests;
using Assets.Scripts.Utilities;
using DG.Tweening;
using Match3Engine;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UISceneLoadingScreen : UIBaseWindow
{
    #region Datamembers

    /// <summary>
    /// Keys for the three progress sources in _loadingModes; each one has equal weight in the
    /// averaged bar.
    /// </summary>
    public enum LoadingMode
    {
        Default,
        Resources,
        Locations
    }

    #endregion

    #region Static members

    /// <summary>
    /// Static, so subscribers hear every loading screen that closes; the argument is that window's
    /// nameId.
    /// </summary>
    public static event Action<string> OnCloseLoadingScreen;

    #endregion

    public AudioClipType windowClipType;
    public float startDelay;
    public float closeDelay;
    public TMP_Text loadingTextElement;
    public Slider progressBar;
    public UIUpdater progressBarUpdater;
    public TMP_Text hintTextElement;
    public string[] hintTextKeys;
    public TMP_Text loadingText;
    
    public UISpineAnimation logoAnimation;
    /// <summary>
    /// Set once PlayCloseAnimation runs. It lifts the 75 cap in UpdateProgressBar and blocks a
    /// second close sequence. It is reset to false in OpenWindow.
    /// </summary>
    private bool _animationClosed;

    /// <summary>
    /// Holds the previous update's value so the bar never moves backwards.
    /// </summary>
    private float _prevAnimatedValue;
    private float _animatedValue;

    private Tween _loadingTextTween;

    private UISceneLoadingScreenAnimation _animation;

    private BaseLoadingMode _currentLoadingMode;

    /// <summary>
    /// One instance per mode, created with the window. UpdateProgressBar sums all of them and
    /// divides by their count, so adding a mode changes the weight of every mode.
    /// </summary>
    private Dictionary<LoadingMode, BaseLoadingMode> _loadingModes = new Dictionary
        <LoadingMode, BaseLoadingMode>()
    {
        {LoadingMode.Default, new DefaultLoadingMode()},
        {LoadingMode.Resources, new ResourcesLoadingMode()},
        {LoadingMode.Locations, new LocationsLoadingMode()}
    };

    public bool IsAnimationAppeared
    {
        get { return _animation.IsAppeared; }
    }

    protected override void CreateWindow()
    {
        base.CreateWindow();

        // ChangeLoadingMode only changes which entry _currentLoadingMode points to; the bar still
        // averages every mode.
        _currentLoadingMode = _loadingModes[LoadingMode.Default];
        _animation = GetComponentInChildren<UISceneLoadingScreenAnimation>();
    }

    public override void OpenWindow()
    {
        if (logoAnimation != null)
        {
            logoAnimation.gameObject.SetActive(true);
        }
        
        MonoSingleton<AudioManager>.Instance.PlayDefaultUISound(windowClipType);
        base.OpenWindow();
        // All progress state is reset on each open, so a reused window starts again from "0 %"
        // before the updater begins calling UpdateProgressBar.
        progressBar.value = 0f;

        _animatedValue = 0f;
        _prevAnimatedValue = 0f;

        _animationClosed = false;

        loadingText.text = "0 %";

        progressBarUpdater.StartUpdater(UpdateProgressBar, 0f);

        if ((bool) _animation)
        {
            // The blast hint is requested only when the previous scene was "Level_scene".
            _animation.ShowBlastHint = MonoSingleton<SceneLoader>.Instance.LastSceneName == "Level_scene";
            _animation.Appear();
        }
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
        HideRandomHintText();

        StopAllAnimation();
        progressBarUpdater.StopUpdater();

        progressBar.value = 1f;

        // Raised last, after the base close, hiding the hint and stopping the updater.
        OnCloseLoadingScreen.SafeCall(nameId);
    }

    public void PlayCloseAnimation()
    {
        if (_animationClosed) return;
        _animationClosed = true;

        if ((bool) _animation)
        {
            _animation.Disappear();
        }
        
        MonoSingleton<AudioManager>.Instance.PlayDefaultUISound(windowClipType);
        
        // The scene loader's queue is reset only when a SceneLoader instance exists.
        if (MonoSingleton<SceneLoader>.HasInstance)
        {
            MonoSingleton<SceneLoader>.Instance.ResetLoadingQueue();
        }

        // CloseWindow runs closeDelay seconds later. In the meantime UpdateProgressBar keeps
        // moving the bar toward 100 at the faster closing speed.
        this.After(closeDelay, CloseWindow);
    }

    private void OpenActivity()
    {
        if (logoAnimation != null)
        {
        }
    }

    private void StopAllAnimation()
    {
        foreach (var anim in gameObject.GetComponentsInChildren<UnityEngine.Animation>())
        {
            anim.Stop();
        }
    }

    public void ChangeLoadingMode(LoadingMode loadingMode)
    {
        // Only the three LoadingMode values are keys, each mapping to its own instance.
        var mode = _loadingModes[loadingMode];
        
        if (_currentLoadingMode != mode)
        {
            _currentLoadingMode = mode;
        }
    }

    public void ShowRandomHintText()
    {
        if (!hintTextElement) return;

        hintTextElement.gameObject.SetActive(true);

        // The integer Random.Range leaves out its upper bound, so any key from index 0 to Length -
        // 1 can be picked.
        var key = hintTextKeys[UnityEngine.Random.Range(0, hintTextKeys.Length)];
        var text = Language.Get(key, "Common");

        hintTextElement.text = text;
    }

    public void HideRandomHintText()
    {
        if (!hintTextElement) return;

        hintTextElement.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Worked example: three modes reporting 0.9, 0.6 and 0.3 sum to 1.8, giving an average of 60.
    /// That is under the 75 cap, so the speed is 2. After PlayCloseAnimation the target becomes 100
    /// and the speed 7, whatever the modes report.
    /// </summary>
    private void UpdateProgressBar()
    {
        _prevAnimatedValue = _animatedValue;

        var totalProgress = 0f;

        var log = "";

        foreach (var loadingMode in _loadingModes)
        {
            if(loadingMode.Value != null)
            {
                totalProgress += loadingMode.Value.GetProgressValue();
            }

            log = log + $"{loadingMode.Key} : {loadingMode.Value.GetProgressValue()}; ";
        }

        var clamp100 = true;
        var maxValue = 75;

        var animationMaxValue = totalProgress * 100f / _loadingModes.Count;

        if (clamp100 && !_animationClosed)
        {
            animationMaxValue = Mathf.Clamp(animationMaxValue, 0f, maxValue);
        }

        var animationSpeed = 2f;

        if (animationMaxValue > maxValue)
        {
            animationSpeed = 5f;
        }
        
        if (_animationClosed)
        {
            animationSpeed = 7f;
            animationMaxValue = 100f;
        }

        // Each update closes a fraction of the gap equal to deltaTime times speed. For example,
        // going from 0 toward 60 at speed 2 with deltaTime 0.02 moves to 60 × 0.04 = 2.4.
        _animatedValue = Mathf.Lerp(_animatedValue, animationMaxValue, Time.deltaTime * animationSpeed);
        // If the mode progress drops, the shown value holds at last update's value instead of
        // going back.
        if (_animatedValue < _prevAnimatedValue)
        {
            _animatedValue = _prevAnimatedValue;
        }

        // Rounded up, so 2.4 shows as "3 %".
        loadingText.text = Mathf.CeilToInt(_animatedValue) + " %";

        progressBar.value = _animatedValue / 100f;
    }
}
