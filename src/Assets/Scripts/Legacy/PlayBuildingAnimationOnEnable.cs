/*
 * Each time the object is enabled it restarts a sequence. The sequence waits until every child
 * skeleton has a state and every loadable preload has finished loading. It then plays each
 * skeleton's AnimationName once on track 0. One frame later it hides one list of objects and shows
 * another.
 */
using System.Collections;
using UnityEngine;


public class PlayBuildingAnimationOnEnable : MonoBehaviour
{
    [SerializeField]
    private GameObject[] _hideObjectsOnStartAnimation = null;
    [SerializeField]
    private GameObject[] _showObjectsOnStartAnimation = null;

    private Spine.Unity.SkeletonAnimation[] _skeletonAnimations;
    private IPreloadable[] _preloads;

    private void Awake()
    {
        // Both lists are gathered once, inactive children included; children added later are not
        // seen.
        _preloads = GetComponentsInChildren<IPreloadable>(true);
        _skeletonAnimations = GetComponentsInChildren<Spine.Unity.SkeletonAnimation>(true);
    }

    private void OnEnable()
    {
        // Re-enabling restarts the sequence instead of running a second copy.
        StopAllCoroutines();
        StartCoroutine(PlayRoutine());
    }

    private IEnumerator PlayRoutine()
    {
        for (var i = 0; i < _skeletonAnimations.Length; i++)
        {
            if (_skeletonAnimations[i].state == null)
            {
                // Stepping the index back waits a frame and rechecks the same skeleton.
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

            // Polls every frame until each preload that CanLoad reports IsLoaded.
            for (var i = 0; i < _preloads.Length; i++)
            {
                if (_preloads[i].CanLoad() && !_preloads[i].IsLoaded())
                {
                    i--;
                    yield return null;
                }
            }
        }

        for (var i = 0; i < _skeletonAnimations.Length; i++)
            _skeletonAnimations[i].state.SetAnimation(0, _skeletonAnimations[i].AnimationName, false);

        // The hide and show lists are applied one frame after the animations are set.
        yield return null;

        for (var i = 0; i < _hideObjectsOnStartAnimation.Length; i++)
            _hideObjectsOnStartAnimation[i].SetActive(false);

        for (var i = 0; i < _showObjectsOnStartAnimation.Length; i++)
            _showObjectsOnStartAnimation[i].SetActive(true);
    }
}
