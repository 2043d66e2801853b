/*
 * Rotates TargetElement's local Euler angles between fromAngle and toAngle on each Toggle call,
 * with rotated recording which end it is heading to. Awake stores the current rotation as the end
 * that matches the initial rotated flag.
 */
using DG.Tweening;
using UnityEngine;

public class UITweenRotateAnimation : MonoBehaviour
{
    #region Inspector

    public RectTransform TargetElement;

    public float duration;

    public Vector3 fromAngle;

    public Vector3 toAngle;

    public bool rotated;

    #endregion

    #region Private fields
    
    private Tween _lastTween;
    
    #endregion
    
    #region System methods

    private void Awake()
    {
        // Example: with rotated true and current angles (0, 0, 180), toAngle becomes (0, 0, 180),
        // so the first Toggle turns back to fromAngle.
        if (rotated)
            toAngle = TargetElement.localEulerAngles;
        else
            fromAngle = TargetElement.localEulerAngles;
    }
    
    #endregion

    #region Public methods
    
    public void Toggle()
    {
        if (!rotated)
        {
            _lastTween = TargetElement.DOLocalRotate(toAngle, duration);
            rotated = true;
        }
        else
        {
            _lastTween = TargetElement.DOLocalRotate(fromAngle, duration);
            rotated = false;
        }
    }

    public bool IsAnimationPlaying()
    {
        // Return true if tween exists and playing
        return _lastTween != null && _lastTween.IsPlaying();
    }
    
    #endregion
}
