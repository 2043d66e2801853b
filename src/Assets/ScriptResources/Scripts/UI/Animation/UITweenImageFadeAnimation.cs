/*
 * Fades the alpha of the Image on the same GameObject between two inspector values: `to` is the
 * shown alpha and `from` is the hidden alpha. HideElement and ShowElement each take one of three
 * modes. Default tweens from the current alpha, Force first snaps to the opposite end and then
 * tweens, and Immediate sets the end alpha with no tween. Toggle picks Hide or Show from
 * isElementShown, and the last tween started is kept so IsAnimationPlaying can report on it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UITweenImageFadeAnimation : UIElementBaseAnimation
{
    #region Inspector

    /// <summary>
    /// Set at the end of every Hide or Show call, Immediate mode included, so successive Toggle
    /// calls alternate.
    /// </summary>
    public bool isElementShown = true;

    public float duration;

    public float from;

    public float to;

    #endregion

    #region Private fields

    private Tween _lastTween;
    private Image _image;

    #endregion

    #region System methods

    private void Awake()
    {
        // Cached once here; both Hide and Show read and write its color, so this component needs
        // an Image on the same GameObject.
        _image = GetComponent<Image>();
    }

    #endregion

    #region Public methods

    public override void HideElement(UIAnimationMode mode = UIAnimationMode.Default)
    {
        var newColor = _image.color;

        switch (mode)
        {
            case UIAnimationMode.Default:
                _lastTween = _image.DOFade(from, duration);
                break;
            case UIAnimationMode.Force:
                // Example: with from 0 and to 1, a Force hide sets alpha to 1 and then fades it to
                // 0 over duration, wherever the alpha started.
                newColor.a = to;
                _image.color = newColor;
                _lastTween = _image.DOFade(from, duration);
                break;
            case UIAnimationMode.Immediate:
                newColor.a = from;
                _image.color = newColor;
                break;
        }

        isElementShown = false;
    }

    public override void ShowElement(UIAnimationMode mode = UIAnimationMode.Default)
    {
        var newColor = _image.color;

        switch (mode)
        {
            case UIAnimationMode.Default:
                _lastTween = _image.DOFade(to, duration);
                break;
            case UIAnimationMode.Force:
                newColor.a = from;
                _image.color = newColor;
                _lastTween = _image.DOFade(to, duration);
                break;
            case UIAnimationMode.Immediate:
                newColor.a = to;
                _image.color = newColor;
                break;
        }

        isElementShown = true;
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
}
