/*
 * Transition that activates its object and restarts its DOTween tweens with id startId, or "start"
 * when startId is empty.
 */
using UnityEngine;
using DG.Tweening;


public class BuildingTweenTransition : BuildingTransitionAnimation
{
    public string startId;

    public override void PlayAnimation()
    {
        gameObject.SetActive(true);
        DOTween.Restart(gameObject, string.IsNullOrEmpty(startId) ? "start" : startId, true);
    }
}
