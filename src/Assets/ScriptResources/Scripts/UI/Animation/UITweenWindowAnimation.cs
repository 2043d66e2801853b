/*
 * Plays window open and close animations defined as DOTweenAnimation components on the goTargets
 * objects, told apart by the ids "open" and "close". Awake gathers those components once so
 * IsAnimationPlaying and StopAnimation can check their tweens. Playing restarts the tweens with
 * the matching id on each target and then plays the window's sound. HideImmediately jumps every
 * close tween straight to its end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UITweenWindowAnimation : UIBaseWindowAnimation
{
    #region Consts

    public const string OPEN_ANIMATION_NAME = "open";
    public const string CLOSE_ANIMATION_NAME = "close";

    #endregion

    #region Inspector fields

    public GameObject[] goTargets;

    #endregion

    #region Private fields

    /// <summary>
    /// Filled once in Awake; components added to the targets later are not seen by
    /// IsAnimationPlaying or StopAnimation.
    /// </summary>
    private List<DOTweenAnimation> _tweenAnimations = new List<DOTweenAnimation>();

    #endregion

    #region System methods

    private void Awake()
    {
        // This region must be copy past to all distinct child elements
        #region <-- Gathering

        ForEachTarget(x => { _tweenAnimations.AddRange(x.GetComponents<DOTweenAnimation>()); });

        #endregion
    }

    #endregion

    #region Overridden

    public override bool IsAnimationPlaying()
    {
        return _tweenAnimations.Any(x => x.tween != null && x.tween.IsPlaying());
    }

    public override void PlayOpenAnimation()
    {
        // The id limits the restart to the open tweens, so close tweens on the same object are
        // left alone.
        ForEachTarget(x => { DOTween.Restart(x, OPEN_ANIMATION_NAME); });

        PlayOpenAudio();
    }

    public override void PlayCloseAnimation()
    {
        ForEachTarget(x => { DOTween.Restart(x, CLOSE_ANIMATION_NAME); });

        PlayCloseAudio();
    }

    public override void UpdateAnimation()
    {
        
    }

    public override void HideImmediately()
    {
        ForEachTarget(x => { CompleteAllCloseTweeners(x);});
    }


    private void CompleteAllCloseTweeners(GameObject go)
    {
        foreach (var tween in go.GetComponents<DOTweenAnimation>())
        {
            if (CLOSE_ANIMATION_NAME.Equals(tween.id))
            {
                // Passing true lets the tween's callbacks fire as it jumps to its end state.
                tween.tween.Complete(true);
            }
        }
    }
    

    private void ForEachTarget(Action<GameObject> action)
    {
        // goTargets must be assigned, and targets are handled in array order.
        for (int i = 0; i < goTargets.Length; i++)
        {
            action(goTargets[i]);
        }
    }
    #endregion

    #region Public methods

    public override void StopAnimation()
    {
        foreach (DOTweenAnimation tween in _tweenAnimations.Where(x => x.tween != null && x.tween.IsPlaying()))
        {
            // Completing moves each running tween to its end state rather than leaving it
            // part-way.
            tween.DOComplete();
        }
    }

    #endregion
}
