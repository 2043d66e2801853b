/*
 * Base for the show and hide animations of one UI element; TargetElement falls back to this
 * object's own RectTransform when none is assigned.
 */
using UnityEngine;

public abstract class UIElementBaseAnimation : MonoBehaviour
{
    [SerializeField]
    private RectTransform _targetElement;

    public RectTransform TargetElement
    {
        get { return _targetElement != null ? _targetElement : (RectTransform)transform; }
    }

    public abstract void ShowElement(UIAnimationMode mode = UIAnimationMode.Default);

    public abstract void HideElement(UIAnimationMode mode = UIAnimationMode.Default);

    public abstract bool IsAnimationPlaying();
}
