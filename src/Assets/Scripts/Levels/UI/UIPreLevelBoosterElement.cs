/*
 * Shows a pre-level booster slot as locked, empty, owned or selected, driven by _locked, _active
 * and _count in UpdateElement. On the level where a booster first becomes available,
 * InitBoosterUnlock grants one free booster and records the unlock. TryUnlockAnimation must be
 * called afterwards; it then plays a timed unlock sequence on GameController's coroutine runner.
 */
using System.Collections;
using DG.Tweening;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class UIPreLevelBoosterElement : UIShopBoosterElement
{
    public GameObject boosterIconDisabled;
    public GameObject markIcon;
    public GameObject plusIcon;
    public GameObject availabilityPanel;
    public GameObject counter;
    public Image backgroundActive;
    public Image backgroundLocked;
    public TMP_Text counterText;
    public ParticleSystem unlockParticles;
    public SkeletonGraphic lockSkeleton;

    private bool _unlocked = false;
    private Coroutine _unlockAnimationCoroutine;

    public override void UpdateElement()
    {
        base.UpdateElement();

        // Particles are hidden on every refresh; only the unlock routine turns them on.
        unlockParticles.gameObject.SetActive(false);

        lockSkeleton.gameObject.SetActive(_locked);
        // Locked shows only the lock and the locked background. Zero count shows the plus icon and
        // the disabled icon. A positive count shows the counter and icon, and the mark replaces
        // the counter when active.
        markIcon.SetActive(!_locked && _active);
        plusIcon.SetActive(!_locked && !_active && _count <= 0);
        counter.SetActive(!_locked && !_active && _count > 0);
        backgroundActive.gameObject.SetActive(!_locked && _count > 0);
        backgroundLocked.gameObject.SetActive(_locked || _count == 0);
        availabilityPanel.SetActive(!_locked);
        boosterIcon.gameObject.SetActive(!_locked && _count > 0);
        boosterIconDisabled.gameObject.SetActive(!_locked && _count == 0);

        counterText.text = _count.ToString();
    }

    public void InitBoosterUnlock()
    {
        var isAlreadyUnlocked = MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.Progress.UnlockedPrelevelBoosters.Any(i => i == (int)boosterType);
        var boosterUnlockLevel = MonoSingleton<GameController>.Instance.GameSettings.GetBoosterMinMatch3Level(boosterType);
        // True only if the unlock is not yet recorded, the current level equals the booster's
        // minimum level, and the player owns none. Example: with minimum level 5, an unrecorded
        // booster and zero owned on level 5 gives true; on level 6 it gives false.
        _unlocked = !isAlreadyUnlocked && MonoSingleton<GameController>.Instance.GetMatch3Level() == boosterUnlockLevel && MonoSingleton<GameController>.Instance.GetBoosterCount(boosterType) == 0;

        if (_unlocked)
        {
            if (MonoSingleton<GameController>.Instance.GetBoosterCount(boosterType) == 0)
            {
                MonoSingleton<GameController>.Instance.AddBooster(boosterType, 1, CurrencySource.FUE);
            }
            // Recording the type makes later calls find it already unlocked, so the grant and the
            // animation happen once.
            MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.Progress.UnlockedPrelevelBoosters.Add((int)boosterType);
        }
    }

    public void TryUnlockAnimation()
    {
        // Does nothing unless InitBoosterUnlock set _unlocked.
        if (!_unlocked)
        {
            return;
        }

        // Stops an earlier run so two sequences never toggle the same objects at once.
        if (_unlockAnimationCoroutine != null)
        {
            MonoSingleton<GameController>.Instance.StopCoroutine(_unlockAnimationCoroutine);
        }

        _unlockAnimationCoroutine = MonoSingleton<GameController>.Instance.StartCoroutine(UnlockAnimationRoutine());
    }

    private IEnumerator UnlockAnimationRoutine()
    {
        // Waits in total 0.05 + 0.37 + 0.3 + 0.4 + 0.8 + 1.6 = 3.52 s before the final scale-in.
        lockSkeleton.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.05f);

        backgroundLocked.gameObject.SetActive(true);
        backgroundActive.gameObject.SetActive(true);

        availabilityPanel.gameObject.SetActive(false);
        boosterIcon.gameObject.SetActive(false);
        boosterIconDisabled.gameObject.SetActive(false);
        lockSkeleton.gameObject.SetActive(true);

        // Completes and removes any tweens whose target is the lock's parent GameObject before the
        // lock animation starts.
        DOTween.Kill(lockSkeleton.transform.parent.gameObject, true);

        yield return new WaitForSeconds(0.37f);

        lockSkeleton.AnimationState.SetAnimation(0, "animation", false);

        yield return new WaitForSeconds(0.3f);

        unlockParticles.gameObject.SetActive(true);
        unlockParticles.Play();

        yield return new WaitForSeconds(0.4f);

        MonoSingleton<AudioManager>.Instance.PlayUISound("ui_booster_unlock");

        yield return new WaitForSeconds(0.8f);

        lockSkeleton.gameObject.SetActive(false);
        backgroundLocked.gameObject.SetActive(false);
        backgroundActive.gameObject.SetActive(true);

        yield return new WaitForSeconds(1.6f);

        boosterIcon.gameObject.SetActive(true);
        availabilityPanel.gameObject.SetActive(true);
        // From() makes the panel grow from 0.2 of its scale back to its set scale over 0.5 s with
        // an OutBack overshoot.
        availabilityPanel.transform.DOScale(Vector3.one * 0.2f, 0.5f).From().SetEase(Ease.OutBack);
    }
}
