/*
 * Drives a safe's views from its SafesController.Safe origin. Setting the origin refreshes the
 * views. A caller runs the two routines with StartCoroutine. Each routine scales the transform
 * with a DOTween tween and waits the same time with WaitForSeconds, so the coroutine ends when the
 * tween does.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

// One safe in the safes window: a view per state; opening and becoming available are animated.
public class UISafeElement : UIObject<SafesController.Safe>
{
    private const float ANIMATION_DURATION = 0.5f;

    [SerializeField] private GameObject _lockedView;
    [SerializeField] private GameObject _unlockedView;
    [SerializeField] private GameObject _openedView;
    [SerializeField] private GameObject _devastatedView;

    protected override void OnOriginSet()
    {
        UpdateUI();
    }

    public void UpdateUI()
    {
        // A null origin hides the whole element. Any other origin shows the element before a view
        // is picked.
        gameObject.SetActive(Origin != null);
        if (Origin == null)
        {
            return;
        }

        // NotAvailable has no view of its own, so it shows as locked.
        SetActive(_lockedView, Origin.State == SafesController.SafeState.Locked || Origin.State == SafesController.SafeState.NotAvailable);
        SetActive(_unlockedView, Origin.State == SafesController.SafeState.Unlocked);
        SetActive(_openedView, Origin.State == SafesController.SafeState.Opened);
        SetActive(_devastatedView, Origin.State == SafesController.SafeState.Devastated);
    }

    public IEnumerator OpenRoutine()
    {
        transform.DOScale(1.2f, ANIMATION_DURATION / 2);
        yield return new WaitForSeconds(ANIMATION_DURATION / 2);
        transform.DOScale(1f, ANIMATION_DURATION / 2);
        yield return new WaitForSeconds(ANIMATION_DURATION / 2);
        // These lines swap the views directly instead of reading Origin.State, and they leave the
        // devastated view as it was. A later UpdateUI call redraws the views from the state.
        SetActive(_lockedView, false);
        SetActive(_unlockedView, false);
        SetActive(_openedView, true);
    }

    public IEnumerator SetAvailRoutine()
    {
        transform.localScale = Vector3.zero;
        UpdateUI();
        transform.DOScale(1f, ANIMATION_DURATION);
        yield return new WaitForSeconds(ANIMATION_DURATION);
    }

    private static void SetActive(GameObject view, bool active)
    {
        if (view != null)
        {
            view.SetActive(active);
        }
    }
}
