/*
 * Plays the loading screen's appear and disappear sequence: a logo Spine animation, staggered
 * UIAppearingElement parts, an optional blast hint, and delayed tweens for the slider and hint
 * text. Appear and Disappear each start a coroutine. IsAppeared turns true only after the bar
 * delay has passed and the bar tweens are applied, and false when the disappear routine runs.
 * UISceneLoadingScreen sets ShowBlastHint before calling Appear.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Utilities;
using Match3Engine;
using Spine.Unity;

public class UISceneLoadingScreenAnimation : MonoBehaviour
{
    [SerializeField] private UIAppearingElement.TweeningSettings _partAppearingSet;
    [SerializeField] private UIAppearingElement.TweeningSettings _partDisappearingSet;
    [SerializeField] private LocalTweenSet _sliderAppearingSet;
    [SerializeField] private LocalTweenSet _hintTextAppearingSet;
    [SerializeField] private List<UIAppearingElement> _parts;
    [SerializeField] private SkeletonGraphic _logoSkeleton;
    [SerializeField] private Slider _progressSlider;
    [SerializeField] private CanvasGroup _progressCanvasGroup;
    [SerializeField] private UIBlastLoadingHint _blastHint;
    [SerializeField] private TMP_Text _hintText;
    [SerializeField] private float _partsAppearingInterval;
    [SerializeField] private float _blastHintAppearingDelay;
    [SerializeField] private float _barAppearingDelay;
    /// <summary>
    /// Passed to ApplyBackwards for the slider only; the hint text reverses without a scale
    /// argument.
    /// </summary>
    [SerializeField] private float _barDisappearingTimeScale = 1.25f;
    [SerializeField] private float _extraPartDisappearingDelay;
    [SerializeField] private AudioClipType logoClipType;
    
    [Header("TESTS")]
    [SerializeField] private bool _testMode;

    private bool _showBlastHint;

    public bool ShowBlastHint
    {
        get { return _showBlastHint; }
        set { _showBlastHint = value; }
    }

    public bool IsAppeared { get; private set; }

    private void OnEnable()
    {
        if (_testMode)
        {
            ShowBlastHint = true;
            Appear();
            
            this.After(2.0f, Disappear);
        }
    }

    public void Appear()
    {
        StartCoroutine(AppearingRoutine());
    }

    public void Disappear()
    {
        StartCoroutine(DisappearingRoutine());
    }

    private IEnumerator AppearingRoutine()
    {
        // The slider and hint text are hidden first, so they stay hidden until the bar delay ends.
        _progressSlider.gameObject.SetActive(false);
        
        if (_hintText)
        {
            _hintText.gameObject.SetActive(false);
        }

        if (_logoSkeleton != null)
        {
            if (!_logoSkeleton.gameObject.activeSelf)
            {
                _logoSkeleton.gameObject.SetActive(true);
            }

            // Waits one frame at a time until the skeleton's AnimationState is non-null, and only
            // then sets "start" on track 0 and plays the logo sound.
            while (_logoSkeleton.AnimationState == null)
            {
                yield return null;
            }
            
            _logoSkeleton.AnimationState.SetAnimation(0, "start", false);

            MonoSingleton<AudioManager>.Instance.PlayDefaultUISound(logoClipType);
        }

        for (int i = 0; i < _parts.Count; i++)
        {
            var part = _parts[i];

            // Each part gets its own clones of the shared settings, so the per-part delays below
            // don't change the serialized templates or the other parts.
            part.TwAppearance = (UIAppearingElement.TweeningSettings) _partAppearingSet.Clone();
            part.TwDisappearance = (UIAppearingElement.TweeningSettings) _partDisappearingSet.Clone();
            part.TargetCanvasGroup = part.GetComponent<CanvasGroup>();

            // Example: with an interval of 0.1, the part at i = 2 appears after 0.2 s and
            // disappears after 0.2 plus _extraPartDisappearingDelay.
            var animationPosition = i * _partsAppearingInterval;
            
            part.TwAppearance.Delay = animationPosition;
            part.TwDisappearance.Delay = animationPosition + _extraPartDisappearingDelay;
            part.Appear();
        }

        if (ShowBlastHint && _blastHint != null)
        {
            // The blast hint opens on its own delay, counted separately from the bar delay.
            this.After(_blastHintAppearingDelay, ()=>
            {
                _blastHint.AnimateOpen();
            });
        }
        
        // The bar delay starts once the parts are started, which comes after any wait for the logo
        // skeleton.
        yield return new WaitForSeconds(_barAppearingDelay);

        _progressSlider.gameObject.SetActive(true);
        if (_hintText)
        {
            _hintText.gameObject.SetActive(true);
        }
        
        _sliderAppearingSet.Apply(_progressSlider.transform,
            new LocalTweenSet.Args() { CanvasGroup = _progressCanvasGroup });

        if (_hintText)
        {
            _hintTextAppearingSet.Apply(_hintText.transform,
                new LocalTweenSet.Args() { Graphic = _hintText });
        }

        IsAppeared = true;
    }

    private IEnumerator DisappearingRoutine()
    {
        foreach (var part in _parts)
        {
            part.Disappear();
        }

        if (_logoSkeleton != null)
        {
            // "finish" replaces whatever is playing on track 0.
            _logoSkeleton.AnimationState.SetAnimation(0, "finish", false);
        }

        _sliderAppearingSet.ApplyBackwards(_progressSlider.transform,
            new LocalTweenSet.Args() { CanvasGroup = _progressCanvasGroup }, _barDisappearingTimeScale);

        if (_hintText)
        {
            _hintTextAppearingSet.ApplyBackwards(_hintText.transform,
                new LocalTweenSet.Args() { Graphic = _hintText });
        }

        if (_blastHint != null)
        {
            _blastHint.AnimateClose();
        }

        // Cleared straight away, not when the tweens end, since the routine finishes in a single
        // step.
        IsAppeared = false;
        yield break;
    }
}
