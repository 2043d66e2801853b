/*
 * Mail popup that hides its rewards behind a gift. Opening shows an idle gift animation with the
 * reward row hidden. Continuing plays the open animation, builds the reward items, pops the row in
 * after a short delay and claims the mail through the game controller. InstantMailSpawn is false,
 * so the base class skips building items when the mail is set and they appear only at that point.
 */
using System;
using Assets.Scripts.Utilities;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class UIMissingForNDaysPopup : UIMultiRewardPopup {
    [SerializeField]
    Button _giftButton;
    [SerializeField]
    SkeletonGraphic _rewardSkeleton;
    [SerializeField]
    ParticleSystem _rewardOpenParticles;

    int _rewardState;

    public override bool InstantMailSpawn { get { return false; } }

    public override void OpenMailPopup(Mail mail, Action<PopupCallbackParameters> callback) {
        base.OpenMailPopup(mail, callback);
        _rewardState = 0;
        _giftButton.interactable = true;
        // The reward row stays hidden while the gift is still closed.
        layourGroup.gameObject.SetActive(false);

        _rewardSkeleton.AnimationState.SetAnimation(0, "idle", true);
        _rewardOpenParticles.Stop();
    }

    public void OnContinueTap() {
        PerformReward();
        CloseWindow();
    }

    void PerformReward() {
        _rewardSkeleton.AnimationState.SetAnimation(0, "open", false);
        _rewardOpenParticles.Play();

        _giftButton.interactable = false;
        RespawnMail();

        layourGroup.gameObject.SetActive(false);
        // After 0.65 s the row is revealed by scaling it from 0 to 1 over 0.7 s with an OutBack
        // overshoot. It then pulses between 1 and 1.1 forever in a 0.7 s yoyo.
        this.After(0.65f, () => {
            // Completing any running tween first keeps an earlier pulse loop from fighting the new
            // scale-in.
            layourGroup.transform.DOKill(true);
            layourGroup.gameObject.SetActive(true);
            layourGroup.transform.localScale = Vector3.zero;
            Tweener scaleTweener = layourGroup.transform.DOScale(1, 0.7f).SetEase(Ease.OutBack);
            scaleTweener.OnComplete(() => {
                layourGroup.transform.DOScale(1.1f, 0.7f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
            });
        });

        // The mail is claimed right away, not after the reveal animation finishes.
        MonoSingleton<GameController>.Instance.ClaimMail(_mail, true);
    }

}
