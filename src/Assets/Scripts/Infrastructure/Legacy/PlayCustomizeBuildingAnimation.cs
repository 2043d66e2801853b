/*
 * Plays a building's customization sequence. PlayCustomizeAnimation ends any pending run, then a
 * coroutine hides the repaired building, shows the animation object and freezes each skeleton
 * until its state exists. After preloads finish it plays the skeletons once with a sound and waits
 * durationOfAnim. It then fades the repaired building's sprites in over durationToShowSprite.
 * FinishPlayAnimation runs after the same delay, guarded by _finishing. It unloads preloads,
 * completes the fade, hides the animation and tells the Building the skin change is finished.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class PlayCustomizeBuildingAnimation : MonoBehaviour
{
    public GameObject buildingAnimation;
    public Spine.Unity.SkeletonAnimation[] skeletonAnimations;
    public string audioContainerName = "QuestAudioContainer";
    public GameObject repairedBuilding;
    public float durationOfAnim;
    public float durationToShowSprite;
    public string audioName;

    private SpriteRenderer[] _renderers;
    private IPreloadable[] _preloads;
    private Coroutine _currAnim;
    private Tween _currTween;
    private Color _color;
    private bool _finishing;
    private BuildingGameObject _parent;

    /// <summary>
    /// Same white with alpha 0, so the fade changes only alpha, from 0 to 1.
    /// </summary>
    private Color FirstColor = new Color32(255,255,255,0);
    private Color EndColor = Color.white;

    /// <summary>
    /// Renderers are gathered on first access and cached; renderers added later are not picked up.
    /// </summary>
    public SpriteRenderer[] Renderers
    {
        get
        {
            if (_renderers == null)
                _renderers = repairedBuilding.transform.GetComponentsInChildren<SpriteRenderer>();

            return _renderers;
        }
    }

    public IPreloadable[] Preloads
    {
        get
        {
            if (_preloads == null)
                _preloads = buildingAnimation.GetComponentsInChildren<IPreloadable>(true);

            return _preloads;
        }
    }

    /// <summary>
    /// Setting Color writes it to every cached renderer; the fade tween drives this setter.
    /// </summary>
    public Color Color
    {
        get
        {
            return _color;
        }
        set
        {
            _color = value;

            for (int i = 0, cnt = Renderers.Length; i < cnt; i++)
            {
                Renderers[i].color = _color;
            }
        }
    }

    public IEnumerator PlayAnimationRoutine()
    {
        repairedBuilding.SetActive(false);
        buildingAnimation.SetActive(true);

        for (int i = 0; i < skeletonAnimations.Length; i++)
        {
            var skeletonAnimation = skeletonAnimations[i];

            // After Initialize the state can still be null; stepping i back retries that skeleton
            // next frame.
            skeletonAnimation.Initialize(true);

            if (skeletonAnimation.state == null)
            {
                i--;
                yield return 0;
                continue;
            }

            // Zero time scale holds each skeleton still until the preloads finish.
            skeletonAnimation.state.TimeScale = 0;
        }

        if (Preloads.Length > 0)
        {
            foreach (var p in Preloads)
            {
                if (p.CanLoad() && !p.IsLoaded())
                    p.Preload(true);
            }

            // Polled every frame until each preload that CanLoad reports IsLoaded.
            yield return new WaitUntil(() =>
            {
                foreach (var p in Preloads)
                {
                    if (p.CanLoad() && !p.IsLoaded())
                        return false;
                }

                return true;
            });
        }

        for (var i = 0; i < skeletonAnimations.Length; i++)
        {
            var skeletonAnimation = skeletonAnimations[i];

            skeletonAnimation.state.TimeScale = 1;
            skeletonAnimation.state.SetAnimation(0, skeletonAnimation.AnimationName, false);
            // A zero-time update applies the new animation's pose at once without advancing it.
            skeletonAnimation.Update(0f);
        }

        repairedBuilding.SetActive(false);

        // An empty container name falls back to the default container.
        MonoSingleton<AudioManager>.Instance.PlayACSound(
            !string.IsNullOrEmpty(this.audioContainerName) ? this.audioContainerName : "QuestAudioContainer",
            audioName);

        yield return new WaitForSeconds(durationOfAnim);

        ShowItems();

        repairedBuilding.SetActive(true);

        _finishing = true;
        // Finish is scheduled after the fade's own duration, so it lands as the fade ends;
        // Complete below snaps the fade if it is still playing.
        InvokeHelper.Invoke(FinishPlayAnimation, durationToShowSprite);
    }

    public void FinishPlayAnimation()
    {
        // Without a pending run this returns at once, which makes the call from
        // PlayCustomizeAnimation harmless on the first play.
        if (!_finishing)
            return;

        _finishing = false;

        foreach (var p in Preloads)
        {
            if (p.CanLoad())
                p.Unload();
        }

        if (_currTween != null && _currTween.IsPlaying())
            _currTween.Complete();

        buildingAnimation.SetActive(false);
        _currTween = null;
        _currAnim = null;

        if (_parent == null)
            _parent = GetComponentInParent<BuildingGameObject>();

        // Model notification happens only when a parent BuildingGameObject with a linked Building
        // is found; the lookup result is cached.
        if (_parent != null && _parent.Parent != null)
            _parent.Parent.FinishChangeSkin();
    }

    /// <summary>
    /// Disabling leaves the final look in place: repaired building shown, animation hidden.
    /// </summary>
    private void OnDisable()
    {
        repairedBuilding.SetActive(true);
        buildingAnimation.SetActive(false);
    }

    public void PlayCustomizeAnimation()
    {
        FinishPlayAnimation();
        StartCoroutine(PlayAnimationRoutine());
    }

    private void ShowItems()
    {

        Color = FirstColor;

        // Linear tween from transparent to white through the Color property, starting with no
        // delay.
        _currTween = DOTween.To(
                       () => Color,
                       x =>
                       {
                           Color = x;
                       },
                       EndColor,
                       durationToShowSprite)
                   .SetEase(Ease.Linear)

                   .SetDelay(0)
                   .OnComplete(OnComplete)
                   .Play();
    }

    public void OnComplete()
    {

    }
}
