/*
 * Shows one randomly chosen booster hint Spine animation on the loading screen. AnimateOpen keeps
 * the configured hints whose booster is unlocked at the current match-3 level, or that are
 * pre-level boosters, picks one and plays its start animation. AnimateClose plays the finish
 * animation of the open hint. A completion handler hides that skeleton and clears the choice when
 * an animation named "finish" completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Scripts.Utilities;
using Match3Engine;
using Spine.Unity;

public class UIBlastLoadingHint : MonoBehaviour
{
    [SerializeField] private List<BoosterHint> _hints;
    [Header("TESTS")]
    [SerializeField] public bool TestMode = false;
    /// <summary>
    /// An index into the full _hints list, not the filtered one; used only in test mode.
    /// </summary>
    [SerializeField] public int TestHintIndex;

    private BoosterHint _openedHint;
    private bool _initialized = false;

    [Serializable]
    public class BoosterHint
    {
        [SerializeField] public BoosterType Type;
        [SerializeField] public SkeletonGraphic Skeleton;
        [SerializeField] public string StartAnimation;
        [SerializeField] public string FinishAnimation;
    }
    
    private void Awake()
    {
        Init();
    }

    private void OnEnable()
    {
        if (TestMode)
        {
            AnimateOpen();
            
            this.After(2.0f, AnimateClose);
        }
    }

    public void AnimateOpen()
    {
        Init();
        
        // The level stays 1 when there is no GameController instance.
        var level = 1;
        if (GameController.Instance != null)
        {
            level = GameController.Instance.GetMatch3Level();
        }

        var availableHints =  _hints
            .Where(hint => level >= ResourceManager.GetGameSettings().GetBoosterMinMatch3Level(hint.Type) || hint.Type.IsPrelevelBooster())
            .ToList();
        
        // When no hint qualifies, nothing opens and _openedHint keeps any earlier value.
        if(!availableHints.Any()) return;
        
        _openedHint = availableHints.GetRandom();

        if (TestMode)
        {
            // Test mode replaces the random pick, even with a hint that didn't pass the level
            // filter.
            _openedHint = _hints[TestHintIndex];
        }

        _openedHint.Skeleton.gameObject.SetActive(true);
        _openedHint.Skeleton.AnimationState.SetAnimation(0, _openedHint.StartAnimation, false);

        // The skeleton is drawn fully transparent until the next update, and then its earlier
        // color is put back.
        var tempColor = _openedHint.Skeleton.color;
        _openedHint.Skeleton.color = Color.white.SetAlpha(0f);

        this.AfterUpdate(() =>
        {
            _openedHint.Skeleton.color = tempColor;
        });
    }

    public void AnimateClose()
    {
        // Nothing to close if no hint is open, or if the last one already finished.
        if (_openedHint == null) return;
        
        _openedHint.Skeleton.AnimationState.SetAnimation(0, _openedHint.FinishAnimation, false);
    }

    private void Init()
    {
        // Both Awake and AnimateOpen call this; the flag makes sure the Complete handlers are
        // added only once.
        if(_initialized) return;
        
        _initialized = true;
        
        foreach (var hint in _hints)
        {
            // Each skeleton is switched on while the handler is attached and then hidden, so all
            // hints start inactive.
            hint.Skeleton.gameObject.SetActive(true);
            hint.Skeleton.AnimationState.Complete += HandleAnimationComplete;
            hint.Skeleton.gameObject.SetActive(false);
        }
    }

    private void HandleAnimationComplete(Spine.TrackEntry trackEntry)
    {
        // Matches the literal name "finish", not the hint's FinishAnimation field.
        if (trackEntry.Animation.Name == "finish")
        {
            _openedHint.Skeleton.gameObject.SetActive(false);
            _openedHint = null;
        }
    }
}
