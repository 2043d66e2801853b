/*
 * Plays a Spine animation once on track 0 of a SkeletonGraphic, optionally each time the object is
 * enabled, and runs a one-shot callback when an animation completes.
 */
using System;
using Spine.Unity;
using UnityEngine;

public class UISpineAnimation : MonoBehaviour
{
    public SkeletonGraphic skeleton;

    public string triggerOnEnable;

    private Action _onComplete;

    private void Awake()
    {
        skeleton.AnimationState.Complete += OnAnimationComplete;
    }

    private void OnEnable()
    {
        if (!string.IsNullOrEmpty(triggerOnEnable))
        {
            SetTrigger(triggerOnEnable);
        }
    }

    public void SetTrigger(string trigger, Action onComplete = null)
    {
        // A new trigger replaces any pending callback, and the replaced callback is then never
        // called.
        _onComplete = onComplete;
        skeleton.AnimationState.SetAnimation(0, trigger, false);
    }

    private void OnAnimationComplete(Spine.TrackEntry trackEntry)
    {
        // The callback is cleared before it runs, so a callback that starts another animation with
        // its own callback keeps that new callback.
        Action onComplete = _onComplete;
        _onComplete = null;
        if (onComplete != null)
        {
            onComplete();
        }
    }
}
