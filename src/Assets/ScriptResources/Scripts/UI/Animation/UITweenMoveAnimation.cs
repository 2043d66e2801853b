/*
 * Slides TargetElement's anchoredPosition between fromPosition (shown) and toPosition (hidden)
 * with DOTween, optionally snapping to whole values. Awake records the element's starting position
 * as whichever end matches its initial isElementShown state. Each Hide or Show kills tweens still
 * running on the element, clears the completion listeners, moves in one of three modes and hooks
 * OnLastTweenComplete to the new tween. Listeners must therefore subscribe after the call, and
 * each is fired at most once.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UITweenMoveAnimation : UIElementBaseAnimation
{
    #region Inspector

    /// <summary>
    /// Tells Awake which end the element's scene position belongs to; after that, every Hide or
    /// Show updates it.
    /// </summary>
    public bool isElementShown = true;

    public float duration;

    public Vector2 fromPosition;

    public Vector2 toPosition;

    public bool useSnapping;

    #endregion

    #region Private fields

    private Tween _lastTween;

    /// <summary>
    /// Set to null at the start of every Hide or Show and again after it fires, so subscribers
    /// added before a call are dropped.
    /// </summary>
    public event Action OnLastTweenComplete;

    #endregion

    #region System methods

    private void Awake()
    {
        // Example: an element shown at (0, 200) gets fromPosition (0, 200), so Show returns it
        // exactly there; the inspector value for that end is overwritten.
        if (isElementShown)
            fromPosition = TargetElement.anchoredPosition;
        else
            toPosition = TargetElement.anchoredPosition;

        
    }

    #endregion

    #region Public methods

    public override void HideElement(UIAnimationMode mode = UIAnimationMode.Default)
    {
        // Stops the previous move so it does not compete with the new one; without completing, the
        // element stays where it was, and Default mode tweens on from there.
        TargetElement.DOKill();

        OnLastTweenComplete = null;

        switch (mode)
        {
            case UIAnimationMode.Default:
                _lastTween = TargetElement.DOAnchorPos(toPosition, duration, useSnapping);
                break;
            case UIAnimationMode.Force:
                TargetElement.anchoredPosition = fromPosition;
                _lastTween = TargetElement.DOAnchorPos(toPosition, duration, useSnapping);
                break;
            case UIAnimationMode.Immediate:
                TargetElement.anchoredPosition = toPosition;
                break;
        }

        isElementShown = false;
        SubscribeTweenComplete();
    }

    public override void ShowElement(UIAnimationMode mode = UIAnimationMode.Default)
    {
        TargetElement.DOKill();

        OnLastTweenComplete = null;

        switch (mode)
        {
            case UIAnimationMode.Default:
                _lastTween = TargetElement.DOAnchorPos(fromPosition, duration, useSnapping);
                break;
            case UIAnimationMode.Force:
                TargetElement.anchoredPosition = toPosition;
                _lastTween = TargetElement.DOAnchorPos(fromPosition, duration, useSnapping);
                break;
            case UIAnimationMode.Immediate:
                TargetElement.anchoredPosition = fromPosition;
                break;
        }

        isElementShown = true;
        SubscribeTweenComplete();
    }

    public void Toggle()
    {
        if (isElementShown)
            HideElement();
        else
            ShowElement();
    }

    public override bool IsAnimationPlaying()
    {
        // Return true if tween exists and playing
        return _lastTween != null && _lastTween.IsPlaying();
    }

    #endregion

    #region Private methods

    private void SubscribeTweenComplete()
    {
        // _lastTween stays null until the first Default or Force call; Immediate mode leaves it
        // unchanged.
        if (_lastTween == null)
            return;

        // The callback runs only when the move reaches its end, not when the next Hide or Show
        // kills it.
        _lastTween.OnComplete(() =>
        {
            OnLastTweenComplete?.Invoke();
            // Use action one time
            OnLastTweenComplete = null;
        });
    }

    #endregion
}
