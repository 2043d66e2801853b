/*
 * Two components for building animation. The first gives subclasses empty click and customize
 * hooks to override. The second, on ClearTrack, waits until every listed Spine skeleton has a
 * state and every loadable preload child has finished loading. It then plays each skeleton's own
 * AnimationName once on track 0. One frame later it hides the swap objects and shows the relative
 * objects.
 */
using UnityEngine;
using System.Collections;

public class BuildingAnimation : MonoBehaviour
{
    public virtual void AnimateClick()
    {

    }

    public virtual void PlayCustomizeAnimation()
    {

    }
}

public class PlayBuildingAnimation : MonoBehaviour
{
    public Spine.Unity.SkeletonAnimation[] skeletonAnimations;
    public GameObject[] swapAnimationObjects;
    public GameObject[] relativeObjects;
    /// <summary>
    /// Filled lazily on the first ClearTrack, inactive children included, and reused afterwards.
    /// </summary>
    private IPreloadable[] _preloads;

    public void ClearTrack()
    {
        if (_preloads == null)
            _preloads = GetComponentsInChildren<IPreloadable>(true);

        // Stopping first makes a repeated call restart the sequence instead of running a second
        // copy alongside it.
        StopAllCoroutines();
        StartCoroutine(ClearTrackRoutine());
    }

    private IEnumerator ClearTrackRoutine()
    {
        for (var i = 0; i < skeletonAnimations.Length; i++)
        {
            if (skeletonAnimations[i].state == null)
            {
                // Stepping the index back retries the same skeleton next frame, so the loop only
                // moves on once its state exists.
                i--;
                yield return null;
            }
        }

        if (_preloads.Length > 0)
        {
            for (var i = 0; i < _preloads.Length; i++)
            {
                if (_preloads[i].CanLoad() && !_preloads[i].IsLoaded())
                    _preloads[i].Preload(true);
            }

            // Second pass polls every frame until each preload that CanLoad reports IsLoaded.
            for (var i = 0; i < _preloads.Length; i++)
            {
                if (_preloads[i].CanLoad() && !_preloads[i].IsLoaded())
                {
                    i--;
                    yield return null;
                }
            }
        }

        for (var i = 0; i < skeletonAnimations.Length; i++)
            skeletonAnimations[i].state.SetAnimation(0, skeletonAnimations[i].AnimationName, false);

        // The object swap waits one frame after the animations are set.
        yield return null;

        for (var i = 0; i < swapAnimationObjects.Length; i++)
            swapAnimationObjects[i].SetActive(false);

        for (var i = 0; i < relativeObjects.Length; i++)
            relativeObjects[i].SetActive(true);
    }
}
